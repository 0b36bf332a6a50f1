/*
 * Shows a fixed-height placeholder where an advert goes: a grid holding one faint, bold white "AD"
 * label centred in it.
 */
using Xamarin.Forms;

namespace RateMyPicture.Controls
{
    public class AdControlView : ContentView
    {
        public AdControlView()
        {
            HeightRequest = 360;
            Margin = new Thickness(0);
            
            // Built once in the constructor, after the height of 360 and zero margin are set.
            SetPlaceholderContent();
        }

        void SetPlaceholderContent()
        {
            var grid = new Grid();

            var innerText = new Label
            {
                Text = "AD",
                FontSize = 48,
                FontAttributes = FontAttributes.Bold,
                Opacity = 0.3,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            grid.Children.Add(innerText);

            Content = grid;
        }
    }
}
