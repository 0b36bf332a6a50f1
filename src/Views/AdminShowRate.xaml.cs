/*
 * Shows one picture in a modal page and lets the signed-in user delete it, rate it from 1 to 5, or
 * check it for adult content. The constructor keeps the Picture and its image URL, and every
 * handler reads them later. Each rating handler builds a Rateers record for the current
 * Settings.UserId and posts it through ApiManager. Only when the store reports success does it
 * push a notification to the picture owner's FireTokin and show a toast. The adult check sends the
 * stored URL to the vision service and writes the boolean result into a label.
 */
using System;
using System.Threading.Tasks;
using RateMyPicture.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RateMyPicture.Services;
using Xamarin.Essentials;
using Acr.UserDialogs;
using RateMyPicture.Models;
using Xamarin.Essentials;
using Acr.UserDialogs;
using System.Net.Http;

namespace RateMyPicture.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdminShowRate : ContentPage
    {
        /// <summary>
        /// Each page instance creates its own data store, and every delete, rate and notification
        /// call goes through it.
        /// </summary>
        protected IDataStore ApiManager = new AzureDataStore();
        Picture ImageUR;
        /// <summary>
        /// Copy of ImageUR.MyPicture, kept as the URL sent for image analysis.
        /// </summary>
        string imageurl;
        /// <summary>
        /// Reading the constant declared below works because const values are fixed at compile
        /// time, not by field order.
        /// </summary>
        readonly ComputerVisionService _computerVisionService = new ComputerVisionService(ComputerVisionApiKey);
        const string ComputerVisionApiKey = "YOUR_COMPUTER_VISION_API_KEY";

        public AdminShowRate(Picture ImageURL)
        {
            InitializeComponent();
            ImageUR = ImageURL;
            imageurl = ImageURL.MyPicture;
            // A string assigned to an image source becomes a URI source when it is an absolute
            // non-file URI, and a file source otherwise.
            IMM.Source = ImageURL.MyPicture;

        }
        async void Back_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        async void Delete_Clicked(object sender, EventArgs e)
        {
           // DisplayAlert returns true for OK and false for CANCEL, so nothing is deleted unless
           // OK is pressed.
           var action=await DisplayAlert("", "Delete","OK","CANCEL");
            if (action)
            {
                 // The page stays open after deletion; leaving it is up to Back_Clicked.
                 await ApiManager.DeleteItemAsync(ImageUR.Id);
                 UserDialogs.Instance.Toast("Delete", TimeSpan.FromSeconds(5));
            }            
        }

       async void One_Clicked(object sender, EventArgs e)
        {
            // The five rating handlers differ only in RateNum and toast text, and the three
            // handler shows its toast for 2 seconds instead of 5.
            Rateers rat = new Rateers
            {
                PictureId = ImageUR.Id,
                UserId = Settings.UserId,
                RateNum= 1
            };
            var action = await ApiManager.AddNewRateAsync(rat);
            // When the store reports false, no push is sent and no toast appears.
            if (action)
            {
                string mas = "Someone Rated Your Picture";
                // The owner is reached through ImageUR.User.FireTokin, so the Picture passed in
                // must carry its User.
                await ApiManager.SendPushNotificationToSpacificUser(ImageUR.User.FireTokin, mas).ConfigureAwait(false);
                UserDialogs.Instance.Toast("RateNum = 1", TimeSpan.FromSeconds(5));
            }
        }

       async void tow_Clicked(object sender, EventArgs e)
        {
            Rateers rat = new Rateers
            {
                PictureId = ImageUR.Id,
                UserId = Settings.UserId,
                RateNum = 2,
            };
            var action = await ApiManager.AddNewRateAsync(rat);
            if (action)
            {
                string mas = "Someone Rated Your Picture";
                await ApiManager.SendPushNotificationToSpacificUser(ImageUR.User.FireTokin, mas).ConfigureAwait(false);
                UserDialogs.Instance.Toast(" RateNum = 2", TimeSpan.FromSeconds(5));
            }
        }

       async void three_Clicked(object sender, EventArgs e)
        {
            Rateers rat = new Rateers
            {
                PictureId = ImageUR.Id,
                UserId = Settings.UserId,
                RateNum = 3
                
            };
            var action = await ApiManager.AddNewRateAsync(rat);
            if (action)
            {
                string mas = "Someone Rated Your Picture";
                await ApiManager.SendPushNotificationToSpacificUser(ImageUR.User.FireTokin, mas).ConfigureAwait(false);
                UserDialogs.Instance.Toast(" RateNum = 3", TimeSpan.FromSeconds(2));
            }
        }

        async void four_Clicked(object sender, EventArgs e)
        {
            Rateers rat = new Rateers
            {
                PictureId = ImageUR.Id,
                UserId = Settings.UserId,
                RateNum = 4
               
            };
            var action=await ApiManager.AddNewRateAsync(rat);
            if (action)
            {
                string mas = "Someone Rated Your Picture";
                await ApiManager.SendPushNotificationToSpacificUser(ImageUR.User.FireTokin, mas).ConfigureAwait(false);
                UserDialogs.Instance.Toast(" RateNum = 4", TimeSpan.FromSeconds(5));
            }
        }

        async void five_Clicked(object sender, EventArgs e)
        {
            Rateers rat = new Rateers
            {
                PictureId = ImageUR.Id,
                UserId = Settings.UserId,
                RateNum = 5
                
            };
            var action=await ApiManager.AddNewRateAsync(rat);
            if (action)
            {
                string mas = "Someone Rated Your Picture";
                await ApiManager.SendPushNotificationToSpacificUser(ImageUR.User.FireTokin, mas).ConfigureAwait(false);
                UserDialogs.Instance.Toast(" RateNum = 5", TimeSpan.FromSeconds(5));
            }
        }

        async void isAdult_Clicked(object sender, EventArgs e)
        {
            // Analyses the URL captured in the constructor, not whatever IMM shows now.
            var imageAnalysis = await _computerVisionService.AnalyseImageUrlAsync(imageurl);
            bool q = imageAnalysis.Adult.IsAdultContent;
            // The label shows "True" or "False", as bool.ToString yields.
            IsAdultLable.Text = q.ToString();
        }
    }
}
