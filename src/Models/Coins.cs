/*
 * Describes a buyable coin pack: its coin count, price and CoinsBuyId.
 */
namespace RateMyPicture.Models
{
    public class Coins
    {
        // primary key
        public int Id { get; set; }
        public int CoinsNumber { get; set; }
        public double Price { get; set; }

        public string CoinsBuyId { get; set; }
    }
}
