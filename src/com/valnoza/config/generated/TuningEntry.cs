/*
 * Holds one row of gameplay tuning as settable properties, each filled from the constructor
 * argument in the same position.
 */
namespace com.valnoza.config.generated
{
    /// <summary>
    /// LastLevelID is kept as text; callers parse it with int.Parse.
    /// </summary>
    public class TuningEntry
    {
        /// <summary>
        /// Ten of the eleven arguments are ints, so a call that swaps two of them still compiles;
        /// the values are stored as given, with no range checks.
        /// </summary>
        public TuningEntry(
            string lastLevelID,
            int heartSlotsBeginning,
            int heartSlotsMax,
            int heartRechargeMins,
            int roadBlockMinutes,
            int roadBlockCoinPrice,
            int fbConnectAwardCoins,
            int connectSpamInterval,
            int inviteSpamInterval,
            int difficultyDecreasePct,
            int difficultyIncreasePct)
        {
            this.LastLevelID = lastLevelID;
            this.HeartSlotsBeginning = heartSlotsBeginning;
            this.HeartSlotsMax = heartSlotsMax;
            this.HeartRechargeMins = heartRechargeMins;
            this.RoadBlockMinutes = roadBlockMinutes;
            this.RoadBlockCoinPrice = roadBlockCoinPrice;
            this.FbConnectAwardCoins = fbConnectAwardCoins;
            this.ConnectSpamInterval = connectSpamInterval;
            this.InviteSpamInterval = inviteSpamInterval;
            this.DifficultyDecreasePct = difficultyDecreasePct;
            this.DifficultyIncreasePct = difficultyIncreasePct;
        }

        public string LastLevelID { get; set; }

        public int HeartSlotsBeginning { get; set; }

        /// <summary>
        /// Nothing here keeps HeartSlotsBeginning at or below HeartSlotsMax; the two are set
        /// independently.
        /// </summary>
        public int HeartSlotsMax { get; set; }

        public int HeartRechargeMins { get; set; }

        public int RoadBlockMinutes { get; set; }

        public int RoadBlockCoinPrice { get; set; }

        public int FbConnectAwardCoins { get; set; }

        public int ConnectSpamInterval { get; set; }

        public int InviteSpamInterval { get; set; }

        /// <summary>
        /// Both percentages are whole numbers, so a value such as 12.5 cannot be held.
        /// </summary>
        public int DifficultyDecreasePct { get; set; }

        public int DifficultyIncreasePct { get; set; }
    }
}
