/*
 * Contract for opening an app's store listing or review page, or requesting a review.
 */
namespace RateMyPicture.Services
{
    public interface IAppRating
    {
        void OpenStoreListing(string appId);

        void OpenStoreReviewPage(string appId);

        void RequestReview();
    }
}
