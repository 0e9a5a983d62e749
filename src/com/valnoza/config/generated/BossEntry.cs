/*
 * Holds one boss entry with its Width, Height, tile colour ids, RequiredToKill, Prefab name and
 * attack interval, set by the constructor in that order. BossManager.FindById finds it by Id.
 */
namespace com.valnoza.config.generated
{
    /// <summary>
    /// TileColors is a comma-separated list of tile colour ids, kept as written.
    /// </summary>
    public class BossEntry
    {
        public BossEntry(
            int id,
            int width,
            int height,
            string tileColors,
            int requiredToKill,
            string prefab,
            int attackEveryNTurns)
        {
            this.Id = id;
            this.Width = width;
            this.Height = height;
            this.TileColors = tileColors;
            this.RequiredToKill = requiredToKill;
            this.Prefab = prefab;
            this.AttackEveryNTurns = attackEveryNTurns;
        }

        public int Id { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public string TileColors { get; set; }

        public int RequiredToKill { get; set; }

        public string Prefab { get; set; }

        /// <summary>
        /// Stored as given; nothing here rejects a zero or negative interval.
        /// </summary>
        public int AttackEveryNTurns { get; set; }
    }
}
