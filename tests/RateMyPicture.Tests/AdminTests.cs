/*
 * Drives the admin build of the app against the in-process Server. OpenSecondPicture seeds two
 * users with one picture each plus one earlier rating, starts with admin set and waits for the
 * list page to show both pictures. It then opens picture 2 as a modal by building a list row by
 * hand and clicking its button. The two tests work on that modal page: one rates the picture and
 * checks the star count, the new rating row and the push to the owner's token; the other checks
 * the adult verdict, a declined and a confirmed delete, closing the modal and a pull-to-refresh of
 * the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Backend;
using RateMyPicture.Views;
using Xamarin.Forms;
using Xunit;

namespace RateMyPicture.Tests
{
    public class AdminTests : Phone
    {
        /// <summary>Starts the admin list over two users' pictures and opens the second picture.</summary>
        async Task<(Test list, AdminShowRate shown)> OpenSecondPicture()
        {
            Server.Users.Add(new User { Id = "anna", Coins = 20, FireTokin = "anna-token" });
            Server.Users.Add(new User { Id = "ben", Coins = 20, FireTokin = "ben-token" });
            Server.Pictures.Add(new Picture { Id = 1, UserId = "anna", MyPicture = "http://pictures/anna.jpg", Female = true, IsActive = true });
            // Ben's picture is inactive and already has one one-star rating from Anna. The admin
            // list must therefore show inactive pictures too (the wait below counts 2), and a
            // delete must also remove that rating row.
            Server.Pictures.Add(new Picture { Id = 2, UserId = "ben", MyPicture = "http://pictures/ben.jpg", Male = true, IsActive = false, OneStar = 1 });
            Server.Rateers.Add(new Rateers { Id = 1, PictureId = 2, UserId = "anna", RateNum = 1 });

            // In the admin build the main page is a NavigationPage whose current page is the Test
            // list.
            var list = (Test)((NavigationPage)Start(admin: true).MainPage).CurrentPage;
            Assert.Contains("Page shown: NavigationPage(Test)", Shown);
            var view = list.FindByName<CollectionView>("ItemsCollectionView");
            // ItemsSource is filled asynchronously; the as-cast and ?. make the condition false,
            // rather than throwing, while it is still unset.
            await Until(() => (view.ItemsSource as IEnumerable<Models.Picture>)?.Count() == 2, "every picture is listed");

            var picture = ((IEnumerable<Models.Picture>)view.ItemsSource).Single(p => p.Id == 2);
            // No row is ever rendered here, so one is made from the item template, parented to the
            // view and bound to picture 2 as a shown row would be; its only Button opens the
            // picture.
            var item = (Grid)view.ItemTemplate.CreateContent();
            item.Parent = view;
            item.BindingContext = picture;
            Click(item.Children.OfType<Button>().Single());
            // Single also proves that opening the picture pushed exactly one modal.
            var modal = (NavigationPage)Application.Current.MainPage.Navigation.ModalStack.Single();
            Assert.Contains("Modal page shown: NavigationPage(AdminShowRate)", Shown);
            return (list, (AdminShowRate)modal.CurrentPage);
        }

        [Fact]
        public async Task AdminRatesAPictureAndPushesToItsOwner()
        {
            var (_, shown) = await OpenSecondPicture();
            // The three-star button rates picture 2 at 3; the new rating is appended after Anna's
            // existing one, hence Last below.
            Click(shown.FindByName<Button>("three"));
            await Until(() => Shown.Contains("Toast:  RateNum = 3"), "the rating toast");
            Assert.Equal(1, Server.Pictures.Single(p => p.Id == 2).ThreeStar);
            Assert.Equal(3, Server.Rateers.Last().RateNum);
            var push = Assert.Single(Server.Notifications);
            // The push goes to the token of the picture's owner, ben, not to the admin.
            Assert.Equal(("ben-token", "Someone Rated Your Picture"), (push.Token, push.Message));
        }

        [Fact]
        public async Task AdultCheckAndConfirmedDelete()
        {
            var (list, shown) = await OpenSecondPicture();
            var verdict = shown.FindByName<Label>("IsAdultLable");
            Click(shown.FindByName<Button>("isAdult"));
            // With Server.Adult still false the label reads False; after setting it the same
            // button must give True, so the verdict is asked for again on each click.
            await Until(() => verdict.Text == "False", "the vision verdict");
            Server.Adult = true;
            Click(shown.FindByName<Button>("isAdult"));
            await Until(() => verdict.Text == "True", "the adult verdict");

            Forms.AlertAnswer = false;
            Click(shown.FindByName<Button>("Delete"));
            // A declined alert changes nothing, so there is nothing to poll for; the fixed pause
            // gives a delete time to happen before the count is checked.
            await Task.Delay(300);
            Assert.Equal(2, Server.Pictures.Count);

            Forms.AlertAnswer = true;
            Click(shown.FindByName<Button>("Delete"));
            // Removing picture 2 also removes the one Rateers row, which belonged to it.
            await Until(() => Server.Pictures.Count == 1 && Server.Rateers.Count == 0, "the picture and its ratings are deleted");

            Click(shown.FindByName<Button>("Back"));
            // Back closes the modal at once: the stack is checked without waiting.
            Assert.Empty(Application.Current.MainPage.Navigation.ModalStack);
            var view = list.FindByName<CollectionView>("ItemsCollectionView");
            await Until(() => ((IEnumerable<Models.Picture>)view.ItemsSource).Count() == 1, "the list reloads without it");

            Server.Pictures.Add(new Picture { Id = 3, UserId = "anna", MyPicture = "http://pictures/anna2.jpg", Female = true, IsActive = true });
            var refresh = (RefreshView)list.Content;
            // Setting IsRefreshing stands in for a pull; the wait needs both the new picture 3
            // listed and the spinner turned off again.
            refresh.IsRefreshing = true;
            await Until(() => !refresh.IsRefreshing && ((IEnumerable<Models.Picture>)view.ItemsSource).Count() == 2, "a pull reloads the list and the spinner stops");
        }
    }
}
