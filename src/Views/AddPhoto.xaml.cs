using FFImageLoading;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using RateMyPicture.Services;
using RateMyPicture.ViewModels;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RateMyPicture.Views
{
    ///<summary>
    // Page to Add new Picture
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddPhoto : ContentPage
    {
        private bool FirstTime = true;
        /// <summary>
        /// Action name shown in the rating prompt
        /// </summary>
        private string Active;
        /// <summary>
        /// Image to Share
        /// </summary>
        private ImageSource ImageShare;
        /// <summary>
        /// Constructore Create new AddPhoto Instance
        /// </summary>
        public AddPhoto()
        {
            Shell.SetNavBarIsVisible(this, false);
            InitializeComponent();
            BindingContext = new ProfileViewModle();
            AllPicturess.ItemTemplate = new DataTemplate(LoadPictureTemplate);
            // Starting scales: the share and delete controls are visible and the logo is hidden
            // until a share starts.
            ShareDelete.ScaleTo(1);
            MyLogog.ScaleTo(0);

        }
        /// <summary>
        /// Call if Page Appear
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so the picture list is reloaded each time the user returns
            // to this page.
            GetDataFirst();
        }
        /// <summary>
        /// Get Data from ProfileViewModle
        /// </summary>
        private async void GetDataFirst()
        {
            // Waits briefly after the page appears before loading the pictures.
            await Task.Delay(200);
            try
            {
                // Every command is run only when CanExecute allows it, so a command that is busy
                // or not ready is skipped without notice.
                if ((BindingContext as ProfileViewModle) is ProfileViewModle views && views.MypictersCommand.CanExecute(null))
                {
                    views.MypictersCommand.Execute(null);
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Trigger if you want to Buy More Coins
        /// </summary>
        /// <param name="sender">Object that Send the Event</param>
        /// <param name="e">Needs of the Event</param>
        private async void AddCoint_Clicked(object sender, EventArgs e)
        {

            // The current coin text is handed to the purchase page, which opens modally in its own
            // navigation bar.
            await Navigation.PushModalAsync(new NavigationPage(new CoinsPuy(Coinsss.Text)));

        }

        /// <summary>
        /// Tigger Disable or Enable the Rating on the Picture
        /// </summary>
        /// <param name="sender">Object that Send the Event</param>
        /// <param name="e">Needs of the Event</param>
        private async void ActiveIn_Clicked(object sender, EventArgs e)
        {
            //Check what you want to do
            if (AciveinButt.Color == Color.LightGray) { Active = "Enable"; } else { Active = "Disable"; }
            // The same word serves as title, message start and confirm button, for example
            // "Disable Rating on this Picture".
            if (await DisplayAlert(Active, Active + " Rating on this Picture", Active, "Cancle"))
            {
                if ((BindingContext as ProfileViewModle) is ProfileViewModle views && views.ActiveInactiveCommand.CanExecute(null))
                {
                    views.ActiveInactiveCommand.Execute(null);
                }
            }

        }
        /// <summary>
        /// Trigger Delete the Selected Picture
        /// </summary>
        /// <param name="sender">Object that Send the Event</param>
        /// <param name="e">Needs of the Event</param>
        private async void Delete_Clicked(object sender, EventArgs e)
        {
            //Check what you want to do
            if (await DisplayAlert("Delete", "This will delete this picture ratings also", "Delete", "Cancle"))
            {
                if ((BindingContext as ProfileViewModle) is ProfileViewModle views && views.DeletePictureCommand.CanExecute(null))
                {
                    views.DeletePictureCommand.Execute(null);
                }
            }

        }
        /// <summary>
        /// Trigger To Share the Picture 
        /// </summary>
        /// <param name="sender">Object that Send the Event</param>
        /// <param name="e">Needs of the Event</param>
        private async void Sharee_Clicked(object sender, EventArgs e)
        {
            // The share button is hidden and the logo shown before the snapshot is taken, so the
            // captured picture carries the logo instead of the buttons.
            await ShareDelete.ScaleTo(0, 100).ConfigureAwait(true);
            await MyLogog.ScaleTo(1, 100).ConfigureAwait(true); //animation effect
            // The callback runs only if OnDrawing is set; otherwise ImageShare keeps the value
            // from an earlier share, or null on the first one.
            gggg.OnDrawing?.Invoke((bytes) =>
            {
                var stream = new MemoryStream(bytes);
                // The lambda returns the same MemoryStream on every call, so the image can be read
                // from it only once before the stream is at its end.
                ImageShare = ImageSource.FromStream(() => stream); //Get and convert to IamgeSource
            });

            var ii = ImageShare;
            DependencyService.Get<IShare>().Share(ii); //share pic
            // Restores the normal view after sharing; this runs whether or not a picture was
            // captured.
            await ShareDelete.ScaleTo(1, 100).ConfigureAwait(true);
            await MyLogog.ScaleTo(0, 100).ConfigureAwait(true); //animation effect
        }

        /// <summary>
        ///Funktion to Animate the Coins Picture
        /// </summary>
        /// <param name="sender">Object that Send the Event</param>
        /// <param name="e">Needs of the Event</param>
        private void AnimationView_OnClick(object sender, EventArgs e)
        {
            // Plays only frames 0 to 90 of the coin animation on each tap.
            animation.PlayFrameSegment(0,90);
        }
    }
}
