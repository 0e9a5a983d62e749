/*
 * Holds one progress reward entry: two interval and reward pairs plus a boss reward, with no Id.
 * Each Interval field pairs with the Reward of the same number, and the constructor takes them
 * pair by pair.
 */
namespace com.valnoza.config.generated
{
    public class ProgressRewardsEntry
    {
        public ProgressRewardsEntry(
            int interval1,
            int reward1,
            int interval2,
            int reward2,
            int bossReward)
        {
            this.Interval1 = interval1;
            this.Reward1 = reward1;
            this.Interval2 = interval2;
            this.Reward2 = reward2;
            this.BossReward = bossReward;
        }

        public int Interval1 { get; set; }

        public int Reward1 { get; set; }

        public int Interval2 { get; set; }

        public int Reward2 { get; set; }

        public int BossReward { get; set; }
    }
}
