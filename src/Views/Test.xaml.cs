/*
 * Loads pictures from an AzureDataStore into ItemsCollectionView each time the page appears and
 * again whenever GetData runs, and opens an AdminShowRate modal for a chosen picture. The page is
 * its own binding context, so its commands can be reached from bindings.
 */
using RateMyPicture.Models;
using RateMyPicture.Services;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RateMyPicture.Views
{
#pragma warning disable XAA5001 // The DataType of a DataTemplate should be set for compiled bindings
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Test : ContentPage
	{
        public ObservableCollection<Picture> Pictures { get; set; }

        protected IDataStore ApiManager = new AzureDataStore();


		public Test ()
		{
			InitializeComponent ();
            Pictures = new ObservableCollection<Picture>();
            // With the page as binding context, bindings resolve against this class's RateIt,
            // EditPost and Pictures properties.
            this.BindingContext = this;
        }

        protected override async void OnAppearing()
        {
            ItemsCollectionView.ItemsSource = await ApiManager.GetItemsAsync(false);
        }


        /// <summary>
        /// Bound to the RefreshView's pull-down, so a pull reloads the list; GetData clears
        /// IsRefreshing once it is loaded.
        /// </summary>
        public ICommand RateIt => new Command((e) =>
        {
           GetData();

           
        });

        public ICommand EditPost => new Command(async (e) =>
        {
            // The as-cast yields null when the command parameter is not a Picture, and that null
            // is passed on to AdminShowRate.
            Picture Item = e as Picture;


            // Wrapping in a NavigationPage gives the modal page its own navigation stack and bar.
            await Navigation.PushModalAsync(new NavigationPage(new AdminShowRate(Item)), true);

        });



        
        /// <summary>
        /// Being async void, this cannot be awaited, so RateIt returns before the items arrive.
        /// </summary>
        async void GetData()
        {
            ItemsCollectionView.ItemsSource = await ApiManager.GetItemsAsync(false);
            // Runs only after the await completes, so the refresh indicator stays on until the new
            // items are set.
            ItemsRefreshView.IsRefreshing = false;
        }


    }
}
