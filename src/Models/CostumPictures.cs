/*
 * Plain record pairing a user id and UserNotification text with a Picture string.
 */
namespace RateMyPicture.Models
{
    public class CostumPictures
    {
        public int Id { get; set; }
        public string UserId { get; set; }
        public string UserNotification { get; set; }
        public string Picture { get; set; }
    }
}
