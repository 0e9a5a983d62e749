/*
 * Wraps the drop rate entries and finds one by Id.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class DropRatesManager
    {
        public DropRatesManager(List<DropRatesEntry> all)
        {
            this.All = all;
        }

        public List<DropRatesEntry> All { get; set; }

        public DropRatesEntry FindById(int id)
        {
            // Walks All in order and returns the first entry with the Id, or null when none has
            // it.
            foreach (var a in this.All)
            {
                if (a.Id == id)
                    return a;
            }

            return null;
        }
    }
}
