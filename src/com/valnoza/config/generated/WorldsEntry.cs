/*
 * Pairs a world id with the level id it starts from, as two settable integers.
 */
namespace com.valnoza.config.generated
{
    public class WorldsEntry
    {
        public WorldsEntry(
            int id,
            int levelIdStart)
        {
            this.Id = id;
            this.LevelIdStart = levelIdStart;
        }

        public int Id { get; set; }

        public int LevelIdStart { get; set; }
    }
}
