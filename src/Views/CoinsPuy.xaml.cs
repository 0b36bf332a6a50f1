/*
 * A modal page that lists six fixed coin packs and buys the tapped one through the in-app payment
 * service. The balance label starts from the constructor argument. Whenever the service sends an
 * "AddCoins" message, the label is replaced with the integer total it carries. After a successful
 * purchase, the page broadcasts the label text as "AddCoinsUpdate".
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RateMyPicture.Views {
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CoinsPuy : ContentPage {

        private readonly global::RateMyPicture.Services.InAppPay _InAppPay = new Services.InAppPay();
        
        public CoinsPuy(string Coins) {
            
            // Must run before Coinss is touched, because the XAML load creates that named label.
            this.InitializeComponent();
            Coinss.Text = Coins;
            this.items = new List<Models.Coins>()
            {
                new Models.Coins() {Id = 0, CoinsNumber = 120,Price = 1, CoinsBuyId = "coins120"},
                new Models.Coins() {Id = 0, CoinsNumber = 250,Price = 2, CoinsBuyId = "coins250"},
                new Models.Coins() {Id = 0, CoinsNumber = 550,Price = 4, CoinsBuyId = "coins550"},
                new Models.Coins() {Id = 0, CoinsNumber = 1200,Price = 7, CoinsBuyId = "coins1200"},
                new Models.Coins() {Id = 0, CoinsNumber = 3500,Price = 10, CoinsBuyId = "coins3500"},
                new Models.Coins() {Id = 0, CoinsNumber = 10000,Price = 20, CoinsBuyId = "coins10000"}

            };

            MessagingCenter.Subscribe<Services.InAppPay, int>(this, "AddCoins", (obj, item) =>
            {
                Coinss.Text = item.ToString();
            });


        }
        
        
        private readonly List<Models.Coins> items;

        protected override void OnAppearing()
        {
            // Items is filled in the constructor, so the same six packs are bound each time the
            // page appears.
            BuyCoinsCollectionView.ItemsSource = items;
        }

        private async void Cancel_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        private async void BuyCoinsCollectionView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            var item = e.Item as Models.Coins;
            var response = await _InAppPay.MakePurchase(item.CoinsBuyId, item.CoinsNumber);

            if (response)
            {
                // Listeners receive the label's current balance string, not the number of coins
                // just bought.
                MessagingCenter.Send(this, "AddCoinsUpdate", Coinss.Text);
            }
        }
    }
}
