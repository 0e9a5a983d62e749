/*
 * Wraps the grumpy battle entries and finds one by Id.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class GrumpyBattleManager
    {
        public GrumpyBattleManager(List<GrumpyBattleEntry> all)
        {
            this.All = all;
        }

        public List<GrumpyBattleEntry> All { get; set; }

        public GrumpyBattleEntry FindById(int id)
        {
            // Linear scan in list order; the first match wins and an absent id returns null.
            foreach (var a in this.All)
            {
                if (a.Id == id)
                    return a;
            }

            return null;
        }
    }
}
