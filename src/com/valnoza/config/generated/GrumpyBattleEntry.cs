/*
 * Holds one grumpy battle entry with the same fields as a boss entry except the attack interval,
 * though its constructor takes RequiredToKill before TileColors, the reverse of BossEntry's order.
 */
namespace com.valnoza.config.generated
{
    public class GrumpyBattleEntry
    {
        public GrumpyBattleEntry(
            int id,
            int width,
            int height,
            int requiredToKill,
            string tileColors,
            string prefab)
        {
            this.Id = id;
            this.Width = width;
            this.Height = height;
            this.RequiredToKill = requiredToKill;
            this.TileColors = tileColors;
            this.Prefab = prefab;
        }

        public int Id { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public int RequiredToKill { get; set; }

        public string TileColors { get; set; }

        public string Prefab { get; set; }
    }
}
