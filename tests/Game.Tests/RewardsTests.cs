using System;
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    // Rewards: achievement tiers, the daily and progress rewards (DeveloperDebug keys S and A) and the
    // China share after a win. Each job runs from a saved game in a temp prefs file, in a fresh domain.
    public class RewardsTests
    {
        [Fact]
        public void ChorusesCollectingAndWinsReachTiersThatPayTheirSilverOnce() { Fresh.Run(AchievementsInLevelOne); }

        [Fact]
        public void BeatingABossReachesItsTierAndPassedTiersPayNothing() { Fresh.Run(AchievementForBoss); }

        [Fact]
        public void KeySOpensTheDailyRewardAndCollectCreditsItsSilver() { Fresh.Run(DailyReward); }

        [Fact]
        public void KeyAOpensTheProgressRewardOnceForStarsAndBosses() { Fresh.Run(ProgressReward); }

        [Fact]
        public void SharingAfterAWinCreditsFiftySilver() { Fresh.Run(ShareAfterWin); }

        [Fact]
        public void TheShareIsCreditedOnlyOnceIn24Hours() { Fresh.Run(ShareOncePerDay); }

        [Fact]
        public void ADayAfterTheLastShareTheShareIsCreditedAgain() { Fresh.Run(ShareNextDay); }

        // Level 1's tutorial from a first launch (play-level-1.txt), up to free play with 7/10 reds.
        static readonly string[] Tutorial = { "frames 200", "drag 280,447 360,527 440,607", "frames 60", "drag 320,900", "frames 30",
            "drag 200,447 280,447 360,367 440,367", "frames 100", "drag 320,900", "frames 60" };
        // Six yellows at cells (3,2) (3,3) (4,3) (5,3) (5,2) (4,1) with seed 1: a chorus.
        const string ChorusChain = "drag 360,447 360,527 440,527 520,527 520,447 440,367";
        // After the tutorial, three reds in column 2 and the grande finale win level 1.
        static readonly string[] WinLevelOne = { "drag 280,447 280,367 280,287", "frames 120", "click TutorialInstructor(Clone)/Bubble", "frames 500" };

        static void AchievementsInLevelOne()
        {
            Saved("achievement_reds", 40, "achievement_choruses", 19, "achievement_levelWon", 4);
            Player.Boot();
            Play(Tutorial);
            Assert.Equal(0, SoftCurrencyManager.getBalance());
            Play(ChorusChain, "frames 10");
            Assert.Equal("Make 20 choruses ", Text("AchievementsRoot/AchievementPopper(Clone)/Label1"));
            Assert.Equal("10", Text("AchievementsRoot/AchievementPopper(Clone)/RewardLabel"));
            Assert.Equal(20, PlayerPrefs.GetInt("achievement_choruses"));
            // Going to the background pays the tier at once; the end of its slide-in pays nothing more.
            Play("pause", "resume");
            Assert.Equal(10, SoftCurrencyManager.getBalance());
            Play("frames 60");
            Assert.Equal(10, SoftCurrencyManager.getBalance());

            Play(WinLevelOne);
            Assert.Equal("Level complete!", Text("PostGamePopup/ResultLabel"));
            Assert.True(EngineHost.RunUntil(() => GameObject.Find("AchievementPopper(Clone)") == null, 600));
            // 50 reds and 5 levels won: two more tiers of 10 each.
            Assert.Equal(30, SoftCurrencyManager.getBalance());
            Assert.True(PlayerPrefs.GetInt("achievement_reds") >= 50);
            Assert.Equal(5, PlayerPrefs.GetInt("achievement_levelWon"));
            Assert.Empty(EngineHost.Errors);
        }

        static void AchievementForBoss()
        {
            // Levels 1-7 won (the tier for 5 wins is passed, the next is at 15), no boss beaten; level 8 is a boss level.
            Saved(LevelsWon(7, 100000), "achievement_levelWon", 7);
            EngineHost.DebugBuild = true; // the game's debug key W wins the level
            Player.Boot();
            Play("frames 100", "click MapView1(Clone).Button8", "frames 30", "click PreGamePopup/PlayButton", "frames 200", "key W");
            Assert.True(EngineHost.RunUntil(() => GameObject.Find("AchievementPopper(Clone)") != null, 300));
            Assert.Equal("Defeat 1 bosses ", Text("AchievementPopper(Clone)/Label1"));
            Assert.Equal(1, PlayerPrefs.GetInt("achievement_bossDefeat"));
            Assert.Equal(8, PlayerPrefs.GetInt("achievement_levelWon"));
            Assert.True(EngineHost.RunUntil(() => GameObject.Find("AchievementPopper(Clone)") == null, 600));
            Assert.Equal(10, SoftCurrencyManager.getBalance());
            Assert.Empty(EngineHost.Errors);
        }

        static void DailyReward()
        {
            Saved(LevelsWon(1, 33800));
            Player.Boot();
            Play("frames 100", "key S", "frames 30");
            Assert.Equal("Daily reward", Text("DailyRewardPopup/PopupTitleBar/TitleText"));
            Assert.Equal("Today", Text("DailyRewardPopup/Days/Day3/Label"));
            Assert.Equal("100", Text("DailyRewardPopup/Days/Day3/PrizeLabel"));
            Assert.Equal("300", Text("DailyRewardPopup/Days/Day7/PrizeLabel"));
            Play("click DailyRewardPopup/MiddleButton", "frames 30");
            Assert.Null(GameObject.Find("DailyRewardPopup"));
            Assert.Equal(100, PlayerPrefs.GetInt("Silver_Balance"));
            // Without a server time (never asked for in the China build) the rewarder stays off,
            // so the collected day is not stored.
            Assert.False(PlayerPrefs.HasKey("daily_reward_last_awarded_day"));
            Assert.Empty(EngineHost.Errors);
        }

        static void ProgressReward()
        {
            // Levels 1-9 won with 3 stars each: 27 stars (two tens, one 25) and the boss of level 8.
            Saved(LevelsWon(9, 100000));
            Player.Boot();
            Play("frames 100", "key A", "frames 300");
            Assert.Equal("Rewards", Text("ProgressRewardPopup/PopupTitleBar/TitleText"));
            Assert.Equal("Total: 100", Text("ProgressRewardPopup/Desc"));
            Assert.Equal("Boss defeated", Text("ProgressRewardPopup/RewardDesc"));
            Play("click ProgressRewardPopup/MiddleButton", "frames 30");
            Assert.Null(GameObject.Find("ProgressRewardPopup"));
            Assert.Equal(100, PlayerPrefs.GetInt("Silver_Balance"));
            Assert.Equal(27, PlayerPrefs.GetInt("start_award_last_stars"));
            Assert.Equal(7, PlayerPrefs.GetInt("last_boss_level_reward"));
            // Nothing new since: A opens nothing.
            Play("key A", "frames 30");
            Assert.Null(GameObject.Find("ProgressRewardPopup"));
            Assert.Equal(100, PlayerPrefs.GetInt("Silver_Balance"));
            Assert.Empty(EngineHost.Errors);
        }

        static void ShareAfterWin()
        {
            Saved();
            WinAndOpenShare();
            Assert.Equal("Share and get 50 silver!", Text("PostBottomChina/ChinaPostBottomTitle"));
            Play("click PostBottomChina/ChinaPostButton", "frames 10");
            Assert.Null(GameObject.Find("PostBottomChina"));
            Assert.Equal(50, PlayerPrefs.GetInt("Silver_Balance"));
            Assert.Equal(1, PlayerPrefs.GetInt("CHN_DAILY_SHARE_USED"));
            DateTime next = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("CHN_DAILY_SHARE_TIMESTAMP")));
            Assert.InRange((next - DateTime.Now).TotalHours, 23.9, 24);
            Assert.Empty(EngineHost.Errors);
        }

        static void ShareOncePerDay()
        {
            // Shared an hour ago: the panel says so and another share pays nothing.
            string soon = DateTime.Now.AddHours(23).ToBinary().ToString();
            Saved("CHN_DAILY_SHARE_USED", 1, "CHN_DAILY_SHARE_TIMESTAMP", soon);
            WinAndOpenShare();
            Assert.Equal("Already shared today. Come back tomorrow!", Text("PostBottomChina/ChinaPostBottomTitle"));
            Play("click PostBottomChina/ChinaPostButton", "frames 10");
            Assert.Equal(0, PlayerPrefs.GetInt("Silver_Balance"));
            Assert.Equal(soon, PlayerPrefs.GetString("CHN_DAILY_SHARE_TIMESTAMP"));
            Assert.Empty(EngineHost.Errors);
        }

        static void ShareNextDay()
        {
            // Shared a day and an hour ago: the share pays again.
            Saved("CHN_DAILY_SHARE_USED", 1, "CHN_DAILY_SHARE_TIMESTAMP", DateTime.Now.AddHours(-1).ToBinary());
            WinAndOpenShare();
            Assert.Equal("Share and get 50 silver!", Text("PostBottomChina/ChinaPostBottomTitle"));
            Play("click PostBottomChina/ChinaPostButton", "frames 10");
            Assert.Equal(50, PlayerPrefs.GetInt("Silver_Balance"));
            Assert.Empty(EngineHost.Errors);
        }

        static void WinAndOpenShare()
        {
            Player.Boot();
            Play(Tutorial);
            Play(WinLevelOne);
            Assert.Equal("Level complete!", Text("PostGamePopup/ResultLabel"));
        }

        static void Play(params string[] commands) { foreach (string c in commands) Player.Run(c); }
    }
}
