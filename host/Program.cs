// The start: the head that a phone's platform project would be. It starts the Forms platform
// stand-in, points the app at the backend given, and loads the app; `admin` opens the admin list.
// Usage: dotnet run --project host -- http://127.0.0.1:5080/ [admin]
using System;
using System.Linq;
using RateMyPicture.Services;
using RateMyPicture.Views;
using Xamarin.Forms;

namespace RateMyPicture.Host
{
    public static class Program
    {
        public static App Start(string backendUrl, bool admin = false)
        {
            Forms.Init();
            App.AzureBackendUrl = backendUrl;
            ComputerVisionService.Endpoint = backendUrl.TrimEnd('/');
            var app = new App();
            if (admin)
                app.MainPage = new NavigationPage(new Test());
            Forms.LoadApplication(app);
            return app;
        }

        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: host BACKEND_URL [admin]");
                return 2;
            }
            Start(args[0], args.Contains("admin"));
            Console.In.ReadToEnd();
            return 0;
        }
    }
}
