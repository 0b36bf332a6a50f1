using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using FFImageLoading;
using RateMyPicture.Classes;
using Rg.Plugins.Popup.Services;
using FFImageLoading.Transformations;

namespace RateMyPicture.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RateUsers : ContentPage
    {
        public RateUsers()
        {
            // Must run first, because the compiled XAML only assigns x:Name fields like RateThis
            // and animation here.
            InitializeComponent();
        }
    }
}
