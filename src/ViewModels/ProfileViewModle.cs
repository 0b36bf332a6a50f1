/*
 * Backs the user's own profile screen. It loads the user record and the user's pictures, shows one
 * selected picture with its average star rating, rater count and colors, and lets the user switch
 * a picture active or inactive, delete it, or pick a new photo for upload. Allmypic is the central
 * refresh. Pull-to-refresh, a successful delete and the "Addphott" message all trigger it; it
 * fetches both records concurrently, lists the pictures in reverse order, selects the first and
 * calls Avarageh. Avarageh turns the selected picture's five star counters into the displayed
 * average, count and colors. The constructor only subscribes to messages and loads nothing itself.
 */
using Plugin.InAppBilling;
using RateMyPicture.Models;
using RateMyPicture.Services;
using RateMyPicture.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RateMyPicture.ViewModels
{
   public class ProfileViewModle : BaseViewModel
    {

        #region INotyfy
        /// <summary>
        /// Replaced as a whole on each refresh. The setter raises notification so the bound list
        /// picks up the new collection.
        /// </summary>
        private ObservableCollection<Picture> _MyPicturehom;
        public ObservableCollection<Picture> MyPicturehom
        {
            get
            {
                return _MyPicturehom;
            }
            set
            {
                if (_MyPicturehom != value)
                {
                    _MyPicturehom = value;
                    OnPropertyChanged("MyPicturehom");
                }
            }
        }

        private Picture _MYPictureChosed = null;
        public Picture MYPictureChosed
        {
            get
            {
                return _MYPictureChosed;
            }
            set
            {
                if (_MYPictureChosed != value)
                {
                    _MYPictureChosed = value;
                    OnPropertyChanged("MYPictureChosed");
                }
            }
        }

        private User _MyThing = null;
        /// <summary>
        /// My meta data id coin numb and enternal photo daily Expired
        /// </summary>
        public User MyThing
        {
            get
            {
                return _MyThing;
            }
            set
            {
                if (_MyThing != value)
                {
                    _MyThing = value;
                    OnPropertyChanged("MyThing");
                }
            }
        }

        private string _Avarage;
        public string Avarage
        {
            get
            {
                return _Avarage;
            }
            set
            {
                if (_Avarage != value)
                {
                    _Avarage = value;
                    OnPropertyChanged("Avarage");
                }
            }
        }


        private bool _NoPhoto;
        public bool NoPhoto
        {
            get
            {
                return _NoPhoto;
            }
            set
            {
                if (_NoPhoto != value)
                {
                    _NoPhoto = value;
                    OnPropertyChanged("NoPhoto");
                }
            }
        }




        /// <summary>
        /// AVarage parsing to double
        /// </summary>
        double avalas;
        /// <summary>
        /// Number of raters
        /// </summary>
        private string _RatersCount;
        public string RatersCount
        {
            get
            {
                return _RatersCount;
            }
            set
            {
                if (_RatersCount != value)
                {
                    _RatersCount = value;
                    OnPropertyChanged("RatersCount");
                }
            }
        }

        /// <summary>
        /// Avarage Color Text
        /// </summary>

        private Color _color;
        /// <summary>
        /// Text color chosen from the average in Avarageh's color bands.
        /// </summary>
        public Color color
        {
            get
            {
                return _color;
            }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    OnPropertyChanged("color");
                }
            }
        }

        /// <summary>
        /// Depends only on the picture's IsActive flag, not on its ratings.
        /// </summary>
        private Color _ActiveInActiveColor;
        public Color ActiveInActiveColor
        {
            get
            {
                return _ActiveInActiveColor;
            }
            set
            {
                if (_ActiveInActiveColor != value)
                {
                    _ActiveInActiveColor = value;
                    OnPropertyChanged("ActiveInActiveColor");
                }
            }
        }

        private string _MyCoins;
        public string MyCoins
        {
            get
            {
                return _MyCoins;
            }
            set
            {
                if (_MyCoins != value)
                {
                    _MyCoins = value;
                    OnPropertyChanged("MyCoins");
                }
            }
        }

        private bool _Notyet;
        public bool Notyet
        {
            get
            {
                return _Notyet;
            }
            set
            {
                if (_Notyet != value)
                {
                    _Notyet = value;
                    OnPropertyChanged("Notyet");
                }
            }
        }



        #endregion


        #region Commands
        public Command RefreshPage { get; set; }
        /// <summary>
        /// The command parameter is cast with as, so a parameter that is not a Picture becomes
        /// null. Avarageh then resets the display to its empty state.
        /// </summary>
        public ICommand SelectedImage
        {
            get
            {
                return new Command(e =>
                {

                    var item = e as Picture;
                    

                    MYPictureChosed = item;
                
                    Avarageh(MYPictureChosed);

                });
            }
        }
        #endregion
        /// <summary>
        /// Each instance creates its own AzureDataStore for user, picture, update and delete calls.
        /// </summary>
        protected IDataStore ApiManager = new AzureDataStore();

        /// <summary>
        /// Both subscriptions use this instance as the subscriber. Their handlers run for every
        /// matching message while this instance is subscribed.
        /// </summary>
        public ProfileViewModle()
        {

            // The picture sent with the message is ignored; the whole list is refetched instead.
            MessagingCenter.Subscribe<AddNewPhotoPOPUP, Picture>(this, "Addphott", (obj, item) =>
            {

               
                Allmypic();


            });

            // The message carries the new coin text, which is shown as-is without contacting the
            // store.
            MessagingCenter.Subscribe<CoinsPuy, string>(this, "AddCoinsUpdate", (obj, item) =>
            {
                MyCoins = item;


            });
            MyPicturehom = new ObservableCollection<Picture>();
        }



        /// <summary>
        /// Sets MYPictureChosed to the argument and derives Avarage, RatersCount, color and
        /// ActiveInActiveColor from its counters. A null argument resets all of them to an empty
        /// display.
        /// </summary>
        private void Avarageh(Picture MYPictureChosedd=null)
        {
            {
                if (MYPictureChosedd != null)
                {
                    MYPictureChosed = MYPictureChosedd;
                    // A weighted sum and a count of the ratings. Example: counts 1, 0, 2, 0, 1 for
                    // one to five stars give awage = 1 + 6 + 5 = 12 and numbers = 4, so the
                    // average is 3.00.
                    int awage = MYPictureChosed.OneStar + (MYPictureChosed.TowStar * 2) + (MYPictureChosed.ThreeStar * 3) + (MYPictureChosed.FourStar * 4) + (MYPictureChosed.FiveStar * 5);
                    int numbers = MYPictureChosed.OneStar + MYPictureChosed.TowStar + MYPictureChosed.ThreeStar + MYPictureChosed.FourStar + MYPictureChosed.FiveStar;

                    // With zero raters no division is done; the average shows "0.00" and the count
                    // shows "0".
                    if (numbers == 0)
                    {
                        avalas = 0;//Simpel numbers
                        Avarage = avalas.ToString("0.00");
                        RatersCount = numbers.ToString();
                        // The active color depends only on IsActive, the same way in both
                        // branches.
                        if (MYPictureChosedd.IsActive)
                        {
                            ActiveInActiveColor = Color.FromHex("#6CFF5C");
                        }
                        else
                        {
                            ActiveInActiveColor = Color.LightGray;
                        }


                    }
                    else
                    {
                        // The casts to double keep the fraction: 7 / 2 gives 3.5 rather than 3.
                        double Avage = (double)awage / (double)numbers; //Simpel numbers

                        avalas = Avage;//Simpel numbers
                        Avarage = avalas.ToString("0.00");
                        RatersCount = numbers.ToString();

                        if (MYPictureChosedd.IsActive)
                        {
                            ActiveInActiveColor = Color.FromHex("#6CFF5C");
                        }
                        else
                        {
                            ActiveInActiveColor = Color.LightGray;
                        }
                    }


                    #region Colors
                    // Bands by average: exactly 0, then upper limits 2.3, 3.3, 3.9 and 4.3, then
                    // above 4.3. Each limit belongs to the lower band. The worked 3.00 falls in
                    // the band from above 2.3 up to 3.3.
                    if (avalas == 0)
                    {
                        color = Color.FromHex("#999999");
                    }
                    else if (avalas > 0 & avalas <= 2.3)
                    {
                        color = Color.FromHex("#FE1500");
                    }
                    else if (avalas > 2.3 & avalas <= 3.3)
                    {
                        color = Color.FromHex("#FF9D5C");
                    }
                    else if (avalas > 3.3 & avalas <= 3.9)
                    {
                        color = Color.FromHex("#DADA00");
                    }
                    else if (avalas > 3.9 & avalas <= 4.3)
                    {
                        color = Color.FromHex("#B1F80C");
                    }
                    else if (avalas > 4.3)
                    {
                        color = Color.FromHex("#6CFF5C");
                    }
                    #endregion

                }
                else
                {

                    // With no picture selected, RatersCount is an empty string rather than "0".
                    avalas = 0;//Simpel numbers
                    Avarage = avalas.ToString("0.00");
                    color = Color.FromHex("#999999");
                    RatersCount = "";
                    ActiveInActiveColor = Color.LightGray;
                }


            }
        }


        /// <summary>
        /// Passes the currently selected picture to ActiveInactive.
        /// </summary>
        public ICommand ActiveInactiveCommand
        {
            get
            {
                return new Command(e =>
                {


                    ActiveInactive(MYPictureChosed);
                });
            }
        }

        /// <summary>
        /// Flips IsActive locally before the server call; if the update fails the local flag is
        /// flipped back and the display is not refreshed.
        /// </summary>
        private async void ActiveInactive(Picture MYPictureChosedd)
        {

            if (MYPictureChosedd.IsActive)
            {
                MYPictureChosedd.IsActive = false;
                var Res = await ApiManager.UpdateItemAsync(MYPictureChosedd);
                if (Res)
                {
                    Vibration.Vibrate();
                    // Re-runs Avarageh so ActiveInActiveColor reflects the new IsActive value.
                    Avarageh(MYPictureChosedd);
                }
                else
                {
                    MYPictureChosedd.IsActive = true;
                }
            }
            else
            {
                MYPictureChosedd.IsActive = true;
                var Res = await ApiManager.UpdateItemAsync(MYPictureChosedd);

                if (Res)
                {
                    Vibration.Vibrate();
                    Avarageh(MYPictureChosedd);
                }
                else
                {
                    MYPictureChosedd.IsActive = false;
                }
            }


        }



        /// <summary>
        /// This is an async void method, so callers cannot await it and a fetch exception is not
        /// caught here. Notyet stays false unless the user has at least one picture.
        /// </summary>
        private async void Allmypic()
        {
            Notyet = false;

            // Both requests start before WhenAll and run concurrently. The awaits that follow read
            // results that are already complete.
            var MyThings =  ApiManager.GetUserAsync(Settings.UserId);
            var hh = ApiManager.GetMyPicturesAsync();

            await Task.WhenAll(MyThings, hh);

            MyThing = await MyThings;
            var Items = await hh;


            // If either result is null, nothing on screen changes except Notyet, which was cleared
            // above. Because & evaluates both operands, the result is the same as && here.
            if (MyThing != null & Items != null)
            {

                // The list shows the returned pictures in reverse order, so index 0 is the last
                // item the store returned.
                MyPicturehom = new ObservableCollection<Picture>(Items.Reverse());

                if (Items.Count() != 0)//Check lasted photo;
                {
                    // Selecting the first item and calling Avarageh fills the rating display for
                    // it.
                    MYPictureChosed = MyPicturehom[0];
                    NoPhoto = false;
                    Avarageh(MYPictureChosed);
                    Notyet = true;

                }
                else
                {
                    // With no pictures, the rating display is reset through the null path of
                    // Avarageh.
                    Notyet = false;
                    NoPhoto = true;
                    MYPictureChosed = null;
                    Avarageh(MYPictureChosed);

                }
                // The coin text is refreshed from the freshly loaded user record.
                MyCoins = MyThing.Coins.ToString();//Updaet number coins;
            }
        }

        //This added pull to refresh everyting
        public ICommand MypictersCommand
        {
            get
            {
                return new Command(e =>
                {
                    Allmypic();
                });
            }
        }

        public ICommand DeletePictureCommand
        {
            get
            {
                return new Command(async e =>
                {
                    // After a successful delete, the whole list and selection are reloaded rather
                    // than one item being removed locally.
                    var deletestatus = await ApiManager.DeleteItemAsync(MYPictureChosed.Id);

                    if (deletestatus)
                    {
                        Allmypic();
                    }


                });
            }
        }

        #region AddPhoto

        public ICommand AddImage
        {
            get
            {
                return new Command(e =>
                {
                    Addmypic();

                });
            }
        }

        private string PhotoPath;
        private Plugin.Media.Abstractions.MediaFile _mediaFile;
        /// <summary>
        /// Lets the user pick a photo and opens AddNewPhotoPOPUP with it. The picked file and its
        /// path are kept in the fields above.
        /// </summary>
        private async void Addmypic()
        {


            // When read permission is not yet granted, the method requests it and returns. The
            // user must start the command again after granting.
            if (await Permissions.CheckStatusAsync<Permissions.StorageRead>() != PermissionStatus.Granted)
            {
                await Permissions.RequestAsync<Permissions.StorageRead>();
                return;
            }
            // The media plugin is initialized before its capability flag is checked.
            await Plugin.Media.CrossMedia.Current.Initialize();
            if (!Plugin.Media.CrossMedia.Current.IsPickPhotoSupported)
            {
                return;
            }

                // Asks for a large-sized pick. Cancelling the picker yields null, which the check
                // below handles.
                var file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                    {
                        PhotoSize = Plugin.Media.Abstractions.PhotoSize.Large
                    });

                
                    
                _mediaFile = file;
                if (_mediaFile == null)
                    return;
                PhotoPath = _mediaFile.Path;

                // The popup gets both the file path and the media file object, and is pushed with
                // animation.
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new AddNewPhotoPOPUP(PhotoPath, _mediaFile),true);
        }
       
        #endregion


    }
}
