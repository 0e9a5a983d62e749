/*
 * Each test starts the game from a saved state given as pref name/value pairs to Start or Saved.
 * It then drives the game with clicks, keys and frame counts through Player.Run, and checks prefs,
 * on-screen labels and open popups. Timestamps are written as DateTime.ToBinary strings, the form
 * the game reads back with DateTime.FromBinary, either through Ago or by offsetting DateTime.Now.
 * Cases that wait for the live clock sleep in real time and run single frames until the change
 * appears or a deadline passes. Each test checks that the engine logged no errors, and the unpaid
 * purchase clears its one expected error before checking.
 */
using System;
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    // Hearts, the gold and silver shops and the road block, from the map of a saved game. The game
    // reads the device clock (System.DateTime) for hearts and road blocks, so the saves hold times
    // relative to now, as a save made earlier would.
    public class HeartsAndShopsTests
    {
        /// <summary>
        /// Each fact only hands its static body to Fresh.Run, so the body runs in a new AppDomain
        /// and game statics from one test do not leak into the next.
        /// </summary>
        [Fact]
        public void WithNoHeartALevelOpensTheHeartShopWhoseRefillBuysFullHearts() { Fresh.Run(HeartShop); }

        [Fact]
        public void HeartsComeBackOnePerRechargePeriodWhileAway() { Fresh.Run(HeartRechargeAway); }

        [Fact]
        public void HeartsRefilledWhileClosedPopTheirAchievementOnTheMapAfterACleanStart() { Fresh.Run(HeartAchievementAtStart); }

        [Fact]
        public void AHeartComesBackWhenItsPeriodEndsOnTheMap() { Fresh.Run(HeartRechargeLive); }

        [Fact]
        public void RestartAndReturnToMapEachCostAHeart() { Fresh.Run(HeartLosses); }

        [Fact]
        public void GoldShopPurchaseFailsUnpaidAndCreditsGoldWhenPaid() { Fresh.Run(GoldShop); }

        [Fact]
        public void SilverShopBuysSilverWithGoldOrSendsToTheGoldShop() { Fresh.Run(SilverShop); }

        [Fact]
        public void WinningLevel24SetsUpTheRoadBlockBeforeLevel25() { Fresh.Run(RoadBlockSetUp); }

        [Fact]
        public void RoadBlockShowsItsCountdownAndGoldLiftsIt() { Fresh.Run(RoadBlockPaid); }

        [Fact]
        public void RoadBlockLiftsWhenItsTimeRunsOutOnTheMap() { Fresh.Run(RoadBlockExpiry); }

        [Fact]
        public void RoadBlockWhoseTimeRanOutWhileAwayIsGoneOnStart() { Fresh.Run(RoadBlockExpiredAway); }

        static void HeartShop()
        {
            // No hearts, and the last one was lost 10 minutes ago. With a 30-minute period, 20
            // minutes remain, so the timer reads 19 and some seconds.
            Start(0, "player_heart_amount", 0, "player_heart_timeStamp", Ago(10));
            Assert.Equal("0", Text("HeartDeco/HeartAmount"));
            Assert.StartsWith("19:", Text("HeartDeco/HeartTime"));

            // With no hearts, level 1's map button opens the heart shop instead of the pre-game
            // popup.
            Player.Run("click MapView1(Clone).Button2");
            Player.Run("frames 40");
            Assert.Null(Popup<PreGamePopup>());
            Assert.NotNull(Popup<GetHeartsPopup>());
            Assert.Equal("More hearts", Text("GetHeartsPopup/PopupTitleBar/TitleText"));
            Assert.Equal("100", Text("GetHeartsPopup/ReFillContentPanel/BuyRefillButton/Label"));
            // The first time, the hearts lesson explains the timer and the refill button.
            Player.Run("click TutorialInstructor(Clone)/NextButton");
            Player.Run("frames 40");
            Player.Run("click TutorialInstructor(Clone)/NextButton");
            Player.Run("frames 40");

            // The refill costs 100 gold, taking 300 down to 200, and fills the five starting
            // slots.
            Player.Run("click GetHeartsPopup/ReFillContentPanel/BuyRefillButton");
            Player.Run("frames 40");
            Assert.Null(Popup<GetHeartsPopup>());
            Assert.Equal(5, PlayerPrefs.GetInt("player_heart_amount"));
            Assert.Equal(200, PlayerPrefs.GetInt("Gold_China_Balance"));
            Assert.Equal("5", Text("HeartDeco/HeartAmount"));
            Assert.Equal("200", Text("HCDeco/CoinsAmount"));
            // Now that there are hearts, the same map button reaches the pre-game popup.
            Player.Run("click MapView1(Clone).Button2");
            Player.Run("frames 40");
            Assert.NotNull(Popup<PreGamePopup>());
            Player.Run("click PreGamePopup/CloseButton");
            Player.Run("frames 40");

            // The top panel's heart button opens the shop too (a sixth slot can be bought), where a
            // full refill is not offered.
            Player.Run("click HeartDeco/AddHeartButton");
            Player.Run("frames 40");
            Assert.NotNull(Popup<GetHeartsPopup>());
            Assert.Null(Find("GetHeartsPopup/ReFillContentPanel/BuyRefillButton"));
            Assert.Equal("¥18.00", Text("GetHeartsPopup/ExtraContentPanel/BuyExtraButton/Label"));
            Assert.Empty(EngineHost.Errors);
        }

        static void HeartRechargeAway()
        {
            // Two hearts, the first of three lost 65 minutes ago: two periods of 30 have passed, and
            // the next heart counts from the end of the second.
            Start(0, "player_heart_amount", 2, "player_heart_timeStamp", Ago(65));
            // Two hearts plus two recovered gives 4. The stamp moves forward by the two periods
            // used, to 65 - 60 = 5 minutes ago, which leaves 25 minutes to the next heart, shown
            // as 24 and some seconds.
            Assert.Equal("4", Text("HeartDeco/HeartAmount"));
            Assert.StartsWith("24:", Text("HeartDeco/HeartTime"));
            // The stamp is read back in the form the game writes it, a ToBinary long held in a
            // string. The 4.9 to 5.5 range allows for the time start-up took.
            DateTime lost = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("player_heart_timeStamp")));
            Assert.InRange((DateTime.Now - lost).TotalMinutes, 4.9, 5.5);
            Assert.Equal(4, PlayerPrefs.GetInt("player_heart_amount"));
            Assert.Empty(EngineHost.Errors);
        }

        static void HeartAchievementAtStart()
        {
            // All five come back while the boot scene loads: the first GAIN_HEARTS tier pops there.
            Saved(LevelsWon(4, 5000), "player_heart_amount", 0, "player_heart_timeStamp", Ago(240));
            // Boot is called only after the save is in place, so the refill and its achievement
            // happen while the game loads.
            Player.Boot();
            Player.Run("frames 40");
            Assert.Empty(EngineHost.Errors);
            Assert.Equal("Map", Application.loadedLevelName);
            Assert.True(GameSettings.MusicOn && GameSettings.SFXOn);
            Assert.Equal("Gain 5 hearts ", Text("AchievementsRoot/AchievementPopper(Clone)/Label1"));
            Assert.Equal("10", Text("AchievementsRoot/AchievementPopper(Clone)/RewardLabel"));
            // The app is paused and resumed while the popper is showing. It must still go away,
            // and its 10 silver reward must reach the balance.
            Player.Run("pause");
            Player.Run("resume");
            Player.Run("frames 150");
            Assert.Null(Find("AchievementsRoot/AchievementPopper(Clone)"));
            Assert.Equal(10, PlayerPrefs.GetInt("Silver_Balance"));
        }

        static void HeartRechargeLive()
        {
            // The stamp is 30 minutes less six seconds old, so the fifth heart is due in about six
            // seconds. The loop below waits up to twelve.
            Start(0, "player_heart_amount", 4, "player_heart_timeStamp", DateTime.Now.AddMinutes(-30).AddSeconds(6).ToBinary().ToString());
            Assert.Equal("4", Text("HeartDeco/HeartAmount"));
            Assert.StartsWith("00:0", Text("HeartDeco/HeartTime"));
            DateTime end = DateTime.Now.AddSeconds(12);
            // Sleeping lets the real clock move on, and each single frame lets the game see the
            // change. The deadline stops a missing recharge from hanging the test.
            while (Text("HeartDeco/HeartAmount") == "4" && DateTime.Now < end) { System.Threading.Thread.Sleep(100); Player.Run("frames 1"); }
            Assert.Equal("5", Text("HeartDeco/HeartAmount"));
            // At five hearts the countdown gives way to the Full label.
            Assert.Equal("Full", Text("HeartDeco/HeartFull"));
            Assert.Equal(5, PlayerPrefs.GetInt("player_heart_amount"));
            Assert.Empty(EngineHost.Errors);
        }

        static void HeartLosses()
        {
            // Start(0) sets no heart prefs. The counts below, 4 after the restart and then 3, show
            // that play begins with five hearts.
            Start(0);
            PlayLevel(1);
            Player.Run("click SettingsButton");
            Player.Run("frames 20");
            Player.Run("click SideBar/RestartButton");
            Player.Run("frames 30");
            // Confirming the restart takes the heart at once, before the level loads again.
            Player.Run("click QuitLevelPopup/RightButton");
            Assert.Equal(4, PlayerPrefs.GetInt("player_heart_amount"));
            // The level starts again from its pre-game popup.
            Assert.True(EngineHost.RunUntil(() => Popup<PreGamePopup>() != null, 300));
            Player.Run("frames 40");
            Player.Run("click PreGamePopup/PlayButton");
            // Ready is polled until the board can be played again, so the second quit happens
            // during play.
            Assert.True(EngineHost.RunUntil(() => Ready(), 600));

            Player.Run("click SettingsButton");
            Player.Run("frames 20");
            Player.Run("click SideBar/ReturnButton");
            Player.Run("frames 30");
            Player.Run("click QuitLevelPopup/RightButton");
            Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "Map", 300));
            Player.Run("frames 100");
            // Returning to the map takes a second heart, and the map label shows the new count
            // once the scene has settled.
            Assert.Equal(3, PlayerPrefs.GetInt("player_heart_amount"));
            Assert.Equal("3", Text("HeartDeco/HeartAmount"));
            Assert.Empty(EngineHost.Errors);
        }

        static void GoldShop()
        {
            // This save starts with 300 gold, as the balance checks below show.
            Start(0);
            Player.Run("click HCDeco/AddCoinsButton");
            Player.Run("frames 40");
            Assert.Equal("Gold shop", Text("HCShopPopup/PopupTitleBar/TitleText"));
            // Gold amounts and prices for the five rows, in panel order from ItemPanel1 to
            // ItemPanel5.
            string[] gold = { "140", "800", "1700", "4500", "9500" }, price = { "¥8.00", "¥28.00", "¥48.00", "¥118.00", "¥288.00" };
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(gold[i], Text("HCShopPopup/ItemPanel" + (i + 1) + "/AmounLabel"));
                Assert.Equal(price[i], Text("HCShopPopup/ItemPanel" + (i + 1) + "/CostLabel"));
            }

            // The billing service answers unpaid: the game says so and credits nothing.
            Player.Run("click HCShopPopup/ItemPanel2");
            Player.Run("frames 40");
            Assert.Equal("The purchase failed. Please try again.", Text("BannerWithText(Clone)/BannerLabel"));
            Assert.Null(Popup<HCShopPopup>());
            Assert.Equal(300, PlayerPrefs.GetInt("Gold_China_Balance"));
            Assert.Equal("300", Text("HCDeco/CoinsAmount"));
            // The failure is also logged as an error naming the product. It is checked exactly and
            // then cleared, so the final no-errors check covers only the paid purchase.
            Assert.Equal(new[] { "Error: Payments: onSinomogoPurchaseFailed: com_valnoza_ValnoZa_800gold" }, EngineHost.Errors);
            EngineHost.Errors.Clear();
            Player.Run("frames 200");

            // Paid: the row's gold is credited.
            Player.Run("click HCDeco/AddCoinsButton");
            Player.Run("frames 40");
            // answerNextPayWith makes the next payment answer SUCCESS. The earlier click, made
            // without it, failed.
            SinoMoGoPayPlugin.answerNextPayWith("SUCCESS");
            Player.Run("click HCShopPopup/ItemPanel2");
            Player.Run("frames 40");
            Assert.Equal("Thank you for your purchase!", Text("BannerWithText(Clone)/BannerLabel"));
            // 300 plus the row's 800 gives 1100, which the top panel shows with a thousands
            // separator.
            Assert.Equal(1100, PlayerPrefs.GetInt("Gold_China_Balance"));
            Assert.Equal("1,100", Text("HCDeco/CoinsAmount"));
            Assert.Empty(EngineHost.Errors);
        }

        static void SilverShop()
        {
            Start(0);
            Player.Run("click SCDeco/AddCoinsButton");
            Player.Run("frames 40");
            Assert.Equal("Silver shop", Text("SCShopPopup/PopupTitleBar/TitleText"));
            Assert.Equal("1500", Text("SCShopPopup/ItemPanel2/AmounLabel"));
            Assert.Equal("140", Text("SCShopPopup/ItemPanel2/CostLabel"));

            // Silver rows are priced in gold and confirmed through the gold confirm popup. 1500
            // silver costs 140 gold, leaving 300 - 140 = 160.
            Player.Run("click SCShopPopup/ItemPanel2");
            Player.Run("frames 40");
            Assert.Equal("140", Text("ConfirmHCPopup/MiddleButton/LabelValue"));
            Player.Run("click ConfirmHCPopup/MiddleButton");
            Player.Run("frames 40");
            Assert.Null(Popup<SCShopPopup>());
            Assert.Equal(160, PlayerPrefs.GetInt("Gold_China_Balance"));
            Assert.Equal(1500, PlayerPrefs.GetInt("Silver_Balance"));
            Assert.Equal("160", Text("HCDeco/CoinsAmount"));
            Assert.Equal("1,500", Text("SCDeco/CoinsAmount"));

            // 800 gold for the third row is more than is left: the gold shop opens, nothing changes.
            Player.Run("click SCDeco/AddCoinsButton");
            Player.Run("frames 40");
            Assert.Equal("800", Text("SCShopPopup/ItemPanel3/CostLabel"));
            Player.Run("click SCShopPopup/ItemPanel3");
            Player.Run("frames 40");
            Assert.NotNull(Popup<HCShopPopup>());
            // When the price is out of reach, no confirm popup opens and the gold shop takes its
            // place.
            Assert.Null(Popup<ConfirmHCPopup>());
            Assert.Equal(160, PlayerPrefs.GetInt("Gold_China_Balance"));
            Assert.Equal(1500, PlayerPrefs.GetInt("Silver_Balance"));
            Assert.Empty(EngineHost.Errors);
        }

        static void RoadBlockSetUp()
        {
            EngineHost.DebugBuild = true; // the tester's win key
            Start(22, "tutorial_completed_-2", 16); // the grande finale's lesson, seen at the first win
            // Level ids are one below the numbers shown: id 23 is level 24, and the block's keys
            // use that last completed id. Before the win the flag reads 0.
            Assert.Equal(0, PlayerPrefs.GetInt("roadBlock_Active_23"));
            PlayLevel(23);
            Assert.Equal(23, GameManager.instance.currentLevel.levelId);
            // W wins the level at once, using the key enabled above.
            Player.Run("key W");
            Assert.True(EngineHost.RunUntil(() => Popup<PostGamePopup>() != null, 1500));
            Assert.Equal(23, PlayerPrefs.GetInt("LevelProgression"));
            Assert.Equal(1, PlayerPrefs.GetInt("roadBlock_Active_23"));
            DateTime unlock = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("roadBlock_Time_Remaining_23")));
            // The unlock time is now plus RoadBlockMinutes (1440). The range allows for the time
            // spent getting here.
            Assert.InRange((unlock - DateTime.Now).TotalMinutes, 1439, 1440);

            Player.Run("frames 100");
            Player.Run("click PostGamePopup/NextButton");
            Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "Map", 300));
            Player.Run("frames 100");
            // The block sits on the second map view, and level 25's button now opens the road
            // block popup instead of the pre-game popup.
            Assert.NotNull(Find("MapView2(Clone).RoadBlock0"));
            Player.Run("click MapView2(Clone).Button25");
            Player.Run("frames 40");
            Assert.Null(Popup<PreGamePopup>());
            Assert.NotNull(Popup<RoadBlockPopup>());
            Assert.Empty(EngineHost.Errors);
        }

        static void RoadBlockPaid()
        {
            // 75 minutes into a 1440-minute block, 1365 minutes remain, which is 22 h 45 min. The
            // seconds that pass before the popup opens bring the display to 0 days, 22 hours, 44
            // minutes.
            Start(23, "roadBlock_Active_23", 1, "roadBlock_Time_Remaining_23", DateTime.Now.AddMinutes(1440 - 75).ToBinary().ToString());
            Player.Run("click MapView2(Clone).RoadBlock0");
            Player.Run("frames 40");
            Assert.Equal("Road block", Text("RoadBlockPopup/PopupTitleBar/TitleText"));
            Assert.Equal("Unlock for 100", Text("RoadBlockPopup/UnlockForGold/Label"));
            Assert.Equal("0", Text("RoadBlockPopup/Timer/DaysContentLabel"));
            Assert.Equal("22", Text("RoadBlockPopup/Timer/HoursContentLabel"));
            Assert.Equal("44", Text("RoadBlockPopup/Timer/MinutesContentLabel"));

            Player.Run("click RoadBlockPopup/UnlockForGold");
            Player.Run("frames 100");
            Assert.Null(Popup<RoadBlockPopup>());
            // Paying sets the flag to -1, the lifted state, and takes the 100 gold price, so 300
            // becomes 200.
            Assert.Equal(-1, PlayerPrefs.GetInt("roadBlock_Active_23"));
            Assert.Equal(200, PlayerPrefs.GetInt("Gold_China_Balance"));
            Assert.Null(Find("MapView2(Clone).RoadBlock0"));
            Player.Run("click MapView2(Clone).Button25");
            Player.Run("frames 40");
            Assert.Equal("LEVEL 25", Text("PreGamePopup/PopupTitleBar/TitleText"));
            Assert.Empty(EngineHost.Errors);
        }

        static void RoadBlockExpiry()
        {
            // Short of gold, paying sends to the gold shop and the block stays.
            Start(23, "roadBlock_Active_23", 1, "roadBlock_Time_Remaining_23", DateTime.Now.AddSeconds(8).ToBinary().ToString(),
                  "Gold_China_Balance", 50, "StartGoldAddedAmount", 300);
            Player.Run("click MapView2(Clone).RoadBlock0");
            Player.Run("frames 40");
            Player.Run("click RoadBlockPopup/UnlockForGold");
            Player.Run("frames 40");
            Assert.NotNull(Popup<HCShopPopup>());
            Assert.Equal(1, PlayerPrefs.GetInt("roadBlock_Active_23"));
            Assert.Equal(50, PlayerPrefs.GetInt("Gold_China_Balance"));

            // Its time runs out with the map open: the popups close and the way is free.
            DateTime end = DateTime.Now.AddSeconds(14);
            // Real time runs until the eight-second timer ends, for at most 14 seconds. Expiry
            // sets the flag to -1, just as paying does.
            while (PlayerPrefs.GetInt("roadBlock_Active_23") == 1 && DateTime.Now < end) { System.Threading.Thread.Sleep(100); Player.Run("frames 1"); }
            Assert.Equal(-1, PlayerPrefs.GetInt("roadBlock_Active_23"));
            Assert.Null(Popup<RoadBlockPopup>());
            Player.Run("frames 100");
            Assert.Null(Find("MapView2(Clone).RoadBlock0"));
            Player.Run("click MapView2(Clone).Button25");
            Player.Run("frames 40");
            Assert.NotNull(Popup<PreGamePopup>());
            Assert.Empty(EngineHost.Errors);
        }

        static void RoadBlockExpiredAway()
        {
            // A block whose unlock time passed a minute ago is lifted during start-up, so the map
            // has no block and level 25 opens normally.
            Start(23, "roadBlock_Active_23", 1, "roadBlock_Time_Remaining_23", Ago(1));
            Assert.Equal(-1, PlayerPrefs.GetInt("roadBlock_Active_23"));
            Assert.Null(Find("MapView2(Clone).RoadBlock0"));
            Player.Run("click MapView2(Clone).Button25");
            Player.Run("frames 40");
            Assert.Equal("LEVEL 25", Text("PreGamePopup/PopupTitleBar/TitleText"));
            Assert.Empty(EngineHost.Errors);
        }

        /// <summary>
        /// Builds a saved time the way the game saves its own: the local DateTime.Now minus the
        /// minutes, as ToBinary's long in string form.
        /// </summary>
        static string Ago(int minutes) { return DateTime.Now.AddMinutes(-minutes).ToBinary().ToString(); }

        /// <summary>
        /// The open popup of type T as PopupManager reports it, or null when none is open, as the
        /// Assert.Null checks rely on.
        /// </summary>
        static T Popup<T>() where T : PopupBase { return PopupManager.instance.getOpenPopupOfType<T>(); }
    }
}
