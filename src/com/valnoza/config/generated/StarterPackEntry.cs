/*
 * Holds one starter pack entry: a duration in hours and two prizes, HcPrize and ScPrize, with no
 * Id to look it up by.
 */
namespace com.valnoza.config.generated
{
    public class StarterPackEntry
    {
        public StarterPackEntry(
            int durationHours,
            int hcPrize,
            int scPrize)
        {
            this.DurationHours = durationHours;
            this.HcPrize = hcPrize;
            this.ScPrize = scPrize;
        }

        public int DurationHours { get; set; }

        public int HcPrize { get; set; }

        public int ScPrize { get; set; }
    }
}
