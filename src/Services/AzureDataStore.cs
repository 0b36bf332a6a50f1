/*
 * Maps each data call of the app to one route of the backend at App.AzureBackendUrl, for pictures,
 * CostumPictures lists, ratings, users, push notifications and uploads. Reads go through GetAsync,
 * which turns the JSON body into the asked type. Writes and existence checks go through SendAsync,
 * which reports only whether the status code was a success. One HttpClient, made when the store is
 * created, serves every call, so App.AzureBackendUrl must be set before the store is constructed.
 */
using Newtonsoft.Json;
using RateMyPicture.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using static RateMyPicture.Views.RegesterFirst;

namespace RateMyPicture.Services
{
    /// <summary>
    /// The app's data over the backend's REST routes at App.AzureBackendUrl. A read that fails
    /// gives null and a write that fails gives false.
    /// </summary>
    public class AzureDataStore : IDataStore
    {
        /// <summary>
        /// Relative routes such as "api/Pictures" are resolved against this base address. A base
        /// with a path keeps that path only when it ends in '/'. Program.Start passes the URL given
        /// on the command line.
        /// </summary>
        readonly HttpClient client = new HttpClient { BaseAddress = new Uri(App.AzureBackendUrl) };

        /// <summary>
        /// A non-success status or an HttpRequestException gives null, but a body that is not valid
        /// JSON for T still throws from JsonConvert.
        /// </summary>
        async Task<T> GetAsync<T>(string route) where T : class
        {
            try
            {
                var response = await client.GetAsync(route);
                if (!response.IsSuccessStatusCode)
                    return null;
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
            }
            catch (HttpRequestException)
            {
                return null;
            }
        }

        async Task<bool> SendAsync(HttpMethod method, string route, object item = null, HttpContent content = null)
        {
            try
            {
                // Explicit content wins. Otherwise item is sent as UTF-8 JSON, and with neither
                // (delete, get) the request has no body.
                var request = new HttpRequestMessage(method, route)
                {
                    Content = content ?? (item == null ? null : new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json"))
                };
                return (await client.SendAsync(request)).IsSuccessStatusCode;
            }
            catch (HttpRequestException)
            {
                return false;
            }
        }

        public Task<bool> AddItemAsync(Picture item) => SendAsync(HttpMethod.Post, "api/Pictures", item);

        public Task<bool> UpdateItemAsync(Picture item) => SendAsync(HttpMethod.Put, $"api/Pictures/{item.Id}", item);

        public Task<bool> DeleteItemAsync(int id) => SendAsync(HttpMethod.Delete, $"api/Pictures/{id}");

        public Task<Picture> GetItemAsync(int id) => GetAsync<Picture>($"api/Pictures/{id}");

        public async Task<IEnumerable<Picture>> GetItemsAsync(bool forceRefresh = false) => await GetAsync<List<Picture>>("api/Pictures");

        public async Task<IEnumerable<Picture>> GetItemsMaleAsync() => await GetAsync<List<Picture>>("api/Pictures/Male");

        public async Task<IEnumerable<Picture>> GetItemsFemaleAsync() => await GetAsync<List<Picture>>("api/Pictures/Female");

        public async Task<IEnumerable<Picture>> GetMyPicturesAsync() => await GetAsync<List<Picture>>($"api/Pictures/User/{Settings.UserId}");

        public async Task<IEnumerable<CostumPictures>> GetPictuersFemleAsync() => await GetAsync<List<CostumPictures>>("api/CostumPictures/Female");

        public async Task<IEnumerable<CostumPictures>> GetPictuersMaleAsync() => await GetAsync<List<CostumPictures>>("api/CostumPictures/Male");

        public async Task<IEnumerable<Picture>> GetItemsAdminAsync(bool forceRefresh = false) => await GetAsync<List<Picture>>("api/Pictures");

        public Task<bool> AddNewRateAsync(Rateers item) => SendAsync(HttpMethod.Post, "api/Rateers", item);

        public Task<bool> AddNewUserAsync(User item) => SendAsync(HttpMethod.Post, "api/Users", item);

        public Task<User> GetUserAsync(string id) => GetAsync<User>($"api/Users/{id}");

        public Task<bool> UpdateUserCoinsAsync(User item) => SendAsync(HttpMethod.Put, $"api/Users/{item.Id}", item);

        /// <summary>
        /// This is true only when the GET answers with a success status; the user's body is never
        /// read.
        /// </summary>
        public Task<bool> CheckNewUserAsync(string userid) => SendAsync(HttpMethod.Get, $"api/Users/{userid}");

        public async Task<IEnumerable<User>> GetaLLuSEAsync(bool forceRefresh = false) => await GetAsync<List<User>>("api/Users");

        /// <summary>
        /// The anonymous object is sent as JSON with the properties Token and Message.
        /// </summary>
        public Task<bool> SendPushNotificationToSpacificUser(string deviceTokens, string Massage) =>
            SendAsync(HttpMethod.Post, "api/Notifications", new { Token = deviceTokens, Message = Massage });

        public async Task<bool> UploadMultiImage(PhotoUp photos)
        {
            // Disposing the multipart content after the awaited send also disposes the
            // StreamContent inside it, and with it the stream from MediaFile.GetStream(). The part
            // is named "file" and carries photos.FileName.
            using (var content = new MultipartFormDataContent())
            {
                content.Add(new StreamContent(photos.MediaFile.GetStream()), "file", photos.FileName);
                return await SendAsync(HttpMethod.Post, "api/Upload", content: content);
            }
        }
    }
}
