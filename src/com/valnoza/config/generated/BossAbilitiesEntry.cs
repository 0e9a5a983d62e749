/*
 * Holds one boss's ability entry: the boss id and two ability slots of four fields each, all set
 * by the constructor in argument order and open to change through the setters.
 * BossAbilitiesManager.FindById finds an entry by this Id.
 */
namespace com.valnoza.config.generated
{
    /// <summary>
    /// Id is the boss id. A slot whose type is "NONE" is unused.
    /// </summary>
    public class BossAbilitiesEntry
    {
        public BossAbilitiesEntry(
            int id,
            string type1,
            int amount1,
            int excludeOwnClour1,
            int specificColour1,
            string type2,
            int amount2,
            int excludeOwnClour2,
            int specificColour2)
        {
            this.Id = id;
            // Slot 1 and slot 2 are independent; only the shared number suffix ties a Type to its
            // Amount and colour fields.
            this.Type1 = type1;
            this.Amount1 = amount1;
            this.ExcludeOwnClour1 = excludeOwnClour1;
            this.SpecificColour1 = specificColour1;
            this.Type2 = type2;
            this.Amount2 = amount2;
            this.ExcludeOwnClour2 = excludeOwnClour2;
            this.SpecificColour2 = specificColour2;
        }

        public int Id { get; set; }

        public string Type1 { get; set; }

        public int Amount1 { get; set; }

        public int ExcludeOwnClour1 { get; set; }

        public int SpecificColour1 { get; set; }

        public string Type2 { get; set; }

        public int Amount2 { get; set; }

        public int ExcludeOwnClour2 { get; set; }

        public int SpecificColour2 { get; set; }
    }
}
