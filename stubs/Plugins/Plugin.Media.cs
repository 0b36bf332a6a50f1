// Stand-in for the Xam.Plugin.Media package, which is not served here. The device's gallery holds
// the one photo file that RATEMYPICTURE_GALLERY_PHOTO names; without it a pick is cancelled (null).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Large
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);
    }
}

namespace Plugin.Media
{
    using Plugin.Media.Abstractions;

    public static class CrossMedia
    {
        public static Media Current { get; } = new Media();
    }

    public class Media
    {
        public bool IsPickPhotoSupported { get; private set; }

        public Task<bool> Initialize()
        {
            IsPickPhotoSupported = true;
            return Task.FromResult(true);
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options)
        {
            var path = Environment.GetEnvironmentVariable("RATEMYPICTURE_GALLERY_PHOTO");
            return Task.FromResult(string.IsNullOrEmpty(path) ? null : new MediaFile(path));
        }
    }
}
