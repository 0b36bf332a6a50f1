/*
 * Contract for capturing the screen asynchronously and returning the image as bytes.
 */
using System.Threading.Tasks;

namespace RateMyPicture.Services
{
    public interface IScreen
    {
        Task<byte[]> CaptureScreenAsync();
    }
}
