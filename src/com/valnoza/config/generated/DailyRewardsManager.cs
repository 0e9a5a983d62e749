/*
 * Keeps the daily reward entries in the given order; it offers only All, with no lookup.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class DailyRewardsManager
    {
        public DailyRewardsManager(List<DailyRewardsEntry> all)
        {
            this.All = all;
        }

        public List<DailyRewardsEntry> All { get; set; }
    }
}
