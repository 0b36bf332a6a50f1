/*
 * Stores a user's id, coin balance and FireTokin string.
 */
namespace RateMyPicture.Models
{
    public class User
    {
      public string  Id { get; set; }
        public int Coins { get; set; }
        public string FireTokin { get; set; }
    }
}
