/*
 * Holds one score tuning entry: three star multipliers as whole percentages and a base score per
 * tile, with no Id. As percentages, 150 stands for one and a half times the base; the ints keep no
 * fraction below one percent.
 */
namespace com.valnoza.config.generated
{
    public class ScoreTunerEntry
    {
        public ScoreTunerEntry(
            int multiplier1starPercent,
            int multiplier2starPercent,
            int multiplier3starPercent,
            int basePointsPerTile)
        {
            this.Multiplier1starPercent = multiplier1starPercent;
            this.Multiplier2starPercent = multiplier2starPercent;
            this.Multiplier3starPercent = multiplier3starPercent;
            this.BasePointsPerTile = basePointsPerTile;
        }

        public int Multiplier1starPercent { get; set; }

        public int Multiplier2starPercent { get; set; }

        public int Multiplier3starPercent { get; set; }

        public int BasePointsPerTile { get; set; }
    }
}
