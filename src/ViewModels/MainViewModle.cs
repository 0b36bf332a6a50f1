/*
 * Drives a picture-rating screen. It loads a batch of pictures for one gender choice (Malefe)
 * together with the current user's record from an IDataStore, shows one randomly chosen picture
 * not yet rated in this batch, and submits star ratings for it. Star commands only record the
 * chosen Star. RateIt posts the rating, awards a local coin, marks the picture's index as used and
 * moves on through NextPicture. Next, Refresh and the gender commands advance or reload. Pictures,
 * AlreadyGuessed, PhotoCount and Photonumb must stay in step, so every successful reload clears
 * AlreadyGuessed and resets PhotoCount before the first NextPicture call. Bindable flags such as
 * ActiveRate, AddRaters, AddAds and NoMorePhotoToRate switch the view's controls.
 */
using Acr.UserDialogs;
using Plugin.InAppBilling;
using RateMyPicture.Models;
using RateMyPicture.Services;
using RateMyPicture.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RateMyPicture.ViewModels
{
    public class MainViewModle : BaseViewModel
    {
        /// <summary>
        /// Each instance creates its own AzureDataStore, and every fetch, rating and notification
        /// below goes through it.
        /// </summary>
        protected IDataStore ApiManager = new AzureDataStore();

        public ObservableCollection<CostumPictures> Pictures { get; set; }


        private bool _ActiveRate = true;
        /// <summary>
        /// Like the other hand-written properties here, it raises PropertyChanged with a literal
        /// name only when the value changes. Pictures, Rate, Malefe and Star are auto-properties
        /// and raise nothing.
        /// </summary>
        public bool ActiveRate
        {
            get
            {
                return _ActiveRate;
            }
            set
            {
                if (_ActiveRate != value)
                {
                    _ActiveRate = value;
                    OnPropertyChanged("ActiveRate");
                }
            }
        }


        private bool _NextEnable = true;
        public bool NextEnable
        {
            get
            {
                return _NextEnable;
            }
            set
            {
                if (_NextEnable != value)
                {
                    _NextEnable = value;
                    OnPropertyChanged("NextEnable");
                }
            }
        }


        // my picture and it's info
        private CostumPictures _PictureChosed;
        public CostumPictures PictureChosed
        {
            get
            {
                return _PictureChosed;
            }

            set
            {
                if (_PictureChosed != value)
                {
                    _PictureChosed = value;
                    OnPropertyChanged("PictureChosed");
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


        /// <summary>
        /// Set by every star command but not read anywhere in this class.
        /// </summary>
        public bool Rate { get; set; }
        public bool Malefe { get; set; } = false; 

        private bool _ReachedDaily;
        public bool ReachedDaily
        {
            get
            {
                return _ReachedDaily;
            }
            set
            {
                if (_ReachedDaily != value)
                {
                    _ReachedDaily = value;
                    OnPropertyChanged("ReachedDaily");
                }
            }
        }



        /// <summary>
        /// The star value that RatePicture sends. It keeps its last value from one picture to the
        /// next and is 0 until any star command has run.
        /// </summary>
        int Star { get; set; }


        private bool _IsBusys;
        public bool IsBusys
        {
            get { return _IsBusys; }
            set
            {
                if (_IsBusys != value)
                {
                    _IsBusys = value;
                    OnPropertyChanged("IsBusys");
                }
            }
        }


        private bool _RatedAnimated = false;
        public bool RatedAnimated
        {
            get
            {
                return _RatedAnimated;
            }
            set
            {
                if (_RatedAnimated != value)
                {
                    _RatedAnimated = value;
                    OnPropertyChanged("RatedAnimated");

                }
            }
        }


        

        #region Rating Commands
        /// <summary>
        /// Each getter builds a new Command on every read. The command only records Star (1 to 5
        /// across these five commands); nothing is sent until RateIt runs.
        /// </summary>
        public ICommand OneStar
        {
            get
            {
                return new Command(e =>
                {
                    Star = 1;
                    Rate = true;
                });
            }
        }
        public ICommand TowStar
        {
            get
            {
                return new Command(e =>
                {
                    Star = 2;
                    Rate = true;
                });
            }
        }

        public ICommand ThreeStar
        {
            get
            {
                return new Command(e =>
                {
                    Star = 3;
                    Rate = true;
                });
            }
        }
        public ICommand FourStar
        {
            get
            {
                return new Command(e =>
                {
                    Star = 4;
                    Rate = true;
                });
            }
        }
        public ICommand FiveStar
        {
            get
            {
                return new Command(e =>
                {
                    Star = 5;
                    Rate = true;
                });
            }
        }

        /// <summary>
        /// Switching gender refetches through RefreshPicture. Malefe true selects the male picture
        /// source, and false selects the female one.
        /// </summary>
        public ICommand MaleCommand
        {
            get
            {
                return new Command(e =>
                {
                    Malefe = true;

                    RefreshPicture();

                });
            }
        }
        public ICommand FemaleCommand
        {
            get
            {
                return new Command(e =>
                {
                    Malefe = false;

                    RefreshPicture();
                });
            }
        }

        /// <summary>
        /// The Task returned by RatePicture is not awaited. RatePicture catches its own exceptions
        /// and ends by calling NextPicture on every path.
        /// </summary>
        public ICommand RateIt
        {
            get
            {
                return new Command(e =>
                {
                    RatePicture();
                });
            }
        }
        #endregion

        /// <summary>
        /// Clears the RatedAnimated flag that RatePicture sets at the start of each rating.
        /// </summary>
        public ICommand FinishedAnima
        {
            get
            {
                return new Command(e =>
                {
                    RatedAnimated = false;
                });
            }
        }

        private bool _AddRaters;
        public bool AddRaters
        {
            get
            {
                return _AddRaters;
            }
            set
            {
                if (_AddRaters != value)
                {
                    _AddRaters = value;
                    OnPropertyChanged("AddRaters");
                }
            }
        }


        private bool _AddAds;
        public bool AddAds
        {
            get
            {
                return _AddAds;
            }
            set
            {
                if (_AddAds != value)
                {
                    _AddAds = value;
                    OnPropertyChanged("AddAds");
                }
            }
        }

        /// <summary>
        /// Counts NextPicture calls since the last reset. The fifth call raises AddAds and sets the
        /// counter back to 0.
        /// </summary>
        int AddAd = 0;

        private bool _NoMorePhotoToRate;
        public bool NoMorePhotoToRate
        {
            get
            {
                return _NoMorePhotoToRate;
            }
            set
            {
                if (_NoMorePhotoToRate != value)
                {
                    _NoMorePhotoToRate = value;
                    OnPropertyChanged("NoMorePhotoToRate");
                }
            }
        }

        #region Commands
        public Command LoadItemsCommand { get; set; }
        #endregion
        public Command LoadItemsCommandaa { get; set; }
        /// <summary>
        /// The constructor returns before any data arrives; the load runs in the background and
        /// sets the bindable flags when it finishes.
        /// </summary>
        public MainViewModle()
        {
           
            // Overwrites the stored daily allowance with 20 every time this view model is
            // constructed. RatePicture decrements it by one per successful rating.
            Settings.PhotoDaily = 20;
          
            /// my main visible photo
            Pictures = new ObservableCollection<CostumPictures>();
         

            // The initial choice is the opposite of Settings.Male: when Settings.Male is true,
            // Malefe is false and the female picture source is loaded first.
            if (Settings.Male)
            {
                Malefe = false;
            }
            else
            {

                Malefe = true;
            }

            // The returned task is discarded. ExecuteLoadItemsCommand catches its own exceptions
            // and reports failures through NoMorePhotoToRate.
            _ = Task.Run(() => ExecuteLoadItemsCommand(Malefe));



        }

        /// <summary>
        /// Rating stays disabled (ActiveRate false) until a non-empty batch arrives. Pictures and
        /// the user record are fetched concurrently and both are awaited before use.
        /// </summary>
        async Task ExecuteLoadItemsCommand(bool MalefeChoose)
        {

            AddAd = 0;
            ActiveRate = false;
            ReachedDaily = false;
            IsBusy = true;
            IsBusys = true;

            try
            {

                if (MalefeChoose)
                {
                    // Both requests start before WhenAll, so they run at the same time. The later
                    // awaits only read the results that are already complete.
                    var GetPic =  ApiManager.GetPictuersMaleAsync();
                    var MyThings = ApiManager.GetUserAsync(Settings.UserId);
                    await Task.WhenAll(GetPic, MyThings);

                    MyThing = await MyThings;
                    // A null user record throws here. The catch then marks the screen as having no
                    // more photos to rate.
                    MyCoins = MyThing.Coins.ToString();// we set number of coins

                    var picchoose = await GetPic;


                    if (picchoose != null)
                    {
                        // Pictures is replaced by a new collection. Because Pictures is an
                        // auto-property, no change notification is raised for the replacement.
                        Pictures = new ObservableCollection<CostumPictures>(picchoose);

                        if (Pictures.Count() == 0)
                        {
                            NoMorePhotoToRate = true;
                        }
                        else
                        {
                            ActiveRate = true;
                            NextEnable = true;
                        }
                    }
                    else
                    {
                        NoMorePhotoToRate = true;
                    }
                }
                else
                {
                    var GetPic =  ApiManager.GetPictuersFemleAsync();
                    var MyThings =  ApiManager.GetUserAsync(Settings.UserId);
                    await Task.WhenAll(GetPic, MyThings);

                    MyThing = await MyThings;

                    MyCoins = MyThing.Coins.ToString();// we set number of coins

                    var picchoose = await GetPic;


                    if (picchoose != null)
                    {
                        Pictures = new ObservableCollection<CostumPictures>(picchoose);

                        if (Pictures.Count() == 0)
                        {
                            NoMorePhotoToRate = true;
                        }
                        else
                        {

                            ActiveRate = true;
                        }
                    }
                    else
                    {
                        NoMorePhotoToRate = true;
                    }
                }

                // Runs after either branch. When the fetch returned null, Pictures keeps its
                // previous contents and PhotoCount takes their count. With the initial empty
                // collection that count is 0, and NextPicture then sets NoMorePhotoToRate.
                AddAd = 0;
                AlreadyGuessed.Clear();
                PhotoCount = Pictures.Count();
                NextPicture();

            }
            catch (Exception ex)
            {
                // IsBusys is only cleared here on failure. On success, NextPicture clears it.
                IsBusys = false;
                NoMorePhotoToRate = true;
            }
            finally
            {
                IsBusy = false;
            }
        }

        public ICommand Refresh
        {
            get
            {
                return new Command(e =>
                {
                    RefreshPicture();
                   
                });
            }
        }

        /// <summary>
        /// This is an async void method, so callers cannot await it and an exception thrown by a
        /// fetch is not caught here. Unlike the initial load, it does not reload the user record.
        /// </summary>
        private async void RefreshPicture()
        {
            ActiveRate = false;

            if (Malefe)
            {
                var GetPic = await ApiManager.GetPictuersMaleAsync();

                if (GetPic != null)
                {
                    Pictures = new ObservableCollection<CostumPictures>(GetPic);


                    // On an empty batch, NextPicture is not called, so ShowPicture and
                    // PictureChosed keep the previous picture while NoMorePhotoToRate is set.
                    if (Pictures.Count() == 0)
                    {
                        NoMorePhotoToRate = true;
                        PhotoCount = 0;
                    }
                    else
                    {
                        NoMorePhotoToRate = false;

                        AddAd = 0;

                        ActiveRate = true;
                        //Used for removing duplicated photes
                        AlreadyGuessed.Clear();
                        // The reset order matters: AlreadyGuessed holds indices into the old
                        // Pictures, so it must be cleared before PhotoCount and NextPicture work
                        // on the new batch.
                        PhotoCount = Pictures.Count();

                        NextPicture();
                    }
                }
                else
                {
                    NoMorePhotoToRate = true;
                }
            }
            else
            {
                var GetPic = await ApiManager.GetPictuersFemleAsync();

                if (GetPic != null)
                {
                    Pictures = new ObservableCollection<CostumPictures>(GetPic);


                    if (Pictures.Count() == 0)
                    {
                        NoMorePhotoToRate = true;
                        PhotoCount = 0;
                    }
                    else
                    {
                        NoMorePhotoToRate = false;
                        ActiveRate = true;
                        AddAd = 0;



                        //Used for removing duplicated photes
                        AlreadyGuessed.Clear();
                        PhotoCount = Pictures.Count();

                        NextPicture();
                    }
                }
                else
                {
                    NoMorePhotoToRate = true;
                }
            }

        }


        #region

        private string _ShowPicture;
        public string ShowPicture
        {
            get
            {
                return _ShowPicture;
            }
            set
            {
                if (_ShowPicture != value)
                {
                    _ShowPicture = value;
                    OnPropertyChanged("ShowPicture");
                }
            }
        }

        #endregion
        /// <summary>
        /// While AddAds is set, the first press only clears that flag and does not advance. The
        /// next press moves to another picture.
        /// </summary>
        public ICommand Next
        {
            get
            {
                return new Command(e =>
                {

                    // Example: after a load (AddAd reset to 0), the fifth NextPicture call sets
                    // AddAds. The next press of Next then just clears it.
                    if (AddAds)
                    {
                        AddAds = false;
                        return;
                    }
                    

                    NextPicture();
                });
            }
        }





        /// <summary>
        /// Indices into Pictures already rated successfully in the current batch. Every reload
        /// clears it.
        /// </summary>
        private readonly List<int> AlreadyGuessed = new List<int>();
        /// <summary>
        /// Index of the picture on screen. RatePicture adds it to AlreadyGuessed after a successful
        /// rating.
        /// </summary>
        private int Photonumb;
        /// <summary>
        /// Number of pictures in the batch that are still unrated. Set from Pictures.Count on load
        /// and decremented once per successful rating.
        /// </summary>
        private int PhotoCount;
        /// <summary>
        /// Picks the next picture, updates the coin display and re-enables the rate controls. It is
        /// called after every load, Next press and rating attempt.
        /// </summary>
        private void NextPicture()
        {
            // The counter advances on every call, including calls that find no photo left.
            AddAd++;

            if (AddAd >= 5)
            {
                AddAds = true;
                AddAd = 0;
            }


            IsBusys = true;
            // The coin text follows MyThing's current Coins value, so a coin added by RatePicture
            // appears here. A null MyThing gives a null MyCoins.
            MyCoins = MyThing?.Coins.ToString();// we set number of coins
            IsBusy = true;

            try
            {
                ActiveRate = true;
                ReachedDaily = false;

                // basically making sure that photo do not repete durring one setseion

                if (PhotoCount != 0)
                {
                    // The loop redraws until it hits an index not in AlreadyGuessed. Each
                    // successful rating decrements PhotoCount and adds one index, so a nonzero
                    // PhotoCount leaves an unused index to find. Example: with 3 pictures and
                    // indices 0 and 2 rated, PhotoCount is 1 and the loop repeats until it draws
                    // 1.
                    var rnd = new Random();

                    //Post Double check for  duplicated guessy use this simple condition operator to check
                    do { Photonumb = rnd.Next(0, Pictures.Count);  } while (AlreadyGuessed.Contains(Photonumb));

                    // Picture holds the image value bound for display through ShowPicture.
                    PictureChosed = Pictures[Photonumb];
                    ShowPicture = PictureChosed.Picture;


                }
                else
                {
                    // No unrated picture is left in this batch; the last shown picture stays in
                    // PictureChosed.
                    NoMorePhotoToRate = true;

                }
                
            }
            catch (Exception ex)
            {

            }
            finally
            {
                // The catch is empty, so a failure while picking still re-enables rating through
                // the lines after finally.
                IsBusy = false;
            }

            // we let disable rate button and can click again
            IsBusys = false;
            // These run after the try block on every path and re-enable the rate button.
            AddRaters = true;

        }

       

        /// <summary>
        /// Rate controls are disabled at the start and re-enabled by the NextPicture call that ends
        /// every path. The rating uses whatever Star was last recorded.
        /// </summary>
        private async Task RatePicture()
        {
            IsBusy = true;
            RatedAnimated = true; // animate i recened ratte.
            AddRaters = false;
            ActiveRate = false;
            try
            {
                // The rating refers to the picture on screen (PictureChosed) and the stored user
                // id.
                Rateers R = new Rateers()
                {
                    PictureId = PictureChosed.Id,
                    UserId = Settings.UserId,
                    RateNum = Star
                };



                // The picture is marked as rated only when the store reports true.
                var Rated = await ApiManager.AddNewRateAsync(R);

                // On success the coin is added locally to MyThing and not refetched. PhotoCount
                // and AlreadyGuessed change together so NextPicture will skip this index.
                if (Rated)
                {
                    //Add coin
                    MyThing.Coins++;

                    // Decrements the stored daily count.
                    Settings.PhotoDaily = Settings.PhotoDaily - 1;


                    //Remove Raetd photo from all pictures
                    PhotoCount--;

                    //Remove image
                    AlreadyGuessed.Add(Photonumb);

                    // send notification to user
                    string message;
                    message = "Someone Rated Your Picture";
 
                    // If this notification throws, the coin and index changes above are already
                    // applied, and the catch still calls NextPicture once.
                    await ApiManager.SendPushNotificationToSpacificUser(PictureChosed.UserNotification, message);

                   
                    NextPicture();

                }
                else
                {
                    // A failed rating leaves the index unmarked, so the same picture can be drawn
                    // again.
                    NextPicture();
                }
            }
            catch (Exception ex)
            {
                NextPicture();
            }
            finally
            {
                IsBusy = false;
            }
        }


      
        #region average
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





        /// <summary>
        /// Text form of the user's coin count. It is set after the initial load and on every
        /// NextPicture call.
        /// </summary>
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

        #endregion
    }
}
