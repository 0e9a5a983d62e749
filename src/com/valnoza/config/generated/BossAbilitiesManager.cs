/*
 * Wraps the boss ability entries and finds one by boss id.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class BossAbilitiesManager
    {
        public BossAbilitiesManager(List<BossAbilitiesEntry> all)
        {
            this.All = all;
        }

        public List<BossAbilitiesEntry> All { get; set; }

        public BossAbilitiesEntry FindById(int id)
        {
            // Scans in list order, so with a duplicate id the first entry wins; no match gives
            // null, and a null All throws.
            foreach (var a in this.All)
            {
                if (a.Id == id)
                    return a;
            }

            return null;
        }
    }
}
