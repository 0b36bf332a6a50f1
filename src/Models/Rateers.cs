/*
 * Records one user's rating number for a picture; PictureId may be null.
 */
namespace RateMyPicture.Models
{
    public class Rateers
    {
        public int Id { get; set; }

        public int? PictureId { get; set; }

        public string UserId { get; set; }

        public int RateNum { get; set; }
    }
}
