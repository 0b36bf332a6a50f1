/*
 * Holds one uploaded picture with its owner, gender flags and active flag.
 */
using System.Collections.Generic;

namespace RateMyPicture.Models
{
   public class Picture
    {
        public int Id { get; set; }

        public  string UserId { get; set; }
        public User User { get; set; }
        public virtual List<Rateers> PictureRateers { get; set; }
        public string MyPicture { get; set; }
        public bool Male { get; set; }
        public bool Female { get; set; }
        /// <summary>
        /// Per-star tallies, one counter for each rating level from five down to one.
        /// </summary>
        public int FiveStar { get; set; }
        public int FourStar { get; set; }
        public int ThreeStar { get; set; }
        public int TowStar { get; set; }
        public int OneStar { get; set; }
        public bool IsActive { get; set; }


    }
}
