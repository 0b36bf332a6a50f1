/*
 * Declares the async data operations on pictures, ratings and users: create, read, update and
 * delete of pictures, lists filtered by gender, owner or admin view, adding ratings and users,
 * changing coin balances, sending a push message to one device token, and uploading several
 * images. Most writes return a bool success flag.
 */
using RateMyPicture.Models;
using static RateMyPicture.Views.RegesterFirst;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RateMyPicture.Services
{
    public interface IDataStore
    {
        Task<bool> AddItemAsync(Picture item);
        Task<bool> UpdateItemAsync(Picture item);
        Task<bool> DeleteItemAsync(int id);
        Task<Picture> GetItemAsync(int id);
        Task<IEnumerable<Picture>> GetItemsAsync(bool forceRefresh = false);
        Task<IEnumerable<Picture>> GetItemsMaleAsync();
        Task<IEnumerable<Picture>> GetItemsFemaleAsync();

        Task<IEnumerable<Picture>> GetMyPicturesAsync();
        Task<IEnumerable<CostumPictures>> GetPictuersFemleAsync();
        Task<IEnumerable<CostumPictures>> GetPictuersMaleAsync();
        Task<IEnumerable<Picture>> GetItemsAdminAsync(bool forceRefresh = false);
        Task<bool> AddNewRateAsync(Rateers item);
        Task<bool> AddNewUserAsync(User item);
        Task<User> GetUserAsync(string id);
        Task<bool> UpdateUserCoinsAsync (User item);
        Task<bool> CheckNewUserAsync (string userid);

        
        Task<IEnumerable<User>> GetaLLuSEAsync(bool forceRefresh = false);

        Task<bool> SendPushNotificationToSpacificUser(string deviceTokens, string Massage);




        /// <summary>
        /// PhotoUp is in scope through the static import of RegesterFirst.
        /// </summary>
        Task<bool> UploadMultiImage(PhotoUp photos);

    }
}
