// Device stand-ins for the platform side that a phone's project would hold: the push token,
// the store's review page, the share sheet, and the renderer of MyStackLayout. Nothing is drawn
// here, so a snapshot is a blank PNG.
using System;
using System.IO;
using RateMyPicture.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(RateMyPicture.Host.FirebaseTokin))]
[assembly: Dependency(typeof(RateMyPicture.Host.AppRating))]
[assembly: Dependency(typeof(RateMyPicture.Host.Share))]
[assembly: ExportRenderer(typeof(MyStackLayout), typeof(RateMyPicture.Host.MyStackLayoutRenderer))]

namespace RateMyPicture.Host
{
    public class FirebaseTokin : Ifirebasetokin
    {
        public void GetToken()
        {
            // Only a null or empty token is replaced, so repeated calls keep the first one. The
            // new value is "device-" plus a GUID's 32 hex digits from the "N" format.
            if (string.IsNullOrEmpty(Settings.NotificationTokin))
                Settings.NotificationTokin = "device-" + Guid.NewGuid().ToString("N");
        }
    }

    public class AppRating : IAppRating
    {
        public void OpenStoreListing(string appId) => Console.WriteLine("Store listing: market://details?id=" + appId);

        public void OpenStoreReviewPage(string appId) => Console.WriteLine("Store review page: market://details?id=" + appId);

        public void RequestReview() => Console.WriteLine("Review requested");
    }

    public class Share : IShare
    {
        void IShare.Share(ImageSource image)
        {
            // Only stream-based image sources can be written out; null or any other ImageSource is
            // reported and nothing is saved.
            if (!(image is IStreamImageSource source))
            {
                Console.WriteLine("Share: no image");
                return;
            }
            // A new GUID per call gives each shared image its own temp file, so earlier shares are
            // not overwritten.
            var path = Path.Combine(Path.GetTempPath(), "RateMyPicture-share-" + Guid.NewGuid().ToString("N") + ".png");
            // Blocking on GetStreamAsync with Result makes Share return only after the whole image
            // has been copied to the file.
            using (var stream = source.GetStreamAsync().Result)
            using (var file = File.Create(path))
                stream.CopyTo(file);
            Console.WriteLine("Shared: " + path);
        }
    }

    public class MyStackLayoutRenderer : IElementRenderer
    {
        public static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        /// <summary>
        /// Each MyStackLayout handed over gets a drawing hook that calls back with the same
        /// BlankPng bytes. The element must be a MyStackLayout, as the ExportRenderer registration
        /// arranges, or the cast throws.
        /// </summary>
        public void SetElement(VisualElement element) =>
            ((MyStackLayout)element).OnDrawing = action => action(BlankPng);
    }
}
