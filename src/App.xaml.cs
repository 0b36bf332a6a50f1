/*
 * Sets up the Xamarin.Forms application by registering the data store service, then choosing the
 * first page from the stored Settings.Regesterd flag.
 */
using Xamarin.Forms;

using RateMyPicture.Services;
using RateMyPicture.Views;

namespace RateMyPicture
{
    public partial class App : Application
    {
        public static string AzureBackendUrl = "https://ratings-backend.example/";

        public App()
        {
            InitializeComponent();

            // Registration happens before either page is constructed, so those pages can already
            // resolve AzureDataStore through DependencyService.
            DependencyService.Register<AzureDataStore>();

            if (Settings.Regesterd)
                MainPage = new AppShell();
            else
                MainPage = new RegesterFirst();
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
