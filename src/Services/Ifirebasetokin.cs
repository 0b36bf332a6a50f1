/*
 * Contract with a single GetToken method that takes and returns nothing.
 */
namespace RateMyPicture.Services
{
    public interface Ifirebasetokin
    {
        void GetToken();
    }
}
