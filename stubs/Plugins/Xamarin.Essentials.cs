// Stand-in for the device's part of Xamarin.Essentials: the served package throws off a phone.
// Storage permission is granted, as on a phone where the user allowed it; vibration and the
// browser are printed.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Granted
    }

    public static class Permissions
    {
        public class StorageRead
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : new() =>
            Task.FromResult(PermissionStatus.Granted);

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : new() =>
            Task.FromResult(PermissionStatus.Granted);
    }

    public static class Vibration
    {
        public static void Vibrate() => Console.WriteLine("Vibrate");
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine("Browser: " + uri);
            return Task.CompletedTask;
        }
    }
}
