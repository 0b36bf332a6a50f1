/*
 * Tests the registration page shown on a first start. Choosing a sex enables Done; Done creates
 * the user, and a picture when one was picked, on the Server and saves the user in Settings. A
 * later Start in the same test goes straight to the shell because the settings file remembers the
 * registration. Adult photos, refused requests and a stopped server each leave the page usable,
 * with its controls back and Regesterd still false. The last two tests check AzureDataStore's
 * answers for unknown and known users, and the terms and privacy texts opened from the page's
 * links.
 */
using System.Linq;
using System.Threading.Tasks;
using RateMyPicture.Services;
using RateMyPicture.Views;
using Xamarin.Forms;
using Xunit;

namespace RateMyPicture.Tests
{
    public class RegistrationTests : Phone
    {
        [Fact]
        public async Task FirstStartRegistersAndNextStartShowsTheShell()
        {
            var page = Assert.IsType<RegesterFirst>(Start().MainPage);
            Assert.Contains("Page shown: RegesterFirst", Shown);
            var done = page.FindByName<Button>("DoneButton");
            // Done stays disabled until a sex is chosen.
            Assert.False(done.IsEnabled);

            Click(page.FindByName<Button>("maleButton"));
            Assert.True(done.IsEnabled);
            Click(done);

            await Until(() => Application.Current.MainPage is AppShell, "the shell is shown");
            var user = Assert.Single(Server.Users);
            // The new user gets a 20-character id, 20 coins and the notification token, and the
            // same id is saved in Settings.
            Assert.Equal(20, user.Id.Length);
            Assert.Equal(20, user.Coins);
            Assert.False(string.IsNullOrEmpty(user.FireTokin));
            Assert.Equal(Settings.NotificationTokin, user.FireTokin);
            Assert.Equal(user.Id, Settings.UserId);
            // Registering without a photo stores no picture.
            Assert.Empty(Server.Pictures);

            // A second Start in the same test reads the same settings file and shows the shell.
            Assert.IsType<AppShell>(Start().MainPage);
            Assert.Contains("Page shown: AppShell", Shown);
        }

        [Fact]
        public async Task RegistrationWithAPhotoStoresItsPictureAndAnAdultPhotoStoresNothing()
        {
            GalleryPhoto();
            var page = (RegesterFirst)Start().MainPage;
            Click(page.FindByName<Button>("AddPhotoButton"));
            // GalleryPhoto made the pick return a file, so the photo grid appears.
            await Until(() => page.FindByName<Grid>("Photo").IsVisible, "the photo is shown");
            Click(page.FindByName<Button>("maleButton"));

            Server.Adult = true;
            // An adult photo stops registration before anything is stored: a toast, the controls
            // back, no user and no upload.
            Click(page.FindByName<Button>("DoneButton"));
            await Until(() => Shown.Contains("Toast: We don't allow ADULT content"), "the adult toast");
            Assert.True(page.FindByName<Button>("DoneButton").IsVisible);
            Assert.True(page.FindByName<Button>("maleButton").IsEnabled);
            Assert.Empty(Server.Users);
            Assert.Empty(Server.Uploads);

            Server.Adult = false;
            // The same page, retried with the photo now judged clean, completes.
            Click(page.FindByName<Button>("DoneButton"));
            await Until(() => Application.Current.MainPage is AppShell, "the shell is shown");
            var user = Assert.Single(Server.Users);
            var picture = Assert.Single(Server.Pictures);
            Assert.Single(Server.Uploads);
            Assert.Equal(user.Id, picture.UserId);
            Assert.True(picture.Male);
            Assert.False(picture.Female);
            Assert.True(picture.IsActive);
            // The new picture carries the chosen sex, is active and has no ratings.
            Assert.Equal(0, picture.OneStar + picture.TowStar + picture.ThreeStar + picture.FourStar + picture.FiveStar);
            // The stored picture address ends with the key of the one upload.
            Assert.EndsWith(Server.Uploads.Keys.Single(), picture.MyPicture);
        }

        [Fact]
        public async Task WithoutTheServerRegistrationGivesTheControlsBack()
        {
            var page = (RegesterFirst)Start().MainPage;
            var done = page.FindByName<Button>("DoneButton");
            Click(page.FindByName<Button>("FemaleButton"));

            // The user POST is refused first: the controls return and no user exists.
            Server.Fails = request => request.Method == "POST" && request.Path == "/api/Users";
            Click(done);
            await Until(() => done.IsVisible && page.FindByName<Button>("maleButton").IsEnabled, "the controls are back when the user is refused");
            Assert.Empty(Server.Users);

            GalleryPhoto();
            Click(page.FindByName<Button>("AddPhotoButton"));
            await Until(() => page.FindByName<Grid>("Photo").IsVisible, "the photo is shown");
            // Then the picture POST is refused while the user POST succeeds: the user is kept but
            // no picture is, and Regesterd stays false.
            Server.Fails = request => request.Method == "POST" && request.Path == "/api/Pictures";
            Click(done);
            await Until(() => done.IsVisible && page.FindByName<Button>("maleButton").IsEnabled, "the controls are back when the picture is refused");
            Assert.Single(Server.Users);
            Assert.Empty(Server.Pictures);
            Assert.False(Settings.Regesterd);

            // With the server stopped, the page stays and its controls come back for another try.
            await Server.StopAsync();
            Click(done);
            await Until(() => done.IsVisible && page.FindByName<Button>("maleButton").IsEnabled, "the controls are back");
            Assert.IsType<RegesterFirst>(Application.Current.MainPage);
            Assert.False(Settings.Regesterd);
        }

        [Fact]
        public async Task DataStoreAnswersNullAndFalseForAnUnknownUser()
        {
            // Start comes first so the app, and the data store made below, point at this Server.
            Start();
            Server.Users.Add(new Backend.User { Id = "known", Coins = 3 });
            var store = new AzureDataStore();
            // An unknown id gives null from GetUserAsync and false from CheckNewUserAsync; a known
            // one gives true and its stored coins.
            Assert.Null(await store.GetUserAsync("unknown"));
            Assert.False(await store.CheckNewUserAsync("unknown"));
            Assert.True(await store.CheckNewUserAsync("known"));
            Assert.Equal(3, (await store.GetUserAsync("known")).Coins);
        }

        [Fact]
        public void TermsAndPrivacyShowTheEmbeddedTexts()
        {
            var app = Start();
            // The ScrollView with the legal text is found in the grid two levels above the Done
            // button; in its label, spans 1 and 3 are the two links.
            var scroll = ((Grid)((RegesterFirst)app.MainPage).FindByName<Button>("DoneButton").Parent.Parent).Children.OfType<ScrollView>().Single();
            var spans = ((Label)scroll.Content).FormattedText.Spans;

            foreach (var (span, title, text) in new[] { (spans[1], "Terms & Conditions", "agree"), (spans[3], "Privacy Policy", "device token") })
            {
                ((TapGestureRecognizer)span.GestureRecognizers[0]).SendTapped(null);
                // Last, because the first tap's modal is still on the stack when the second opens.
                var modal = (NavigationPage)app.MainPage.Navigation.ModalStack.Last();
                var shown = Assert.IsType<Privicyterm>(modal.CurrentPage);
                Assert.Equal(title, shown.Title);
                // The text is embedded HTML, and the test looks for a word it expects in each.
                Assert.Contains(text, ((HtmlWebViewSource)shown.FindByName<WebView>("webviewjava").Source).Html);
                Assert.Contains("Modal page shown: NavigationPage(Privicyterm)", Shown);
            }
        }
    }
}
