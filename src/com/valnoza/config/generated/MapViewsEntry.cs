/*
 * Holds one map view entry, which carries nothing but its int Id.
 */
namespace com.valnoza.config.generated
{
    public class MapViewsEntry
    {
        public MapViewsEntry(int id)
        {
            this.Id = id;
        }

        public int Id { get; set; }
    }
}
