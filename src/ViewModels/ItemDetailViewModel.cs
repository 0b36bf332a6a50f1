/*
 * Holds one Item for a detail page and uses its Text as the page title, or a null title when no
 * item is given.
 */
using RateMyPicture.Models;

namespace RateMyPicture.ViewModels
{
    public class ItemDetailViewModel : BaseViewModel
    {
        public Item Item { get; set; }
        public ItemDetailViewModel(Item item = null)
        {
            Title = item?.Text;
            Item = item;
        }
    }
}
