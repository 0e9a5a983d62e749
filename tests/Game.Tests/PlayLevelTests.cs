using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    // Playing level 1 from a first launch: its tutorial, chains, the win, running out of moves, refused
    // chains. Each job starts in a fresh domain (Fresh.Run), as the program does, with prefs in memory.
    public class PlayLevelTests
    {
        [Fact]
        public void FirstLaunchPlaysLevelOneWithItsTutorialToTheWin() { Fresh.Run(WinLevelOne); }

        [Fact]
        public void NoMovesLeftOffersMovesAndDecliningLosesAHeart() { Fresh.Run(RunOutOfMoves); }

        [Fact]
        public void ShortOrMixedChainsAreRefusedAndCostNoMove() { Fresh.Run(RefuseChains); }

        static void WinLevelOne()
        {
            StartAndPlayTutorial();
            GameConnect game = GameManager.instance.game;
            for (int i = 0; i < 5 && !GameScoreManager.gameWon; i++) Chain(FindChain(c => c == TileBase.COLOR_BITS_RED));
            Assert.True(GameScoreManager.gameWon);

            // The grande finale: its tutorial stops the game until the guide's bubble is tapped.
            Assert.True(EngineHost.RunUntil(() => Find("BannerGrandeFinal(Clone)") != null, 100));
            Assert.Equal("GRANDE FINALE!", Text("BannerGrandeFinal(Clone)/BannerLabel"));
            Assert.True(EngineHost.RunUntil(() => Find("TutorialInstructor(Clone)/Bubble") != null, 300));
            int movesLeft = game.turnsLeft, scoreBefore = GameScoreManager.totalScore;
            Player.Run("click TutorialInstructor(Clone)/Bubble");
            Assert.True(EngineHost.RunUntil(() => Find("BannerWithText(Clone)") != null, 1500));
            Assert.Equal("Level complete!", Text("BannerWithText(Clone)/BannerLabel"));
            Assert.Equal("0", Text("TurnsValueLabel"));
            Assert.True(GameScoreManager.totalScore > scoreBefore + movesLeft * 100);

            Assert.True(EngineHost.RunUntil(() => Find("PostGamePopup") != null, 300));
            Player.Run("frames 150");
            int score = GameScoreManager.totalScore;
            Assert.Equal("Level complete!", Text("PostGamePopup/ResultLabel"));
            Assert.Equal(score.ToString(), Text("ScoreLabelValuePopup"));
            Assert.Equal(3, GeneralManager.checkStarsForScore(GeneralManager.getLevelInfo(0), score));
            foreach (string star in new[] { "Star1", "Star2", "Star3" })
                Assert.Equal(Vector3.one, Find("PostGamePopup/Stars/" + star).transform.localScale);
            Assert.Equal(0, PlayerPrefs.GetInt("LevelProgression", -1));
            Assert.Equal(score, PlayerPrefs.GetInt("LevelHighScore0"));
            Assert.Empty(EngineHost.Errors);
        }

        static void RunOutOfMoves()
        {
            StartAndPlayTutorial();
            GameConnect game = GameManager.instance.game;
            // Level 1's board fills with red, its goal colour, so the last move is reached through the
            // game's own turn counter rather than by 17 more chains of other colours.
            game.addTurns(1 - game.turnsLeft);
            Chain(FindChain(c => c != TileBase.COLOR_BITS_RED));
            Assert.Equal(0, game.turnsLeft);
            Assert.False(GameScoreManager.gameWon);

            Assert.True(EngineHost.RunUntil(() => Find("OutOfMovesPopup") != null, 300));
            Player.Run("frames 30");
            Assert.Equal("Out of moves", Text("OutOfMovesPopup/PopupTitleBarNormal/TitleTextNormal"));
            Assert.Equal("110", Text("OutOfMovesPopup/BuyButton/LabelTwo"));
            Assert.Equal(5, HeartManager.instance.getHeartsRemaining());

            Player.Run("click OutOfMovesPopup/CloseButton");
            Assert.True(EngineHost.RunUntil(() => Find("PostGamePopup") != null, 100));
            Player.Run("frames 60");
            Assert.Equal("Out of moves!", Text("PostGamePopup/ResultLabel"));
            Assert.Equal(4, HeartManager.instance.getHeartsRemaining());
            Assert.Equal(4, PlayerPrefs.GetInt("player_heart_amount"));
            Assert.Equal(1, PlayerPrefs.GetInt("LevelFailed0"));
            Assert.Equal(-1, PlayerPrefs.GetInt("LevelProgression", -1));
            Assert.Empty(EngineHost.Errors);
        }

        static void RefuseChains()
        {
            StartAndPlayTutorial();
            GameConnect game = GameManager.instance.game;
            Assert.Equal(18, game.turnsLeft);

            // Two tiles of one colour, then three tiles not all of one colour.
            List<Tile> pair = FindChain(c => true, 2);
            Chain(pair);
            List<Tile> mixed = FindChain(c => true, 3, oneColour: false);
            Chain(mixed);
            Assert.Equal(18, game.turnsLeft);
            Assert.Equal("18", Text("TurnsValueLabel"));
            Assert.Equal("7/10", Text("ObjectiveCount1/Label"));
            Assert.Same(pair[0], game.getGrid().getNonEmptyTile(pair[0].getX(), pair[0].getY()));

            // A chain of three of one colour is taken.
            Chain(FindChain(c => c != TileBase.COLOR_BITS_RED));
            Assert.Equal("17", Text("TurnsValueLabel"));
            Assert.Empty(EngineHost.Errors);
        }

        // The first launch goes straight into level 1, whose tutorial has the player draw two red chains.
        static void StartAndPlayTutorial()
        {
            EngineHost.PlayerPrefsPath = null;
            EngineHost.LogToConsole = false;
            Player.Boot();
            Assert.True(EngineHost.RunUntil(() => Find("TutorialInstructor(Clone)") != null, 300));
            Player.Run("frames 30");
            Assert.Equal("GameMode", Application.loadedLevelName);
            Assert.Equal("Drag to connect monsters of the same colour!", Text("TutorialInstructor(Clone)/Bubble/Label"));
            Assert.Equal("tutorial_hand", Find("TutorialGridParent").GetComponentInChildren<UISprite>().spriteName);
            Assert.Equal("20", Text("TurnsValueLabel"));

            GridRectangular grid = GameManager.instance.game.getGrid();
            Tile above = grid.getNonEmptyTile(2, 3);
            Chain(Cells(2, 2, 3, 3, 4, 4));
            Assert.Equal("19", Text("TurnsValueLabel"));
            Assert.Equal("3/10", Text("ObjectiveCount1/Label"));
            Assert.Equal(300, GameScoreManager.totalScore);
            // The chain's cells are filled again: the red above (2,2) has dropped into it.
            Assert.Same(above, grid.getNonEmptyTile(2, 2));
            Assert.All(grid.getTiles(), t => Assert.NotNull(t));
            Assert.NotNull(Find("TutorialPointer(Clone)"));
            Player.Run("frames 50");
            Player.Run("drag 320,900");
            Chain(Cells(1, 2, 2, 2, 3, 1, 4, 1));
            Assert.Equal("7/10", Text("ObjectiveCount1/Label"));
            Player.Run("frames 50");
            Player.Run("drag 320,900");
            Player.Run("frames 30");
            Assert.Null(Find("TutorialInstructor(Clone)"));
        }
    }
}
