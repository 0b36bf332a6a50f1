/*
 * Contract for handing an image source to a share action.
 */
using Xamarin.Forms;

namespace RateMyPicture.Services
{
    public interface IShare
    {
        void Share(ImageSource image);
    }
}
