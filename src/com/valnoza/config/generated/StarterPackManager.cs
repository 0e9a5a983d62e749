/*
 * Keeps the starter pack entries as given; it offers no lookup, only the All list.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class StarterPackManager
    {
        public StarterPackManager(List<StarterPackEntry> all)
        {
            this.All = all;
        }

        public List<StarterPackEntry> All { get; set; }
    }
}
