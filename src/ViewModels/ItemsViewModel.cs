/*
 * Keeps a bindable list of Items for a "Browse" page. Items published under the "AddItem" message
 * from NewItemPage are appended to it.
 */
using RateMyPicture.Models;
using RateMyPicture.Views;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RateMyPicture.ViewModels
{
    public class ItemsViewModel : BaseViewModel
    {
        public ObservableCollection<Item> Items { get; set; }
        public Command LoadItemsCommand { get; set; }

        public ItemsViewModel()
        {
            Title = "Browse";
            Items = new ObservableCollection<Item>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());

            // Subscribes with this view model as the subscriber, so every instance appends each
            // published item to its own Items.
            MessagingCenter.Subscribe<NewItemPage, Item>(this, "AddItem", async (obj, item) =>
            {
                var _item = item as Item;
                Items.Add(_item);
            });
        }

        /// <summary>
        /// Reloading only empties Items. The finally block resets IsBusy even if Clear throws; the
        /// catch discards any exception.
        /// </summary>
        async Task ExecuteLoadItemsCommand()
        {
            IsBusy = true;

            try
            {
                Items.Clear();
            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
