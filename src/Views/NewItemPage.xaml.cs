/*
 * Modal page for creating an item that starts with placeholder text. On save, it publishes the
 * item under the "AddItem" message and closes itself. Cancel only closes it.
 */
using RateMyPicture.Models;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace RateMyPicture.Views
{
    [DesignTimeVisible(false)]
    public partial class NewItemPage : ContentPage
    {
        public Item Item { get; set; }

        public NewItemPage()
        {
            InitializeComponent();

            Item = new Item
            {
                Text = "Item name",
                Description = "This is an item description."
            };

            // Bindings resolve against the page itself, so the Item property is their source.
            BindingContext = this;
        }

        async void Save_Clicked(object sender, EventArgs e)
        {
            // The message goes out before the modal is popped, with this page as the sender.
            MessagingCenter.Send(this, "AddItem", Item);
            await Navigation.PopModalAsync();
        }

        async void Cancel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
    }
}
