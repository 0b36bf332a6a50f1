/*
 * Lets the user preview a chosen photo, screens it with a computer vision service, then uploads it
 * and records it as a new Picture. The constructor shows the preview. Upload_Clicked analyses the
 * image and either blocks adult content or calls OKUpload. OKUpload uploads the file under a GUID
 * name, saves a Picture with zeroed star counts, broadcasts it and closes the popup on success, or
 * restores the buttons on failure. OKUpload is async void and not awaited, so Upload_Clicked
 * returns before the upload finishes.
 */
using Acr.UserDialogs;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using RateMyPicture.Services;
using Xamarin.Forms.Xaml;
using RateMyPicture.Models;

using static RateMyPicture.Views.RegesterFirst;


namespace RateMyPicture.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddNewPhotoPOPUP : Rg.Plugins.Popup.Pages.PopupPage
    {
        private string PhotoPath;
        MediaFile _mediaFile;
        protected IDataStore ApiManager = new AzureDataStore();
        private readonly HttpClient httpClient = new HttpClient();
        MultipartFormDataContent content = new MultipartFormDataContent();
        /// <summary>
        /// First, declare the private fields you need for the API clients.
        /// </summary>
        private readonly ComputerVisionService _computerVisionService = new ComputerVisionService(ComputerVisionApiKey);
        private const string ComputerVisionApiKey = "<COMPUTER_VISION_API_KEY>";


        public AddNewPhotoPOPUP(string PhotoPa,MediaFile _mediaFi)
        {
            InitializeComponent();
            PhotoPath = PhotoPa;
            _mediaFile = _mediaFi;

            NotAlowedLabel.IsVisible = false;

            // The factory opens the stream only when the image loads, separately from the stream
            // used for analysis.
            IMAGEE.Source = ImageSource.FromStream(() =>
            {
                return _mediaFile.GetStream();
            }); 

            AddPhotoButo.IsVisible = true;
            Canclee.IsVisible = true;
            LoadingAnimation.IsVisible = false;
        }
        private async void Upload_Clicked(object sender, EventArgs e)
        {
            // Hiding both buttons during the scan stops a second tap from starting another upload.
            AddPhotoButo.IsVisible = false;
            Canclee.IsVisible = false;
            LoadingAnimation.IsVisible = true;
            Scaning.IsVisible = true;

            var MediaStream = _mediaFile.GetStream();
            // The stream is disposed right after analysis because OKUpload passes the MediaFile,
            // not this stream.
            var CheckMediaResult = await _computerVisionService.AnalyseImageStreamAsync(MediaStream);
            MediaStream.Dispose();

            // Sorry, we weren't able to retrieve a mode to analyse
            if (CheckMediaResult == null)
            {
                OKUpload();
                return;
            }

            // Can't post photo with Adult content
            if (CheckMediaResult.Adult.IsAdultContent)
            {
                // Only Cancel stays visible here, so a blocked photo cannot be submitted again
                // from this popup.
                AddPhotoButo.IsVisible = false;
                Canclee.IsVisible = true;
                LoadingAnimation.IsVisible = false;
                Scaning.IsVisible = false;
                NotAlowedLabel.IsVisible = true;
                Vibration.Vibrate();
            }
            else
            {
                OKUpload();
            }
        }
        private async void OKUpload()
        {
            string ImageUrl;
            // A GUID plus ".jpg" gives each upload its own name, and FileLastPath is built from
            // that same name.
            string ImageName = Guid.NewGuid().ToString() + ".jpg";
            var model = new PhotoUp
            {
                Imager = PhotoPath,
                MediaFile = _mediaFile,
                FileName = ImageName,
                FileLastPath = "https://www.photo-host.example/upload/" + ImageName
            };
            await ApiManager.UploadMultiImage(model);
            // The URL is read back from the model after the upload call, so the Picture stores
            // whatever FileLastPath holds at that point.
            ImageUrl = model.FileLastPath;
            //First Success Point
            Picture phott = new Picture
            {
                UserId = Settings.UserId,
                MyPicture = ImageUrl,
                Male = Settings.Male,
                Female = Settings.Female,
                FiveStar = 0,
                FourStar = 0,
                ThreeStar = 0,
                TowStar = 0,
                OneStar = 0,
                IsActive = true
            };

            // AddItemAsync reports success as true, which selects the success branch; false takes
            // the retry branch.
            if (await ApiManager.AddItemAsync(phott))
            {
                AddPhotoButo.IsVisible = true;
                Canclee.IsVisible = true;
                LoadingAnimation.IsVisible = false;
                Scaning.IsVisible = false;
                NotAlowedLabel.IsVisible = false;

                // Subscribers receive the new Picture only if they listen for the exact message
                // "Addphott" from this sender type.
                MessagingCenter.Send(this, "Addphott", phott);
                Vibration.Vibrate();

                await Task.Yield();
                var AddedPhoto = UserDialogs.Instance.Toast("Done", TimeSpan.FromSeconds(5));
                await PopupNavigation.Instance.PopAsync();

            }
            else
            {
                Vibration.Vibrate();

                await Task.Yield();
                var AddedPhotoError = UserDialogs.Instance.Toast("Somthing Wrong, Try Again", TimeSpan.FromSeconds(5));
                // The buttons are restored so the user can try the upload again.
                AddPhotoButo.IsVisible = true;
                Canclee.IsVisible = true;
                LoadingAnimation.IsVisible = false;
                Scaning.IsVisible = false;
            }
        }

        // Cancel Click
        private async void Back_Clicked(object sender, System.EventArgs e)
        {

            await PopupNavigation.Instance.PopAsync();
        }



    }

}
