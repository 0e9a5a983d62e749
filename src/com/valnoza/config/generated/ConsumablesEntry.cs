/*
 * Holds one consumable entry: a string id and text id, prices in hard and soft currency, power, a
 * background icon name, unlock level, recharge turns and three int flags, all set once by the
 * constructor in argument order. ConsumablesManager.FindById looks an entry up by its string Id.
 */
namespace com.valnoza.config.generated
{
    /// <summary>
    /// No caller reads PreGame (1 for the pre-game boosters) or Amount (1 in every row). Confirm is
    /// 1 when a use must be confirmed; callers compare the int flags with 1.
    /// </summary>
    public class ConsumablesEntry
    {
        public ConsumablesEntry(
            string id,
            string tid,
            int priceHC,
            int priceSC,
            int power,
            string iconGameBG,
            int unlockAtLevel,
            int preGame,
            string description,
            int rechargeTurns,
            int amount,
            int confirm)
        {
            this.Id = id;
            this.Tid = tid;
            // PriceHC and PriceSC are separate fields; an entry may carry both, and nothing here
            // requires either to be non-zero.
            this.PriceHC = priceHC;
            this.PriceSC = priceSC;
            this.Power = power;
            this.IconGameBG = iconGameBG;
            this.UnlockAtLevel = unlockAtLevel;
            this.PreGame = preGame;
            this.Description = description;
            this.RechargeTurns = rechargeTurns;
            this.Amount = amount;
            this.Confirm = confirm;
        }

        public string Id { get; set; }

        public string Tid { get; set; }

        public int PriceHC { get; set; }

        public int PriceSC { get; set; }

        public int Power { get; set; }

        public string IconGameBG { get; set; }

        public int UnlockAtLevel { get; set; }

        public int PreGame { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        public int RechargeTurns { get; set; }

        public int Amount { get; set; }

        public int Confirm { get; set; }
    }
}
