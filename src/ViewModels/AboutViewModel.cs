/*
 * Exposes a page titled "About" and a command that opens a fixed web address in the system
 * browser.
 */
using System.Windows.Input;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace RateMyPicture.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {
            Title = "About";

            OpenWebCommand = new Command(async () => await Browser.OpenAsync("https://xamarin.com"));
        }

        public ICommand OpenWebCommand { get; }
    }
}
