/*
 * Code-behind for a Xamarin.Forms page whose constructor only loads its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RateMyPicture.Views.work
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Page1 : ContentPage
	{



        public Page1()
		{
			// Builds the XAML-declared controls, so named elements are usable only after this
			// call.
			InitializeComponent ();
        }

      

    }
}
