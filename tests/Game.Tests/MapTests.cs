/*
 * Checks that a save with level 1 won boots onto the map with level 2's button open and level 3's
 * still grey, and that tapping level 2 and then Play loads the game scene on that level. Start
 * from Play writes the saved prefs, boots and waits on the map; Fresh.Run gives the job its own
 * domain.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    // Entering the map on a later start and starting the next level from it.
    public class MapTests
    {
        [Fact]
        public void NextStartOpensTheMapWithLevel2OpenAndPlayStartsIt() { Fresh.Run(NextStart); }

        static void NextStart()
        {
            // The saved game once level 1 has been won.
            Start(0);
            Assert.Equal("Map", Application.loadedLevelName);
            GameObject level2 = GameObject.Find("MapView1(Clone).Button2");
            Assert.Equal("level_blue_01", level2.GetComponent<UISprite>().spriteName);
            Assert.Equal("2", level2.transform.Find("Label").GetComponent<UILabel>().text);
            Assert.Equal("level_grey_01", GameObject.Find("MapView1(Clone).Button3").GetComponent<UISprite>().spriteName);
            Assert.Empty(EngineHost.Errors);

            Player.Run("click MapView1(Clone).Button2");
            Player.Run("frames 20");
            Assert.NotNull(PopupManager.instance.getOpenPopupOfType<PreGamePopup>());
            Assert.Equal("LEVEL 2", GameObject.Find("PreGamePopup/PopupTitleBar/TitleText").GetComponent<UILabel>().text);

            Player.Run("click PreGamePopup/PlayButton");
            // Level ids count from zero, so the button and title "2" start id 1, matching
            // Play.MapButton's Button(levelId + 1).
            Assert.Equal(1, GeneralManager.instance.levelIDToStart);
            Assert.True(EngineHost.RunUntil(() => GameManager.instance != null, 100));
            Assert.Equal("GameMode", Application.loadedLevelName);
            Assert.Equal(1, GameManager.instance.currentLevel.levelId);
            Player.Run("frames 30");
            Assert.Empty(EngineHost.Errors);
        }
    }
}
