using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    // Settings, local notifications, quitting and the rate prompt, and the developer tools. Each job runs
    // from a saved game in a temp prefs file, in a fresh domain, as the start runs it.
    public class SettingsAndToolsTests
    {
        [Fact]
        public void SoundTogglesLastToTheNextStartAndLeavingALevelAsksAndCostsAHeart() { Fresh.Run(Settings); }

        [Fact]
        public void PausingSchedulesHeartsFullNotPlayedAndRoadBlockNotifications() { Fresh.Run(Notifications); }

        [Fact]
        public void ABossWinLogsTheRatePromptAndBackOnTheMapAsksThenQuits() { Fresh.Run(RateAndQuit); }

        [Fact]
        public void DebugBuildCheatWindowKeysAndInGameCheatsWork() { Fresh.Run(DeveloperTools); }

        static void Settings()
        {
            Start(0);
            // On the map the side bar's music toggle mutes the music (FMOD's MuteMSX parameter).
            Player.Run("click SettingsContainer");
            Player.Run("frames 15");
            Player.Run("click SettingsContainer/SideBar/MusicButton");
            Assert.Equal(0f, MuteMSX());
            Assert.Equal(0, PlayerPrefs.GetInt("musicon", 1));
            Player.Run("click SettingsContainer");

            PlayLevel(1);
            Assert.Null(GameObject.Find("WinCheatButton"));
            Player.Run("click SettingsPopupButton");
            Player.Run("frames 30");
            Assert.Equal("1.0.0", Text("SettingsPopup/VersionLabel"));
            // Its icons show the saved state from the start: music struck through, sounds not.
            Shown("SettingsPopup/SoundsBevel/MusicButton/MusicStrike");
            Assert.Null(Find("SettingsPopup/SoundsBevel/SFXButton/SFXStrike"));
            // A tap turns music on and clears the popup's own strike, not the side bar's of the same name.
            Player.Run("click SettingsPopup/SoundsBevel/MusicButton");
            Assert.Equal(1, PlayerPrefs.GetInt("musicon"));
            Assert.Null(Find("SettingsPopup/SoundsBevel/MusicButton/MusicStrike"));
            Shown("BottomLeftAnchor/SettingsButton/SideBar/MusicButton/MusicStrike");
            Player.Run("click SettingsPopup/SoundsBevel/MusicButton");
            Player.Run("click SettingsPopup/SoundsBevel/SFXButton");
            Assert.Equal(0, PlayerPrefs.GetInt("sfxon", 1));

            Player.Run("click SettingsPopup/ReplayButton");
            Player.Run("frames 30");
            Assert.Equal("Restart level?", Text("QuitLevelPopup/PopupTitleBar/TitleText"));
            Player.Run("click QuitLevelPopup/RightButton");
            Assert.Equal(4, HeartManager.instance.getHeartsRemaining());
            Assert.True(EngineHost.RunUntil(() => GameObject.Find("PreGamePopup/PlayButton") != null, 100));
            Player.Run("click PreGamePopup/PlayButton");
            Player.Run("frames 200");

            Player.Run("click SettingsPopupButton");
            Player.Run("frames 30");
            Player.Run("click SettingsPopup/ReturnButton");
            Player.Run("frames 30");
            Assert.Equal("Leave level?", Text("QuitLevelPopup/PopupTitleBar/TitleText"));
            Player.Run("click QuitLevelPopup/LeftButton");
            Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "Map", 100));
            Assert.Equal(3, PlayerPrefs.GetInt("player_heart_amount"));
            Assert.Empty(EngineHost.Errors);

            // The next start keeps both off.
            Player.Boot();
            Player.Run("frames 100");
            Assert.False(GameSettings.MusicOn);
            Assert.False(GameSettings.SFXOn);
            Assert.Equal(0f, MuteMSX());
            Assert.False(GameObject.Find("SettingsContainer/SideBar/MusicButton").GetComponent<UIToggle>().value);
            Shown("SettingsContainer/SideBar/MusicButton/MusicStrike");
            Shown("SettingsContainer/SideBar/SFXButton/SFXStrike");
            Assert.Empty(EngineHost.Errors);
        }

        static void Notifications()
        {
            // Three hearts, the last lost 10 minutes ago (30 minutes each), at the road block before level 25
            // with an hour to go.
            Start(23, "player_heart_amount", 3, "player_heart_timeStamp", DateTime.Now.AddMinutes(-10).ToBinary(),
                  "roadBlock_Active_23", 1, "roadBlock_Time_Remaining_23", DateTime.Now.AddHours(1).ToBinary());
            Player.Run("pause");
            Player.Run("resume");
            var scheduled = NotificationsPlugin.Scheduled;
            // Hearts full, not played for 3 and 7 days, road block lifted.
            Assert.Equal(new[] { 0, 3, 4, 1 }, new System.Collections.Generic.List<Notification>(scheduled).ConvertAll(n => n.type));
            Assert.InRange(scheduled[0].SecondsFromNow, 2900, 3000);
            Assert.Equal("Your hearts are full again. Come and play!", scheduled[0].Message);
            Assert.Equal(3 * 86400, scheduled[1].SecondsFromNow);
            Assert.Equal(7 * 86400, scheduled[2].SecondsFromNow);
            Assert.InRange(scheduled[3].SecondsFromNow, 3500, 3600);
            Assert.Equal("New levels are unlocked. Come and play!", scheduled[3].Message);
            Assert.Empty(EngineHost.Errors);
        }

        static void RateAndQuit()
        {
            EngineHost.DebugBuild = true;
            var log = new System.IO.StringWriter();
            System.Console.SetOut(log);
            Start(6);
            // Level 8 is a boss level; the debug key W wins it.
            Player.Run("click MapView1(Clone).Button8");
            Player.Run("frames 20");
            Player.Run("click PreGamePopup/PlayButton");
            Assert.True(EngineHost.RunUntil(() => GameManager.instance != null, 100));
            Player.Run("frames 200");
            Assert.True(GameManager.instance.game.isBossLevel());
            Player.Run("key W");
            Assert.True(EngineHost.RunUntil(() => GameObject.Find("PostGamePopup/CloseButton") != null, 600));
            Player.Run("frames 30");
            Assert.Contains("UniRate: event #1 (may prompt: Rate the game)", log.ToString());
            Assert.Equal(7, PlayerPrefs.GetInt("LevelProgression"));
            Player.Run("click PostGamePopup/CloseButton");
            Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "Map", 200));
            Player.Run("frames 100");

            Player.Run("key Escape");
            Player.Run("frames 30");
            Assert.Equal("Quit game?", Text("QuitGamePopup/PopupTitleBar/TitleText"));
            Player.Run("click QuitGamePopup/LeftButton");
            Player.Run("frames 30");
            Assert.Null(GameObject.Find("QuitGamePopup"));
            Player.Run("key Escape");
            Player.Run("frames 30");
            Player.Run("click QuitGamePopup/RightButton");
            Assert.True(EngineHost.IsQuitting);
            Assert.Empty(EngineHost.Errors);
        }

        static void DeveloperTools()
        {
            EngineHost.DebugBuild = true;
            Start(0);
            // DeveloperDebug's keys on the map: H opens the heart shop, R a road block, O loses a heart.
            Player.Run("key H");
            Player.Run("frames 30");
            Assert.NotNull(PopupManager.instance.getOpenPopupOfType<GetHeartsPopup>());
            Player.Run("key Escape");
            Player.Run("frames 30");
            Player.Run("key R");
            Player.Run("frames 30");
            Assert.NotNull(PopupManager.instance.getOpenPopupOfType<RoadBlockPopup>());
            Assert.Equal(1, PlayerPrefs.GetInt("roadBlock_Active_0"));
            Player.Run("key Escape");
            Player.Run("frames 30");
            Player.Run("key O");
            Assert.Equal(4, PlayerPrefs.GetInt("player_heart_amount"));
            // E opens the invite popup. Online with nobody logged in, it asks to connect and hides the invite
            // button; offline, the connection is lost and the connect button hides too.
            Player.Run("key E");
            Player.Run("frames 30");
            Assert.Equal("Connect to Facebook to see your friends.", Text("InvitePopup/NoConnectionLabel"));
            Shown("InvitePopup/FBConnectButton");
            Assert.Null(Find("InvitePopup/ActionButton"));
            Player.Run("click InvitePopup/CloseButton");
            Player.Run("frames 30");
            Assert.Null(Find("InvitePopup"));
            EngineHost.InternetReachability = NetworkReachability.NotReachable;
            Player.Run("key E");
            Player.Run("frames 30");
            Assert.Equal("Connection lost. Please check your internet connection.", Text("InvitePopup/NoConnectionLabel"));
            Assert.Null(Find("InvitePopup/FBConnectButton"));
            Player.Run("click InvitePopup/CloseButton");
            Player.Run("frames 30");
            EngineHost.InternetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            Assert.Empty(EngineHost.Errors);

            // In a level: A gives a move, M unlocks the map up to level 40, the win-cheat button wins.
            PlayLevel(1);
            int turns = GameManager.instance.game.turnsLeft;
            Player.Run("key A");
            Assert.Equal(turns + 1, GameManager.instance.game.turnsLeft);
            Player.Run("key M");
            Assert.Equal(39, PlayerPrefs.GetInt("LevelProgression"));
            Player.Run("click WinCheatButton");
            Assert.True(GameScoreManager.gameWon);
            Assert.True(EngineHost.RunUntil(() => GameObject.Find("TutorialInstructor(Clone)/Bubble") != null, 300));
            Player.Run("click TutorialInstructor(Clone)/Bubble");
            Assert.True(EngineHost.RunUntil(() => GameObject.Find("PostGamePopup/CloseButton") != null, 600));
            Player.Run("frames 30");
            Player.Run("click PostGamePopup/CloseButton");
            Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "Map", 200));
            Player.Run("frames 100");
            Assert.Equal("level_blue_01", GameObject.Find("MapView3(Clone).Button41").GetComponent<UISprite>().spriteName);

            // The cheat window's buttons.
            Player.Run("click CheatsButton");
            Player.Run("gui UNLOCK ALL LEVELS");
            Player.Run("frames 100");
            Assert.Equal("Map", Application.loadedLevelName);
            int last = int.Parse(com.valnoza.config.generated.Config.Instance.TuningManager.All[0].LastLevelID);
            Assert.Equal(last, PlayerPrefs.GetInt("LevelProgression"));
            Assert.Equal(100, PlayerPrefs.GetInt("LevelHighScore" + last));
            Player.Run("gui NEXT LANGUAGE");
            Player.Run("frames 100");
            Assert.Equal(TextManager.LANGUAGE.ZH, TextManager.CURRENT_LANGUAGE);
            Player.Run("gui PREV LANGUAGE");
            Player.Run("frames 100");
            Assert.Equal(TextManager.LANGUAGE.EN, TextManager.CURRENT_LANGUAGE);
            Player.Run("gui DELETE ALL DATA");
            Assert.False(PlayerPrefs.HasKey("LevelProgression"));
            Player.Run("gui CLOSE");

            // P deletes the prefs too.
            Player.Run("key O");
            Assert.True(PlayerPrefs.HasKey("player_heart_amount"));
            Player.Run("key P");
            Assert.False(PlayerPrefs.HasKey("player_heart_amount"));
            Assert.Empty(EngineHost.Errors);
        }

        // The value last set on FMOD's MuteMSX parameter (the stand-in keeps it in a private field).
        static float MuteMSX()
        {
            return (float)typeof(FMOD.Studio.ParameterInstance).GetField("_Value", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AudioManager.MuteMSX);
        }
    }
}
