/*
 * Works out how many progress rewards the player has earned since the last collection and records
 * when they are collected. Two PlayerPrefs entries hold the star total and the last boss level
 * index at that point. getRewards compares them with a fresh star count and the completed levels
 * without writing anything. markCollected repeats the same scan and stores the new marks. The two
 * star intervals are read from config once, when the class is first used.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class ProgressRewarder
{
    #region Private Member
    private static ProgressRewarder _Instance = null;
    private const int NEVER = 0;

    private bool _AwardedInThisSession;
    private static readonly int REWARD_1_INTERVAL = Config.Instance.ProgressRewardsManager.All[0].Interval1;
    private static readonly int REWARD_2_INTERVAL = Config.Instance.ProgressRewardsManager.All[0].Interval2;

    private const string LAST_REWARD_STARS = "start_award_last_stars";
    private const string LAST_REWARD_BOSS_LEVEL = "last_boss_level_reward";

    private int _AwardedStars = 0;
    private int _Boss = 0;
    #endregion

    #region Public Properties

    public static ProgressRewarder instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new ProgressRewarder();
            }
            return _Instance;
        }
    }

    #endregion

    public ProgressRewarder()
    {
        _AwardedInThisSession = false;
    }

    public bool getRewards(ref int starRewards1, ref int starRewards2, ref int bossRewards)
    {
        int lastRewardStars = PlayerPrefs.GetInt(LAST_REWARD_STARS, NEVER);
        int lastBossLevelNotification = PlayerPrefs.GetInt(LAST_REWARD_BOSS_LEVEL, NEVER);

        GeneralManager._StarRatingArray = null;
        GeneralManager.countTotalStars();
        int currenScore = GeneralManager.instance.getTotalStarsAmount();
        // Counts interval boundaries crossed. With an interval of 10, a stored 25 and a current
        // 47, it gives 47/10 - 25/10 = 4 - 2 = 2.
        starRewards1 = currenScore / REWARD_1_INTERVAL - lastRewardStars / REWARD_1_INTERVAL;
        starRewards2 = currenScore / REWARD_2_INTERVAL - lastRewardStars / REWARD_2_INTERVAL;

        int curLevel = GeneralManager.lastCompletedLevelID;
        int tmpBoss = 0;
        // Scans the indices after the stored boss mark, up to the last completed level and below
        // levelCount. With the default of 0 the scan starts at index 1. A level counts when its
        // first objective type is "BOSS".
        for (int i = lastBossLevelNotification + 1; i < GeneralManager.levelCount && i <= curLevel; i++)
        {
            if (GeneralManager.getLevelInfo(i).ObjectiveTypes[0] == "BOSS")
            {
                // Adds to the caller's value rather than assigning it, so bossRewards must come in
                // as 0 to get a plain count.
                bossRewards++;
                lastBossLevelNotification = i;
            }
        }

        return (starRewards1 + starRewards2 + bossRewards) > 0;
    }

    public void markCollected()
    {
        int lastRewardStars = PlayerPrefs.GetInt(LAST_REWARD_STARS, NEVER);
        int lastBossLevelNotification = PlayerPrefs.GetInt(LAST_REWARD_BOSS_LEVEL, NEVER);
        
        GeneralManager._StarRatingArray = null;
        GeneralManager.countTotalStars();
        int currenScore = GeneralManager.instance.getTotalStarsAmount();

        int curLevel = GeneralManager.lastCompletedLevelID;
        int tmp = 0;
        int tmpBoss = 0;
        for (int i = lastBossLevelNotification + 1; i < GeneralManager.levelCount && i <= curLevel; i++)
        {
            if (GeneralManager.getLevelInfo(i).ObjectiveTypes[0] == "BOSS")
            {
                tmpBoss++;
                lastBossLevelNotification = i;
            }
        }

        // Stores the current total, so the next getRewards only counts boundaries crossed after
        // this point.
        PlayerPrefs.SetInt(LAST_REWARD_STARS, currenScore);
        PlayerPrefs.SetInt(LAST_REWARD_BOSS_LEVEL, lastBossLevelNotification);
    }

    /// <summary>
    /// Sets both marks directly, replacing whatever markCollected stored.
    /// </summary>
    public void overrideProgress(int farthest, int stars)
    {
        PlayerPrefs.SetInt(LAST_REWARD_STARS, stars);
        PlayerPrefs.SetInt(LAST_REWARD_BOSS_LEVEL, farthest);
    }
}
