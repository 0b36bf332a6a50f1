/*
 * Builds each gallery entry's view in code: a cached 70x70 image of the entry's MyPicture, clipped
 * round, whose tap passes the entry to the gallery-level SelectedImage command.
 */
using System.Runtime.CompilerServices;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RateMyPicture.Views {
    public partial class AddPhoto : ContentPage {
        // Item template of the AllPicturess gallery: a round thumbnail that selects its picture when tapped.
        private object LoadPictureTemplate() {
            var item = new CachedImage {
                StyleId = "Item",
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.White,
                DownsampleToViewSize = true,
                HeightRequest = 70,
                LoadingPlaceholder = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("loading"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 70
            };
            // The path resolves against the item's BindingContext, which is the gallery entry.
            item.SetBinding(CachedImage.SourceProperty, "MyPicture");
            item.Transformations.Add(new RoundedTransformation { Radius = 240 });

            var tap = new TapGestureRecognizer();
            // Rebinding the tap's context to the gallery's BindingContext makes SelectedImage
            // resolve there instead of on the entry.
            tap.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: AllPicturess));
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectedImage");
            // The parameter stays the item's own context, so the command receives the tapped
            // entry.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("BindingContext", source: item));
            item.GestureRecognizers.Add(tap);

            return item;
        }
    }
}
