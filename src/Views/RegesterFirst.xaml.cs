/*
 * Runs first-time registration: the gender buttons record a choice in Settings and enable Done,
 * and the gallery tap optionally picks a photo that the AddPhoto/Photo visibility then marks as
 * chosen. Done locks the controls, screens a chosen photo with the computer vision service, and
 * then calls MakeUserId. MakeUserId builds a random 20-character id, and CheckUserId compares it
 * with every existing user, regenerating on a clash. CheckUserId then adds the user, uploads the
 * photo and adds a Picture record when a photo is set, and replaces the main page with AppShell.
 * Each failure path re-enables the controls so the user can press Done again.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RateMyPicture.Models;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Xamarin.Essentials;
using RateMyPicture.Services;
using Plugin.DeviceInfo;
using Acr.UserDialogs;
using Lottie.Forms;

namespace RateMyPicture.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegesterFirst : ContentPage
    {
        /// <summary>
        /// Backend store used for listing users, adding users, uploading the image and adding the
        /// picture record.
        /// </summary>
        protected IDataStore ApiManager = new AzureDataStore();

        /// <summary>
        /// Built from the constant key field below; a const has its value at compile time, so this
        /// initializer can name it before its declaration.
        /// </summary>
        private readonly ComputerVisionService _computerVisionService = new ComputerVisionService(ComputerVisionApiKey);
        private readonly HttpClient httpClient = new HttpClient();
        /// <summary>
        /// Set by a gallery pick and cleared by Delete; CheckUserId uploads a photo only when this
        /// is non-empty.
        /// </summary>
        private string PhotoPath;
        private MediaFile _mediaFile;
        private const string ComputerVisionApiKey = "YOUR_COMPUTER_VISION_API_KEY";
        /// <summary>
        /// Last id produced by MakeUserId, which then passes it to CheckUserId.
        /// </summary>
        private string Code;
        MultipartFormDataContent content = new MultipartFormDataContent();
        /// <summary>
        /// Bundles the picked file with the generated file name and full path for UploadMultiImage.
        /// </summary>
        public class PhotoUp
        {
            public string  Imager { get; set; }
            public MediaFile MediaFile { get; set; }
            public string  FileName { get; set; }
            public string FileLastPath { get; set; }
        }

        public RegesterFirst()
        {
            InitializeComponent();
            // The app id is generated only when none is stored, so it is created once and then
            // reused from Settings.
            if (string.IsNullOrEmpty(Settings.AppId))
            {
                Settings.AppId = CrossDeviceInfo.Current.GenerateAppId();
            }

        }

        private void maleButton_Clicked(object sender, EventArgs e)
        {
            maleButton.TextColor = Color.FromHex("#25CB26");
            maleButtonGlyph.Color = Color.FromHex("#25CB26");
            maleButton.BorderColor = Color.FromHex("#25CB26");
            FemaleButton.TextColor = Color.LightGray;
            FemaleButtonGlyph.Color = Color.LightGray;
            FemaleButton.BorderColor = Color.LightGray;
            // The two gender flags are set as an exclusive pair; the picture record later copies
            // both.
            Settings.Female = false;
            Settings.Male = true;
            DoneButton.IsEnabled = true;
           
            
        }
        private void FemaleButton_Clicked(object sender, EventArgs e)
        {
            FemaleButton.TextColor = Color.FromHex("#25CB26");
            FemaleButtonGlyph.Color = Color.FromHex("#25CB26");
            FemaleButton.BorderColor = Color.FromHex("#25CB26");
            maleButton.TextColor = Color.LightGray;
            maleButtonGlyph.Color = Color.LightGray;
            maleButton.BorderColor = Color.LightGray;
            // Mirror of the male handler: green highlight here, grey on the other button, flags
            // reversed.
            Settings.Female = true;
            Settings.Male = false;
            DoneButton.IsEnabled = true;
         
        }
        private async void Gallery_Tapped(object sender, EventArgs e)
        {
            // When storage read isn't granted, the else branch only requests it and nothing is
            // picked, so the user has to tap again after granting.
            var currentPerms = await Xamarin.Essentials.Permissions.CheckStatusAsync<Permissions.StorageRead>();
            if (currentPerms == PermissionStatus.Granted)
            {

                await CrossMedia.Current.Initialize();
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DisplayAlert("No PickPhoto", ":( No PickPhoto available.", "OK");
                    return;

                }


                _mediaFile = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                {
                    PhotoSize = PhotoSize.Large //Resize image

                });

                // A cancelled pick returns null and leaves any earlier photo and state as they
                // were.
                if (_mediaFile == null)
                    return;
                PhotoPath = _mediaFile.Path;
                // The factory lambda reads _mediaFile when the image loads, so it shows whichever
                // file is stored at that time.
                PhhOto.Source = ImageSource.FromStream(() =>
                {

                    return _mediaFile.GetStream();

                });
                // Hiding AddPhoto is what DoneButton_Clicked later reads as "a photo is chosen".
                AddPhoto.IsVisible = false;
                Photo.IsVisible = true;

            }
            else
            {
                await Xamarin.Essentials.Permissions.RequestAsync<Permissions.StorageRead>();
            }
        }
        void Delete_Clicked(object sender, EventArgs e)
        {

            AddPhoto.IsVisible = true;
            Photo.IsVisible = false;
            // _mediaFile is left set, but with AddPhoto visible again Done skips analysis, and
            // with PhotoPath null no upload happens.
            PhotoPath = null;

        }
        private async void DoneButton_Clicked(object sender, EventArgs e)
        {

            // Controls are locked while the id is checked and the user is saved; every failure
            // branch below or in CheckUserId turns them back on.
            LoadingAnimation.IsVisible = true;
            Scaning.IsVisible = true;
            DoneButton.IsVisible = false;
            maleButton.IsEnabled = false;
            FemaleButton.IsEnabled = false;
            Delete.IsEnabled = false;
            AddPhotoButton.IsEnabled = false;
            if (AddPhoto.IsVisible == false)
            {
                // A separate stream is opened just for analysis and disposed once the result
                // arrives.
                var MediaStream = _mediaFile.GetStream();
                var result = await _computerVisionService.AnalyseImageStreamAsync(MediaStream);
                MediaStream.Dispose();
                // A null analysis result is treated the same as a non-adult one and registration
                // goes ahead.
                if (result == null)
                {
                    MakeUserId();
                }
                else if (result.Adult.IsAdultContent)
                {
                    // Adult content stops here: controls are restored and the user is told to pick
                    // another photo, with no user created.
                    LoadingAnimation.IsVisible = false;
                    Scaning.IsVisible = false;
                    DoneButton.IsVisible = true;
                    maleButton.IsEnabled = true;
                    FemaleButton.IsEnabled = true;
                    Delete.IsEnabled = true;
                    AddPhotoButton.IsEnabled = true;
                    Vibration.Vibrate();
                    await Task.Yield();
                    UserDialogs.Instance.Toast("We don't allow ADULT content, Please choose another photo" ,TimeSpan.FromSeconds(5));
                }
                else
                {
                    MakeUserId();
                }
            }
            else
            {


                MakeUserId();
            }

        }
        /// <summary>
        /// Builds a 20-character id from 62 letters and digits using a cryptographic generator,
        /// then hands it to CheckUserId.
        /// </summary>
        private void MakeUserId()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

            var stringChars = new char[20];
            // With 62 characters, 256 % 62 is 8, so limit is 248; bytes 0 to 247 map to each
            // character exactly 4 times, keeping the pick uniform.
            int limit = 256 - 256 % chars.Length;

            using (var rng = RandomNumberGenerator.Create())
            {
                var buffer = new byte[1];
                for (int i = 0; i < stringChars.Length; )
                {
                    rng.GetBytes(buffer);
                    // Rejected bytes (248 to 255) don't advance i, so the loop runs until 20
                    // accepted bytes are drawn; for example byte 200 gives 200 % 62 = 14, which is
                    // 'O', while byte 250 is skipped.
                    if (buffer[0] >= limit)
                        continue;
                    stringChars[i++] = chars[buffer[0] % chars.Length];
                }
            }

            Code = new string(stringChars);
            CheckUserId(Code);



        }
        /// <summary>
        /// Fetches all users and regenerates the id if any already has it; otherwise it creates the
        /// user and finishes registration.
        /// </summary>
        private async void CheckUserId(string userId)
        {
            var items = await ApiManager.GetaLLuSEAsync(false);
            if(items != null)
            {
                // A clash calls MakeUserId again, which calls back here with a fresh id, repeating
                // until an unused id is found.
                if (items.Where(i => i.Id == userId).Count() != 0)
                {


                    MakeUserId();
                }
                else
                {


                    // The User below takes whatever token Settings.NotificationTokin holds when
                    // the object is built.
                    DependencyService.Get<Ifirebasetokin>().GetToken();
                    // New users start with 20 coins.
                    var users = new User()
                    {

                        Id = userId,
                        Coins = 20,
                        FireTokin = Settings.NotificationTokin


                    };
                    if (await ApiManager.AddNewUserAsync(users))
                    {

                        // The id is stored locally only after the backend accepts the user.
                        Settings.UserId = userId;

                        // No photo path means registration completes right away, with no upload or
                        // picture record.
                        if (String.IsNullOrEmpty(PhotoPath))
                        {
                            Settings.Regesterd = true;

                            LoadingAnimation.IsVisible = false;
                            Scaning.IsVisible = false;
                            DoneButton.IsVisible = true;
                            maleButton.IsEnabled = true;
                            FemaleButton.IsEnabled = true;
                            Delete.IsEnabled = true;
                            AddPhotoButton.IsEnabled = true;
                            Vibration.Vibrate();
                            Application.Current.MainPage = new AppShell();
                           
                        }
                        else
                        {


                            // A new GUID gives a unique .jpg name, and the stored picture path is
                            // built from that name rather than taken from the upload call.
                            var fileName = Guid.NewGuid().ToString() + ".jpg";
                            PhotoUp model = new PhotoUp()
                            {
                                Imager = PhotoPath,
                                MediaFile = _mediaFile,
                                FileName = fileName,
                                FileLastPath = "https://www.photos.example/upload/" + fileName
                            };

                            await ApiManager.UploadMultiImage(model);
                            var pic = model.FileLastPath;
                            // Gender comes from the flags the gender buttons set; all star
                            // counters start at zero and the picture is active.
                            var picture = new Picture()
                            {
                                UserId = userId,
                                MyPicture = pic,
                                Male = Settings.Male,
                                Female = Settings.Female,
                                FiveStar = 0,
                                FourStar = 0,
                                ThreeStar = 0,
                                TowStar = 0,
                                OneStar = 0,
                                IsActive = true

                            };


                            // When this add returns false, the controls are given back and
                            // Settings.Regesterd stays unset.
                            if(await ApiManager.AddItemAsync(picture))
                            {
                               

                                // Regesterd is set only after both the user and the picture are
                                // saved on this path.
                                Settings.Regesterd = true;
                                LoadingAnimation.IsVisible = false;
                                Scaning.IsVisible = false;
                                DoneButton.IsVisible = true;
                                maleButton.IsEnabled = true;
                                FemaleButton.IsEnabled = true;
                                Delete.IsEnabled = true;
                                AddPhotoButton.IsEnabled = true;
                                Vibration.Vibrate();
                               
                                // Replacing MainPage leaves the registration page behind.
                                Application.Current.MainPage = new AppShell();
                               

                               
                            }
                            else
                            {
                                LoadingAnimation.IsVisible = false;
                                Scaning.IsVisible = false;
                                DoneButton.IsVisible = true;
                                maleButton.IsEnabled = true;
                                FemaleButton.IsEnabled = true;
                                Delete.IsEnabled = true;
                                AddPhotoButton.IsEnabled = true;
                            }
                           
                           
                          

                        }

                    }
                    else
                    {
                        // The user add failed, so the controls are re-enabled and no id is kept.
                        LoadingAnimation.IsVisible = false;
                        Scaning.IsVisible = false;
                        DoneButton.IsVisible = true;
                        maleButton.IsEnabled = true;
                        FemaleButton.IsEnabled = true;
                        Delete.IsEnabled = true;
                        AddPhotoButton.IsEnabled = true;
                    }
                }
            }
            else
            {
                // A null user list means uniqueness couldn't be checked, so nothing is created and
                // the controls are re-enabled.
                LoadingAnimation.IsVisible = false;
                Scaning.IsVisible = false;
                DoneButton.IsVisible = true;
                maleButton.IsEnabled = true;
                FemaleButton.IsEnabled = true;
                Delete.IsEnabled = true;
                AddPhotoButton.IsEnabled = true;
            }
            
               
               
              
               

            }
        private async void Terms_Tapped(object sender, EventArgs e)
        {
            // Terms and privacy share one page, opened modally in its own NavigationPage; this tap
            // passes 0, the privacy tap passes 1.
            await Navigation.PushModalAsync(new NavigationPage(new Privicyterm(0)));
        }
        private async void Privacy_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NavigationPage(new Privicyterm(1)));

        }
    }
}
