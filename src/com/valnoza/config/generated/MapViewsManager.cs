/*
 * Keeps the map view entries as given and offers no lookup beyond the All list.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class MapViewsManager
    {
        public MapViewsManager(List<MapViewsEntry> all)
        {
            this.All = all;
        }

        public List<MapViewsEntry> All { get; set; }
    }
}
