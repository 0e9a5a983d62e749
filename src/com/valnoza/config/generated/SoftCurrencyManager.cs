/*
 * Wraps the soft currency pack entries and finds one by Id.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class SoftCurrencyManager
    {
        public SoftCurrencyManager(List<SoftCurrencyEntry> all)
        {
            this.All = all;
        }

        public List<SoftCurrencyEntry> All { get; set; }

        public SoftCurrencyEntry FindById(int id)
        {
            // Linear scan in list order: the first entry with the Id is returned, null when none
            // has it.
            foreach (var a in this.All)
            {
                if (a.Id == id)
                    return a;
            }

            return null;
        }
    }
}
