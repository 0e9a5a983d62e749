/*
 * Keeps the progress reward entries; with no Id on them, only their list position tells them
 * apart.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class ProgressRewardsManager
    {
        public ProgressRewardsManager(List<ProgressRewardsEntry> all)
        {
            this.All = all;
        }

        public List<ProgressRewardsEntry> All { get; set; }
    }
}
