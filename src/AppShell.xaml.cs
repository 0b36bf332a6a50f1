/*
 * Xamarin.Forms Shell subclass whose constructor builds the layout declared in its paired XAML.
 */
using RateMyPicture.Views;
using Xamarin.Forms;

namespace RateMyPicture
{
    public partial class AppShell : Xamarin.Forms.Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
    }
}
