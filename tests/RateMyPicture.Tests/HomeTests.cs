using System.Linq;
using System.Threading.Tasks;
using Backend;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using RateMyPicture.ViewModels;
using RateMyPicture.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace RateMyPicture.Tests
{
    public class HomeTests : Phone
    {
        AddPhoto page;
        ProfileViewModle model;

        /// <summary>A registered user with an older rated picture and a newer unrated one opens the Home tab.</summary>
        async Task Home()
        {
            var shell = await Register(male: false);
            var me = Services.Settings.UserId;
            // Picture 1 has 2 one-star and 3 five-star ratings: 5 raters and an average of (2·1 +
            // 3·5) / 5 = 17 / 5 = 3.40, as asserted when it is tapped.
            Server.Pictures.Add(new Picture { Id = 1, UserId = me, MyPicture = "http://pictures/old.jpg", Female = true, IsActive = true, OneStar = 2, FiveStar = 3 });
            Server.Pictures.Add(new Picture { Id = 2, UserId = me, MyPicture = "http://pictures/new.jpg", Female = true, IsActive = true });
            // Picture 2 has a Rateers row but all star counts at zero, and the test expects 0.00
            // and 0 raters for it, so the figures come from the star counts.
            Server.Rateers.Add(new Rateers { Id = 1, PictureId = 2, UserId = "someone", RateNum = 1 });
            // Someone else's picture must not appear on her Home tab: the wait expects only two.
            Server.Pictures.Add(new Picture { Id = 3, UserId = "someone", MyPicture = "http://pictures/other.jpg", Male = true, IsActive = true });
            page = Tab<AddPhoto>(shell, "Home");
            model = (ProfileViewModle)page.BindingContext;
            shell.CurrentItem.CurrentItem = shell.FindByName<Tab>("Home");
            // 20 is the coin balance a new user is given at registration.
            await Until(() => model.MyPicturehom.Count == 2 && model.MyCoins == "20", "my pictures and coins");
        }

        /// <summary>
        /// Finds the first button anywhere under the page whose font glyph equals the application
        /// resource of that key; First throws if there is none.
        /// </summary>
        Button ButtonWith(string glyph) =>
            Descendants(page).OfType<Button>().First(b => ((FontImageSource)b.ImageSource).Glyph == (string)Application.Current.Resources[glyph]);

        void TapThumbnail(int id)
        {
            // Builds one thumbnail from the AllPicturess template and fires its only tap
            // recognizer, as a user tapping that picture would; Single throws if the model does
            // not list the id.
            var thumbnail = (View)page.FindByName<CollectionView>("AllPicturess").ItemTemplate.CreateContent();
            thumbnail.BindingContext = model.MyPicturehom.Single(p => p.Id == id);
            ((TapGestureRecognizer)thumbnail.GestureRecognizers.Single()).SendTapped(thumbnail);
        }

        [Fact]
        public async Task MyPicturesShowNewestFirstAndATappedPicturesAverage()
        {
            await Home();
            // Newest first: picture 2 was added after picture 1.
            Assert.Equal(new[] { 2, 1 }, model.MyPicturehom.Select(p => p.Id));
            Assert.Equal("20", page.FindByName<Label>("Coinsss").Text);
            // Before any tap the figures are those of picture 2, first in the list.
            Assert.Equal(("0.00", "0", Color.FromHex("#999999")), (model.Avarage, model.RatersCount, model.color));

            TapThumbnail(1);
            Assert.Equal(("3.40", "5", Color.FromHex("#DADA00")), (model.Avarage, model.RatersCount, model.color));
        }

        [Fact]
        public async Task AverageColourBandsEndAtTheirUpperBound()
        {
            await Home();
            var picture = model.MyPicturehom[0];
            // Each row sets the five star counts and the colour expected. The averages are 1.0,
            // 2.3, 3.3, 3.9, 4.3 and 5.0; for the second, (1 + 6·2 + 2·3 + 1·4) / 10 = 23 / 10 =
            // 2.3. Together with 3.4 from the other test, #FE1500 covers up to 2.3, #FF9D5C 3.3,
            // #DADA00 3.4 to 3.9, #B1F80C 4.3 and #6CFF5C 5.
            foreach (var (stars, colour) in new[]
            {
                (new[] { 1, 0, 0, 0, 0 }, "#FE1500"), (new[] { 1, 6, 2, 1, 0 }, "#FE1500"), (new[] { 0, 0, 7, 3, 0 }, "#FF9D5C"),
                (new[] { 0, 0, 1, 9, 0 }, "#DADA00"), (new[] { 0, 0, 0, 7, 3 }, "#B1F80C"), (new[] { 0, 0, 0, 0, 1 }, "#6CFF5C"),
            })
            {
                (picture.OneStar, picture.TowStar, picture.ThreeStar, picture.FourStar, picture.FiveStar) = (stars[0], stars[1], stars[2], stars[3], stars[4]);
                // The counts are changed on the model's own Picture object, so a tap recomputes
                // from them without any reload.
                TapThumbnail(picture.Id);
                Assert.Equal(Color.FromHex(colour), model.color);
            }
        }

        [Fact]
        public async Task DisableAndEnableRatingOfAPicture()
        {
            await Home();
            // The active toggle acts on the picture shown first, picture 2.
            var active = ButtonWith("ActivInactive");
            Click(active);
            await Until(() => !Server.Pictures.Single(p => p.Id == 2).IsActive, "rating disabled on the server");
            // After disabling, the server flag and the button's colour must both change; the alert
            // text is checked once both waits pass.
            await Until(() => page.FindByName<FontImageSource>("AciveinButt").Color == Color.LightGray, "the button is grey");
            Assert.Contains("Alert: Disable: Disable Rating on this Picture", Shown);

            Click(active);
            await Until(() => Server.Pictures.Single(p => p.Id == 2).IsActive, "rating enabled again");
            await Until(() => page.FindByName<FontImageSource>("AciveinButt").Color == Color.FromHex("#6CFF5C"), "the button is green");
        }

        [Fact]
        public async Task DeleteRemovesThePictureAndItsRatingsOnlyWhenConfirmed()
        {
            await Home();
            // With the alert answered no, the server must still hold all three pictures after the
            // pause.
            Forms.AlertAnswer = false;
            Click(ButtonWith("Delete"));
            await Task.Delay(300);
            Assert.Equal(3, Server.Pictures.Count);

            Forms.AlertAnswer = true;
            Click(ButtonWith("Delete"));
            // After the delete the list holds only picture 1, and it becomes the chosen picture.
            await Until(() => model.MyPicturehom.Count == 1 && model.MYPictureChosed?.Id == 1, "the list reloads without it");
            Assert.DoesNotContain(Server.Pictures, p => p.Id == 2);
            // The one Rateers row was for picture 2, so it goes with the picture.
            Assert.Empty(Server.Rateers);
        }

        [Fact]
        public async Task AddingAPhotoUploadsItUnlessItIsAdult()
        {
            await Home();
            // Without a gallery photo the pick would give null; this photo stays in place for all
            // three tries below.
            GalleryPhoto();
            var add = ButtonWith("AddImage");
            Click(add);
            await Until(() => PopupNavigation.Instance.PopupStack.Count == 1, "the popup is shown");
            var popup = (AddNewPhotoPOPUP)PopupNavigation.Instance.PopupStack[0];
            Click(popup.FindByName<Button>("Canclee"));
            // Cancel closes the popup at once, without waiting.
            Assert.Empty(PopupNavigation.Instance.PopupStack);

            Server.Adult = true;
            Click(add);
            await Until(() => PopupNavigation.Instance.PopupStack.Count == 1, "the popup is shown again");
            popup = (AddNewPhotoPOPUP)PopupNavigation.Instance.PopupStack[0];
            Click(popup.FindByName<Button>("AddPhotoButo"));
            await Until(() => popup.FindByName<StackLayout>("NotAlowedLabel").IsVisible, "the not-allowed label");
            // An adult photo shows the not-allowed panel and adds no picture; the popup stays open
            // until Cancel.
            Assert.Equal(3, Server.Pictures.Count);
            Click(popup.FindByName<Button>("Canclee"));

            Server.Adult = false;
            Click(add);
            await Until(() => PopupNavigation.Instance.PopupStack.Count == 1, "the popup is shown a third time");
            Click(((AddNewPhotoPOPUP)PopupNavigation.Instance.PopupStack[0]).FindByName<Button>("AddPhotoButo"));
            // A clean photo closes the popup, and the reloaded list has three pictures with the
            // new one first.
            await Until(() => model.MyPicturehom.Count == 3 && PopupNavigation.Instance.PopupStack.Count == 0, "the list reloads with the new picture");
            var added = Server.Pictures.Last();
            Assert.Equal((Services.Settings.UserId, true), (added.UserId, added.IsActive));
            Assert.Equal(added.Id, model.MyPicturehom[0].Id);
            // Only the third try uploaded a file; the refused adult photo left no upload.
            Assert.Single(Server.Uploads);
            Assert.Contains("Toast: Done", Shown);
        }

        [Fact]
        public async Task ShareHandsTheSnapshotToTheShareSheet()
        {
            await Home();
            Click(ButtonWith("Share"));
            await Until(() => Shown.Contains("Shared: "), "the share sheet got an image");
            // The share sheet line reads "Shared: " followed by a path; Substring(8) cuts those
            // eight characters.
            var path = Shown.Split('\n').First(l => l.StartsWith("Shared: ")).Substring(8).Trim();
            // 0x89 is the first byte of the PNG signature, so the shared file is a PNG image.
            Assert.Equal(0x89, System.IO.File.ReadAllBytes(path)[0]);
            // After sharing, the test expects the logo label at scale 0 and the share and delete
            // panel at scale 1.
            Assert.Equal(0, page.FindByName<Label>("MyLogog").Scale);
            Assert.Equal(1, page.FindByName<StackLayout>("ShareDelete").Scale);
        }

        class PaidBilling : IInAppBilling
        {
            public Task<bool> ConnectAsync() => Task.FromResult(true);
            public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload) =>
                Task.FromResult(new InAppBillingPurchase { ProductId = productId });
            public Task DisconnectAsync() => Task.CompletedTask;
        }

        [Fact]
        public async Task BuyingCoinsAddsThePackOnlyWhenPaid()
        {
            await Home();
            Click(ButtonWith("StarCircle"));
            var coins = (CoinsPuy)((NavigationPage)Application.Current.MainPage.Navigation.ModalStack.Single()).CurrentPage;
            var packs = coins.FindByName<ListView>("BuyCoinsCollectionView");
            // Six coin packs are listed, and the page shows the same 20 coins as Home.
            Assert.Equal(6, packs.ItemsSource.Cast<object>().Count());
            Assert.Equal("20", coins.FindByName<Label>("Coinss").Text);

            packs.NotifyRowTapped(1, null);
            // With the default billing, the tap on row 1, the coins250 pack, is reported unpaid
            // and the balance stays 20.
            await Until(() => Shown.Contains("Billing: coins250 not paid"), "billing answered unpaid");
            Assert.Equal(20, Server.Users.Single(u => u.Id == Services.Settings.UserId).Coins);

            var unpaid = CrossInAppBilling.Current;
            // CrossInAppBilling.Current is static and shared with later tests, so the finally
            // block puts the unpaid billing back even if the wait fails.
            CrossInAppBilling.Current = new PaidBilling();
            try
            {
                packs.NotifyRowTapped(1, null);
                // 20 + 250 = 270, and the Home tab's label must show the new total as well.
                await Until(() => page.FindByName<Label>("Coinsss").Text == "270", "the Home tab shows the new total");
            }
            finally
            {
                CrossInAppBilling.Current = unpaid;
            }
            Assert.Equal(270, Server.Users.Single(u => u.Id == Services.Settings.UserId).Coins);
            Assert.Equal("270", coins.FindByName<Label>("Coinss").Text);
        }
    }
}
