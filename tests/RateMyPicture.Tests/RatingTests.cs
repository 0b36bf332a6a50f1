/*
 * Tests the Ratings tab. Seed gives one owner active female and male pictures plus an inactive
 * one, Register signs in a user of the chosen sex, and Ratings waits for the RateUsers page's
 * MainViewModle to show a picture, 20 coins and the rate buttons. The tests check that rating
 * stores the star, adds a coin and pushes to the owner, and that Next brings an ad every so often.
 * They also check that each picture is rated once before the empty panel shows, that failed loads
 * and an empty refresh show that panel, that the sex filter holds across a refresh, and the store
 * link.
 */
using System.Linq;
using System.Threading.Tasks;
using Backend;
using Lottie.Forms;
using RateMyPicture.ViewModels;
using RateMyPicture.Views;
using Xamarin.Forms;
using Xunit;

namespace RateMyPicture.Tests
{
    public class RatingTests : Phone
    {
        /// <summary>
        /// Ids 1 to female are female pictures and the next male ids are male, all active; picture
        /// 99 is female but inactive. Seed(6, 1) gives female 1 to 6 and male 7.
        /// </summary>
        void Seed(int female, int male)
        {
            Server.Users.Add(new User { Id = "owner", Coins = 5, FireTokin = "owner-token" });
            for (var i = 1; i <= female + male; i++)
                Server.Pictures.Add(new Picture { Id = i, UserId = "owner", MyPicture = $"http://pictures/{i}.jpg", Female = i <= female, Male = i > female, IsActive = true });
            Server.Pictures.Add(new Picture { Id = 99, UserId = "owner", MyPicture = "http://pictures/hidden.jpg", Female = true, IsActive = false });
        }

        async Task<(RateUsers page, MainViewModle model)> Ratings()
        {
            var page = Tab<RateUsers>(await Register(male: true), "Ratings");
            var model = (MainViewModle)page.BindingContext;
            // AddRaters means the rate buttons are showing.
            await Until(() => model.MyCoins == "20" && model.ShowPicture != null && model.AddRaters, "a picture and the coins are shown");
            return (page, model);
        }

        Button StarButton(RateUsers page, string name) => page.FindByName<Button>(name);

        [Fact]
        public async Task RatingStoresTheStarsAddsACoinAndPushesToTheOwner()
        {
            Seed(female: 6, male: 1);
            var (page, model) = await Ratings();
            Assert.StartsWith("http://pictures/", model.ShowPicture);
            var rated = model.PictureChosed;
            Assert.True(rated.Id <= 6, "a male user sees female, active pictures");

            // The star is chosen first; RateThis then sends it.
            Click(page.FindByName<Button>("FourStar"));
            Click(page.FindByName<Button>("RateThis"));

            // Rating pays one coin, so 20 becomes 21, and the rate buttons return with the next
            // picture.
            await Until(() => model.MyCoins == "21" && model.AddRaters, "one coin more and the next picture");
            Assert.Equal(1, Server.Pictures.Single(p => p.Id == rated.Id).FourStar);
            var rate = Assert.Single(Server.Rateers);
            Assert.Equal(4, rate.RateNum);
            Assert.Equal(Services.Settings.UserId, rate.UserId);
            Assert.Equal(21, Server.Users.Single(u => u.Id == rate.UserId).Coins);
            var push = Assert.Single(Server.Notifications);
            Assert.Equal(("owner-token", "Someone Rated Your Picture"), (push.Token, push.Message));
            Assert.NotEqual(rated.Id, model.PictureChosed.Id);

            // Pictures shown so far: the first and the one after the rating; the fifth brings the ad.
            var next = model.Next;
            next.Execute(null);
            next.Execute(null);
            Assert.False(model.AddAds);
            next.Execute(null);
            Assert.True(model.AddAds);
            var underAd = model.PictureChosed;
            // Next while the ad is shown only closes it: the picture under the ad is kept.
            next.Execute(null);
            Assert.False(model.AddAds);
            Assert.Same(underAd, model.PictureChosed);
        }

        [Fact]
        public async Task EachPictureIsRatedOnceAndThenNoneAreLeft()
        {
            Seed(female: 2, male: 0);
            var (page, model) = await Ratings();
            // The two active female pictures each get one star. The wait inside the loop runs
            // before i changes, so i + 1 is the count for this round.
            for (var i = 0; i < 2; i++)
            {
                await Until(() => model.AddRaters, "the rate buttons are back");
                Click(page.FindByName<Button>("OneStar"));
                Click(page.FindByName<Button>("RateThis"));
                await Until(() => Server.Rateers.Count == i + 1, "the rating is stored");
            }
            await Until(() => model.NoMorePhotoToRate, "the no more photo panel");
            // Only active pictures are checked; picture 99 was never offered.
            Assert.All(Server.Pictures.Where(p => p.IsActive), p => Assert.Equal(1, p.OneStar));
        }

        [Fact]
        public async Task FailedLoadsShowTheEmptyPanelAndRefreshRecovers()
        {
            Seed(female: 1, male: 0);
            // Only the picture list fails here; the coins still load, and the failure shows as the
            // empty panel.
            Server.Fails = request => request.Path.StartsWithSegments("/api/CostumPictures");
            var model = (MainViewModle)Tab<RateUsers>(await Register(male: true), "Ratings").BindingContext;
            await Until(() => model.NoMorePhotoToRate && model.MyCoins == "20", "no picture list: the empty panel and the coins");

            Server.Fails = request => request.Method == "GET" && request.Path.Value.StartsWith("/api/Users/");
            // The settings file says the user is registered, so a second Start shows the shell
            // directly.
            var page = Tab<RateUsers>((AppShell)Start().MainPage, "Ratings");
            model = (MainViewModle)page.BindingContext;
            await Until(() => model.NoMorePhotoToRate, "no user: the empty panel");
            // With failures off, a click on the animation view named animation reloads, and
            // picture 1 is shown.
            Server.Fails = request => false;
            page.FindByName<AnimationView>("animation").Click();
            await Until(() => !model.NoMorePhotoToRate && model.PictureChosed?.Id == 1, "the picture after a refresh");
        }

        [Fact]
        public async Task NextAfterAnEmptyRefreshShowsTheEmptyPanel()
        {
            Seed(female: 2, male: 0);
            var (page, model) = await Ratings();
            // Next is called until the first listed picture is shown, so the rating below lands on
            // it.
            while (model.PictureChosed != model.Pictures[0])
                model.Next.Execute(null);
            Click(page.FindByName<Button>("OneStar"));
            Click(page.FindByName<Button>("RateThis"));
            await Until(() => Server.Rateers.Count == 1 && model.AddRaters, "the first picture is rated");

            // After every picture is made inactive, the refresh finds nothing.
            Server.Pictures.ForEach(p => p.IsActive = false);
            page.FindByName<AnimationView>("animation").Click();
            await Until(() => model.NoMorePhotoToRate, "nothing left after the refresh");
            // Two Next calls on an empty list run on a pool thread and must finish within five
            // seconds, leaving the empty panel in place.
            var next = Task.Run(() => { model.Next.Execute(null); model.Next.Execute(null); });
            Assert.Same(next, await Task.WhenAny(next, Task.Delay(5000)));
            Assert.True(model.NoMorePhotoToRate);
        }

        [Fact]
        public async Task MaleButtonAndRefreshReloadTheOtherSex()
        {
            Seed(female: 1, male: 0);
            var (page, model) = await Ratings();
            var male = page.FindByName<FontImageSource>("Male");
            // The Male button is the one whose image is the FontImageSource named Male; with only
            // a female picture seeded there is nothing to rate.
            Click(Descendants(page).OfType<Button>().Single(b => b.ImageSource == male));
            await Until(() => model.NoMorePhotoToRate, "no male picture to rate");

            Server.Pictures.Add(new Picture { Id = 7, UserId = "owner", MyPicture = "http://pictures/7.jpg", Male = true, IsActive = true });
            page.FindByName<AnimationView>("animation").Click();
            // The refresh keeps the male choice: the new male picture 7 is shown.
            await Until(() => !model.NoMorePhotoToRate && model.PictureChosed?.Id == 7, "the male picture after a refresh");
        }

        [Fact]
        public async Task RateOurAppOpensTheStoreReviewPage()
        {
            // No pictures are seeded; only the link is checked.
            Seed(female: 0, male: 0);
            var page = Tab<RateUsers>(await Register(male: false), "Ratings");
            Descendants(page).OfType<AnimationView>().Single(a => a.Animation == "RateaPP.json").Click();
            // Clicking the RateaPP.json animation prints the store review link asserted here.
            Assert.Contains("Store review page: market://details?id=com.ratemypicture.android", Shown);
        }
    }
}
