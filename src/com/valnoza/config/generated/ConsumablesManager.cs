/*
 * Wraps the consumable entries and finds one by string id.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class ConsumablesManager
    {
        public ConsumablesManager(List<ConsumablesEntry> all)
        {
            this.All = all;
        }

        public List<ConsumablesEntry> All { get; set; }

        public ConsumablesEntry FindById(string id)
        {
            foreach (var a in this.All)
            {
                // String == compares ordinally and case-sensitively; a null id matches only an
                // entry whose Id is null, and no match returns null.
                if (a.Id == id)
                    return a;
            }

            return null;
        }
    }
}
