// Stand-in for the Acr.UserDialogs package, which is not served here: a toast is printed.
using System;

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public IDisposable Toast(string message, TimeSpan? dismissTimer = null)
        {
            Console.WriteLine("Toast: " + message);
            return new Shown();
        }

        class Shown : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
