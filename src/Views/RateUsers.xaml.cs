/*
 * A one-to-five star rating page: each star button stores its count in Star, swaps the Lottie file
 * on animationView and calls RateStars, which redraws the five star glyphs and the submit button
 * from that count. Submitting through RateThis plays the star and coin animations and then sets
 * Star back to 0, which RateStars turns into the unselected look with submitting disabled. The
 * constructor sets the two gender buttons' colors from saved settings, and the Male and female
 * handlers flip those colors when tapped. A separate button opens the store review page through a
 * platform service found by DependencyService.
 */
using Acr.UserDialogs;
using RateMyPicture.Services;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Animations;
using RateMyPicture.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using Lottie.Forms;
using RateMyPicture.Views;
using FFImageLoading.Forms;
using FFImageLoading;
using Rg.Plugins.Popup.Services;
using FFImageLoading.Transformations;

namespace RateMyPicture.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RateUsers : ContentPage
    {
        /// <summary>
        /// Current selection: 0 means nothing chosen (the default for an int), 1 to 5 is the star
        /// count. RateStars has a branch only for 0 to 5, so any other value would leave the glyphs
        /// as they were.
        /// </summary>
        int Star;
        public RateUsers()
        {
            Shell.SetNavBarIsVisible(this, false);
            InitializeComponent();
            // Has to follow InitializeComponent, because the named XAML elements such as
            // animationView exist only after it runs; Star is still 0 here, yet the one-star file
            // is preloaded.
            animationView.Animation = "Star1.json";
            BindingContext = new MainViewModle();

            // Male is tested first, so if both settings are true the Male branch wins; if neither
            // is set, both buttons keep the colors given in XAML.
            if (Services.Settings.Male)
            {
                female.Color = Color.FromHex("#6CFF5C");
                Male.Color = Color.LightGray;
            }
            else if (Services.Settings.Female)
            {
                female.Color = Color.LightGray;
                Male.Color = Color.FromHex("#6CFF5C");
            }

          

        }
        /// <summary>
        /// Every star handler runs the same three steps; setting the file does not start playback,
        /// which happens only in RateThis_Clicked with whichever file was chosen last.
        /// </summary>
        private void OneStar_Clicked(object sender, EventArgs e)
        {
            Star = 1;
            animationView.Animation = "Star1.json";
            RateStars();
        }

        private void TowStar_Clicked(object sender, EventArgs e)
        {
            Star = 2;
            animationView.Animation = "Star2.json";
            RateStars();
        }
        private void threeStar_Clicked(object sender, EventArgs e)
        {
            Star = 3;
            animationView.Animation = "Star3.json";
            RateStars();
        }

        private void FourStar_Clicked(object sender, EventArgs e)
        {
            Star = 4;
            animationView.Animation = "Star4.json";
            RateStars();
        }
        private void fiveStar_Clicked(object sender, EventArgs e)
        {
            Star = 5;
            animationView.Animation = "Star5.json";
            RateStars();
        }
        /// <summary>
        /// For Star = n, glyphs 1 to n get the filled "Star" glyph and take star n's own color, and
        /// glyphs after n stay outlined in their own colors; for example, Star = 3 fills glyphs 1
        /// to 3 in #DADA00, leaves 4 and 5 outlined in #B1F80C and #6CFF5C, and tints the submit
        /// glyph #DADA00.
        /// </summary>
        void RateStars()
        {
            // Reset state: every glyph shows the "StarCircle" glyph in its own color, and the
            // submit button is disabled so no rating can be sent until a star is picked again.
            if (Star == 0)
            {
               
                // star 1
                OneStarGlaph.Glyph = (string)Application.Current.Resources["StarCircle"];
                OneStarGlaph.Color = Color.FromHex("#FE1500");
                // star 2
                TowStarGlaph.Glyph = (string)Application.Current.Resources["StarCircle"];
                TowStarGlaph.Color = Color.FromHex("#FF9D5C");
                // star 3
                threeStarGlaph.Glyph = (string)Application.Current.Resources["StarCircle"];
                threeStarGlaph.Color = Color.FromHex("#DADA00");
                //star 4
                FourStarGlaph.Glyph = (string)Application.Current.Resources["StarCircle"];
                FourStarGlaph.Color = Color.FromHex("#B1F80C");
                // star 5
                fiveStarGlaph.Glyph = (string)Application.Current.Resources["StarCircle"];
                fiveStarGlaph.Color = Color.FromHex("#6CFF5C");
                RateThis.IsEnabled = false;
                // In the eight-digit hex form the first pair is alpha, so 7F greys the submit
                // glyph at about half opacity.
                RateThisGlyph.Color = Color.FromHex("#7FBDBEBD");
            }
            else if (Star == 1)
            {
                // glyph 1
                OneStarGlaph.Glyph = (string)Application.Current.Resources["Star"];
                OneStarGlaph.Color = Color.FromHex("#FE1500");
                // glyph 2
                TowStarGlaph.Glyph = (string)Application.Current.Resources["StarOutline"];
                TowStarGlaph.Color = Color.FromHex("#FF9D5C");
                // glyph 3
                threeStarGlaph.Glyph = (string)Application.Current.Resources["StarOutline"];
                threeStarGlaph.Color = Color.FromHex("#DADA00");
                // glyph 4
                FourStarGlaph.Glyph = (string)Application.Current.Resources["StarOutline"];
                FourStarGlaph.Color = Color.FromHex("#B1F80C");
                // glyph 5
                fiveStarGlaph.Glyph = (string)Application.Current.Resources["StarOutline"];
                fiveStarGlaph.Color = Color.FromHex("#6CFF5C");
                // Any nonzero selection enables the submit button, and its glyph is tinted to
                // match the chosen star color.
                RateThis.IsEnabled = true;
                RateThisGlyph.Color = Color.FromHex("#FE1500");
            }
            else if (Star == 2)
            {
                OneStarGlaph.Glyph = (string)Application.Current.Resources["Star"];
                OneStarGlaph.Color = Color.FromHex("#FF9D5C");
                // glyph 2
                TowStarGlaph.Glyph = (string)Application.Current.Resources["Star"];
                TowStarGlaph.Color = Color.FromHex("#FF9D5C");
                // glyph 3
                threeStarGlaph.Glyph = (string)Application.Current.Resources["StarOutline"];
                threeStarGlaph.Color = Color.FromHex("#DADA00");
                // glyph 4
                FourStarGlaph.Glyph = (string)Application.Current.Resources["StarOutline"];
                FourStarGlaph.Color = Color.FromHex("#B1F80C");
                // glyph 5
                fiveStarGlaph.Glyph = (string)Application.Current.Resources["StarOutline"];
                fiveStarGlaph.Color = Color.FromHex("#6CFF5C");
                RateThis.IsEnabled = true;
                RateThisGlyph.Color = Color.FromHex("#FF9D5C");
            }
            else if (Star == 3)
            {
                OneStarGlaph.Glyph = (string)Application.Current.Resources["Star"];
                OneStarGlaph.Color = Color.FromHex("#DADA00");
                TowStarGlaph.Glyph = (string)Application.Current.Resources["Star"];
                TowStarGlaph.Color = Color.FromHex("#DADA00");
                threeStarGlaph.Glyph = (string)Application.Current.Resources["Star"];
                threeStarGlaph.Color = Color.FromHex("#DADA00");
                FourStarGlaph.Glyph = (string)Application.Current.Resources["StarOutline"];
                FourStarGlaph.Color = Color.FromHex("#B1F80C");
                fiveStarGlaph.Glyph = (string)Application.Current.Resources["StarOutline"];
                fiveStarGlaph.Color = Color.FromHex("#6CFF5C");
                RateThis.IsEnabled = true;
                RateThisGlyph.Color = Color.FromHex("#DADA00");
            }
            else if (Star == 4)
            {
                OneStarGlaph.Glyph = (string)Application.Current.Resources["Star"];
                OneStarGlaph.Color = Color.FromHex("#B1F80C");
                TowStarGlaph.Glyph = (string)Application.Current.Resources["Star"];
                TowStarGlaph.Color = Color.FromHex("#B1F80C");
                threeStarGlaph.Glyph = (string)Application.Current.Resources["Star"];
                threeStarGlaph.Color = Color.FromHex("#B1F80C");
                FourStarGlaph.Glyph = (string)Application.Current.Resources["Star"];
                FourStarGlaph.Color = Color.FromHex("#B1F80C");
                fiveStarGlaph.Glyph = (string)Application.Current.Resources["StarOutline"];
                fiveStarGlaph.Color = Color.FromHex("#6CFF5C");
                RateThis.IsEnabled = true;
                RateThisGlyph.Color = Color.FromHex("#B1F80C");
            }
            else if (Star == 5)
            {
                OneStarGlaph.Glyph = (string)Application.Current.Resources["Star"];
                OneStarGlaph.Color = Color.FromHex("#6CFF5C");
                TowStarGlaph.Glyph = (string)Application.Current.Resources["Star"];
                TowStarGlaph.Color = Color.FromHex("#6CFF5C");
                threeStarGlaph.Glyph = (string)Application.Current.Resources["Star"];
                threeStarGlaph.Color = Color.FromHex("#6CFF5C");
                FourStarGlaph.Glyph = (string)Application.Current.Resources["Star"];
                FourStarGlaph.Color = Color.FromHex("#6CFF5C");
                fiveStarGlaph.Glyph = (string)Application.Current.Resources["Star"];
                fiveStarGlaph.Color = Color.FromHex("#6CFF5C");
                RateThis.IsEnabled = true;
                // Same green as the filled stars, written with an explicit fully opaque alpha
                // byte.
                RateThisGlyph.Color = Color.FromHex("#FF6CFF5C");
            }
        }

        /// <summary>
        /// Setting Star to 0 before RateStars clears the picker and disables the button again, so
        /// one submit needs one fresh star choice; this handler does not store or send the chosen
        /// count.
        /// </summary>
        private void RateThis_Clicked(object sender, EventArgs e)
        {
            // set up animation
            Star = 0;
            // Made visible before playing; animationView_OnFinish hides it again when the segment
            // ends.
            animationView.IsVisible = true;
            // Plays frames 0 to 30 of the star file chosen last, while the coin animation runs
            // frames 0 to 90.
            animationView.PlayFrameSegment(0, 30);
            animationcoins.PlayFrameSegment(0, 90);

            RateStars();
        }

        private void Male_Clicked(object sender, EventArgs e)
        {
            // Male gets the green highlight and female turns gray; female_Clicked does the
            // reverse.
            female.Color = Color.LightGray;
            Male.Color = Color.FromHex("#6CFF5C");
          
        }

        private void female_Clicked(object sender, EventArgs e)
        {
            female.Color = Color.FromHex("#6CFF5C");
            Male.Color = Color.LightGray;
        }

        private void AnimationView_OnClick(object sender, EventArgs e)
        {
            // Plays a different view, animation, not animationView, over frames 0 to 90.
            animation.PlayFrameSegment(0, 90);
        }

        private void animationView_OnPlay(object sender, EventArgs e)
        {
            // Shows the view whenever playback starts, covering starts that do not come from
            // RateThis_Clicked.
            animationView.IsVisible = true;
        }

        private void animationView_OnFinish(object sender, EventArgs e)
        {
            // Hiding on finish means animationView is seen only while a segment is playing.
            animationView.IsVisible = false;
        }

        private void Addd_Focused(object sender, FocusEventArgs e)
        {

        }

        private void AdddSta_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Removing and then re-adding the same child moves Addd to the end of AdddSta's
            // children each time any property of AdddSta changes.
            var veiw = Addd;
            AdddSta.Children.Remove(veiw);
            // Add it back
            AdddSta.Children.Add(veiw);
        }

        private void RateApp_OnClick_1(object sender, EventArgs e)
        {
            // Needs a platform project to register an IAppRating implementation with
            // DependencyService; the string passed is the app's package id, which identifies which
            // store listing to open.
            DependencyService.Get<IAppRating>().OpenStoreReviewPage("com.ratemypicture.android");

        }
    }
}
