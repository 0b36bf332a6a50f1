/*
 * Modal page that shows either the terms and conditions or the privacy policy in a web view. The
 * text is read as HTML from a resource embedded in the assembly. The constructor argument picks
 * the document and the page title. Whenever the page is given a size, the web view is resized to
 * fill it, and cancel closes the modal.
 */
using System;
using System.IO;
using System.Reflection;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RateMyPicture.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Privicyterm : ContentPage
    {
        public Privicyterm(int terorpri)
        {
            InitializeComponent();
     
            // Only 0 selects the terms; any other value, such as 1, shows the privacy policy.
            if (terorpri==0)
            {
                Title = "Terms & Conditions";

                //read TermsConditions.txt file and insert to webview
                Stream Htmlstream = typeof(Privicyterm).GetTypeInfo().Assembly.GetManifestResourceStream("RateMyPicture.TermsConditions.txt");
                var html = "";

                // Disposing the reader also closes the resource stream.
                using (var reader = new System.IO.StreamReader(Htmlstream))
                {
                    html = reader.ReadToEnd();
                }

                webviewjava.Source = new HtmlWebViewSource { Html = html };

            }
            else
            {
                Title = "Privacy Policy";
                //read Privacy.txt file and insert to webview
                Stream Htmlstream = typeof(Privicyterm).GetTypeInfo().Assembly.GetManifestResourceStream("RateMyPicture.Privacy.txt");
                var html = "";

                using (var reader = new System.IO.StreamReader(Htmlstream))
                {
                    html = reader.ReadToEnd();
                }

                webviewjava.Source = new HtmlWebViewSource { Html = html };

            }

        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Runs on every layout pass, so the web view follows the page's size after it changes.
            webviewjava.HeightRequest = height;
            webviewjava.WidthRequest = width;
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        
    }
}
