/*
 * Holds the tile colour list and finds an entry by id or by bits, scanning in list order and
 * giving the first match, or null when none matches.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class TileColorsManager
    {
        public TileColorsManager(List<TileColorsEntry> all)
        {
            this.All = all;
        }

        public List<TileColorsEntry> All { get; set; }

        public TileColorsEntry FindById(string id)
        {
            foreach (var a in this.All)
            {
                // String == compares ordinally, so case matters, and a null id finds only an entry
                // whose Id is null.
                if (a.Id == id)
                    return a;
            }

            return null;
        }

        public TileColorsEntry FindByBits(int bits)
        {
            foreach (var a in this.All)
            {
                if (a.Bits == bits)
                    return a;
            }

            return null;
        }
    }
}
