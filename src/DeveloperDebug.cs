/*
 * Developer cheat behaviour whose public fields are set in the inspector. Update maps single key
 * releases to cheats such as coin grants, heart changes, popups and a prefs wipe. Context-menu
 * entries trigger game-state cheats like shuffle, grande finale, a forced win and boss damage. The
 * static instance is whichever copy ran Awake last.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class DeveloperDebug : MonoBehaviour
{

        #region STATIC VARS
        private static DeveloperDebug _Instance;
        #endregion

        #region VARS
        public int _CheatProgressionToLevel = -1;
        public int _StraightToLevel = 5;
        public bool _DisableTutorials = false;
        public bool _StraightToLevelOn = false;
        public bool _SkipMapOnFirstLaunch = true;
        public bool _DelPrefsOnStart = false;
        public int _TotemChargeLevels = 5;
        public bool _AirplaneModeEditor = false;
        public EditorDateTimeDrawer _DebugDailyRewardDate;
        #endregion




        void Awake()
        {
                _Instance = this;
        }

        void Update()
        {
               // The else-if chain handles at most one key per frame, checked in the order B, I,
               // R, O, P, A, S, F, H, N, E.
               if (Input.GetKeyUp(KeyCode.B))
               {
                       GeneralManager.instance.xCodeSimulateButtonClick("MiddleButton");
               }
               else 
                if (Input.GetKeyUp(KeyCode.I))
               {
                       GeneralManager.instance.xCodeMonkeyCaller("UI Root,addCoinsClick");
               }
               else
                if (Input.GetKeyUp(KeyCode.R))
               {
                       HeartManager.instance.cheatRoadBlock();
               }
               else
                if (Input.GetKeyUp(KeyCode.O))
               {
                       HeartManager.instance.cheatLostHeart();
               }
               else
                if (Input.GetKeyUp(KeyCode.P))
               {
                       deleteAll();
               }
               else
                if (Input.GetKeyUp(KeyCode.A))
               {
                       GeneralManager.tryOpenProgressRewards();
               }
               else
                if (Input.GetKeyUp(KeyCode.S))
               {
                       GeneralManager.openCheatDailyRewards();
               }
               else
                if (Input.GetKeyUp(KeyCode.F))
               {
                       GeneralManager.tryOpenSocialPopup(false);
               }
               else
                if (Input.GetKeyUp(KeyCode.H))
               {
                       GeneralManager.openHeartShop(false);
               }
               else
                if (Input.GetKeyUp(KeyCode.N))
               {
                       // This key only flips the field and calls nothing else.
                       _AirplaneModeEditor = !_AirplaneModeEditor;
               }
               else
                if (Input.GetKeyUp(KeyCode.E))
               {
                       PopupManager.instance.openPopup<InvitePopup>("Popups/InvitePopup");
               }
        }

        public static DeveloperDebug instance { get { return _Instance; } }

        [ContextMenu("Delete PREFS All")]
        public static void deleteAll()
        {
                // Wipes every PlayerPrefs key, including the images DynamicWWWImage caches there.
                PlayerPrefs.DeleteAll();
        }

        [ContextMenu("Reset Tutorials")]
        public void resetTutorials()
        {
                TutorialModule.resetAll();
        }


        [ContextMenu("GRANDE")]
        public void startGFcheat()
        {
                GameManager.instance.game.startGrandeFinale();
        }

        [ContextMenu("HINT")]
        public void hintTest()
        {
                GameManager.instance.game.showHint();
        }

        [ContextMenu("SHUFFLE")]
        public void startShuffleCheat()
        {
                // Only this cheat checks that a game is running; with none it does nothing, while
                // the other game cheats dereference GameManager directly.
                if (GameManager.instance != null && GameManager.instance.game != null)
                {
                        GameManager.instance.game.changeState(GameConnect.GameState.STATE_SHUFFLE);
                }
        }


        [ContextMenu("Achievement and shuffle")]
        public void giveRewards()
        {
                AchievementsPopper popper = GameObject.Instantiate(Resources.Load<AchievementsPopper>("AchievementPopper")) as AchievementsPopper;
                // Uses the first achievement in config; this throws if the achievement list is
                // empty.
                popper.setReward(Config.Instance.AchievementsManager.All[0],300,50,3);
                // Invoke resolves the method by its name string after 0.5 seconds, so renaming
                // startShuffleCheat stops the shuffle without a compile error.
                Invoke("startShuffleCheat", 0.5f);
        }
        
        [ContextMenu("Fake Progression with Cheat Progression To Level")]
        void setFakePprogression()
        {
                // Stores one below the target level, so a target of 12 records level 11 as
                // completed, then reloads the scene to apply it.
                GeneralManager.lastCompletedLevelID = _CheatProgressionToLevel-1;
                SceneLoader.reloadScene();
        }

        [ContextMenu("GAME WON")]
        void cheatEndGame()
        {
                // gameWon is set both before and after setEnded, so it is true once the call
                // returns whatever setEnded does to it.
                GameScoreManager.gameWon = true;
                GameManager.instance.game.setEnded();

                GameScoreManager.gameWon = true;
        }

        [ContextMenu("boss health -100")]
        public void bossHealthHack()
        {
                GameManager.instance.game.bossTile.reduceHealth(100);
        }

}
