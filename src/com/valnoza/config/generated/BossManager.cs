/*
 * Wraps the boss entries and finds one by boss id.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class BossManager
    {
        public BossManager(List<BossEntry> all)
        {
            this.All = all;
        }

        public List<BossEntry> All { get; set; }

        public BossEntry FindById(int id)
        {
            // Linear scan: the first entry with a matching Id wins, and null comes back when none
            // matches.
            foreach (var a in this.All)
            {
                if (a.Id == id)
                    return a;
            }

            return null;
        }
    }
}
