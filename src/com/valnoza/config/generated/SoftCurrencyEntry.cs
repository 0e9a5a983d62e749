/*
 * Holds one soft currency pack entry: an int Id, its GoldPrice, an Amount, an icon name, a text id
 * and a description, all set by the constructor in that order. SoftCurrencyManager.FindById finds
 * an entry by Id.
 */
namespace com.valnoza.config.generated
{
    public class SoftCurrencyEntry
    {
        public SoftCurrencyEntry(
            int id,
            int goldPrice,
            int amount,
            string currencyIcon,
            string tid,
            string description)
        {
            this.Id = id;
            this.GoldPrice = goldPrice;
            this.Amount = amount;
            this.CurrencyIcon = currencyIcon;
            this.Tid = tid;
            this.Description = description;
        }

        public int Id { get; set; }

        public int GoldPrice { get; set; }

        public int Amount { get; set; }

        public string CurrencyIcon { get; set; }

        public string Tid { get; set; }

        public string Description { get; set; }
    }
}
