using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    // Boosters: the in-game ones (used from the inventory, bought with gold or silver, locked), the
    // pre-game ones with the booster reminder, and buying moves when out of moves. Each starts from
    // a saved game (inventory and balances in the prefs) on the map and plays the level it opens.
    public class BoosterTests
    {
        [Fact]
        public void EachInGameBoosterDoesItsEffectAndUsesOneFromTheInventory() { Fresh.Run(UseEach); }

        [Fact]
        public void ALockedBoosterShowsItsLevelAndAnEmptyOneIsBoughtAndUsed() { Fresh.Run(LockedAndBought); }

        [Fact]
        public void ShortOfGoldOrSilverABoosterOpensTheShopAndNothingIsDebited() { Fresh.Run(ShortOfMoney); }

        [Fact]
        public void PreGameBoostersAreBoughtOrTakenAndAppliedWhenTheLevelStarts() { Fresh.Run(PreGame); }

        [Fact]
        public void AfterFourFailsThePreGamePopupRemindsOfTheBoosters() { Fresh.Run(Reminder); }

        [Fact]
        public void OutOfMovesBuysFiveMovesForGoldOrOpensTheGoldShop() { Fresh.Run(BuyMoves); }

        // Level 107 offers all five boosters; its board has fleas at (1,1), (3,3) and (1,4).
        static void UseEach()
        {
            StartLevel(106, SeenLessons, "Gold_China_Balance", 500, "maraca", 1, "harp", 1, "drums", 1, "magicDustTriangle", 1, "trumpetCleanser", 1);
            GameConnect game = GameManager.instance.game;
            GridRectangular grid = game.getGrid();
            int turns = game.turnsLeft;
            // Each owned booster's button shows how many are left.
            for (int i = 1; i <= 5; i++) Assert.Equal("1", Text("BoosterButton" + i + "/LabelBG/Label"));

            // Maraca: four more super pieces at once, no target asked.
            int supers = Pieces().Count(t => t.super);
            Use(1);
            Assert.Equal(supers + 4, Pieces().Count(t => t.super));

            // Harp: a tap picks the piece, Yes sets off a super chorus there that collects it and
            // the pieces in a super chorus's reach (50 points each).
            Tile harp = grid.getNonEmptyTile(1, 6);
            int reached = 1 + Pieces().Count(t => harp.inRange(t.getX(), t.getY(), grid.getGridW(), grid.getGridH(), true));
            int score = GameScoreManager.totalScore;
            Player.Run("click BoosterButton2");
            Player.Run("frames 40");
            Assert.Equal("Sets off a super chorus blast around the monster you pick.", Text("BoosterPanel/Label"));
            Chain(new[] { harp }, false);
            Assert.NotNull(Find("ConsumablePointer(Clone)"));
            Use(0, "click BoosterPanel/Yes");
            Assert.Null(Find("ConsumablePointer(Clone)"));
            Assert.Equal(10, reached);
            Assert.True(GameScoreManager.totalScore >= score + reached * 50);

            // Drums: every plain piece of the tapped piece's colour is collected.
            Tile drum = Pieces().First(t => t.getSpecialBits() == 0 && t.getColorBits() == TileBase.COLOR_BITS_YELLOW);
            int yellows = Pieces().Count(t => t.getSpecialBits() == 0 && t.getColorBits() == TileBase.COLOR_BITS_YELLOW);
            int collected = GameScoreManager.collectedByType[TileBase.COLOR_BITS_YELLOW];
            Player.Run("click BoosterButton3");
            Player.Run("frames 40");
            Chain(new[] { drum }, false);
            Use(0, "click BoosterPanel/Yes");
            Assert.True(GameScoreManager.collectedByType[TileBase.COLOR_BITS_YELLOW] >= collected + yellows);

            // Magic dust triangle: dust under the tapped piece and its eight neighbours; the dust
            // takes the fleas off the piece at (1,1).
            Assert.True(grid.getNonEmptyTile(1, 1).specialMatches(TileBase.SPECIAL_BITS_FLEA));
            Player.Run("click BoosterButton4");
            Player.Run("frames 40");
            Chain(new[] { grid.getNonEmptyTile(1, 1) }, false);
            Use(0, "click BoosterPanel/Yes");
            for (int x = 0; x <= 2; x++)
                for (int y = 0; y <= 2; y++) Assert.Equal(TileBase.BG_BITS_MAGIC_DUST, grid.getCellBG(x, y).type);
            Assert.False(grid.getNonEmptyTile(1, 1).specialMatches(TileBase.SPECIAL_BITS_FLEA));

            // Trumpet cleanser: all fleas left are blown off, no target asked.
            Assert.Contains(Pieces(), t => t.specialMatches(TileBase.SPECIAL_BITS_FLEA));
            Use(5);
            Assert.DoesNotContain(Pieces(), t => t.specialMatches(TileBase.SPECIAL_BITS_FLEA));

            // Boosters cost no move; each used one is gone from the saved inventory and its button
            // offers to buy one.
            Assert.Equal(turns, game.turnsLeft);
            foreach (string id in new[] { "maraca", "harp", "drums", "magicDustTriangle", "trumpetCleanser" })
                Assert.Equal(0, PlayerPrefs.GetInt(id, -1));
            for (int i = 1; i <= 5; i++) Assert.NotNull(Find("BoosterButton" + i + "/LabelBG/Plus"));

            // With none left, a harp is bought for 30 gold and goes straight to picking its piece.
            score = GameScoreManager.totalScore;
            Player.Run("click BoosterButton2");
            Player.Run("frames 30");
            Assert.Equal("Harp", Text("ConfirmHCPopup/PopupTitleBar/TitleText"));
            Assert.Equal("30", Text("ConfirmHCPopup/MiddleButton/LabelValue"));
            Player.Run("click ConfirmHCPopup/MiddleButton");
            Player.Run("frames 40");
            Assert.Equal(470, PlayerPrefs.GetInt("Gold_China_Balance"));
            Assert.Equal(1, PlayerPrefs.GetInt("harp"));
            Chain(new[] { grid.getNonEmptyTile(3, 4) }, false);
            Use(0, "click BoosterPanel/Yes");
            Assert.True(GameScoreManager.totalScore > score);
            Assert.Equal(0, PlayerPrefs.GetInt("harp"));
            Assert.Empty(EngineHost.Errors);
        }

        // Level 10: the maraca (from level 7) is open, the harp waits for level 19.
        static void LockedAndBought()
        {
            StartLevel(9, SeenLessons, "Gold_China_Balance", 500, "Silver_Balance", 500, "achievement_consu1", 1);
            Assert.NotNull(Find("BoosterButton2/LockOverlay"));
            Player.Run("click BoosterButton2");
            Player.Run("frames 20");
            Assert.Equal("Unlocks at level 19", Text("BoosterButton2/LockedConsuPopper(Clone)/Label"));
            Assert.False(PopupManager.instance.isPopupOpen());
            Assert.Equal(GameConnect.GameState.STATE_CONNECT, GameManager.instance.game.getState());
            Player.Run("frames 100");
            Assert.Null(Find("LockedConsuPopper(Clone)"));

            // None owned: the maraca is sold for silver, then used at once.
            int supers = Pieces().Count(t => t.super);
            Player.Run("click BoosterButton1");
            Player.Run("frames 30");
            Assert.Equal("Maraca", Text("ConfirmSCPopup/PopupTitleBar/TitleText"));
            Assert.Equal("400", Text("ConfirmSCPopup/MiddleButton/LabelValue"));
            Use(0, "click ConfirmSCPopup/MiddleButton");
            Assert.Equal(supers + 4, Pieces().Count(t => t.super));
            Assert.Equal(100, PlayerPrefs.GetInt("Silver_Balance"));
            Assert.Equal(500, PlayerPrefs.GetInt("Gold_China_Balance"));
            Assert.Equal(0, PlayerPrefs.GetInt("maraca", -1));
            Assert.Empty(EngineHost.Errors);
        }

        // Level 22: the harp costs 30 gold, the maraca 400 silver.
        static void ShortOfMoney()
        {
            StartLevel(21, SeenLessons, "Gold_China_Balance", 20, "Silver_Balance", 399);
            Player.Run("click BoosterButton2");
            Player.Run("frames 30");
            Assert.Equal("30", Text("ConfirmHCPopup/MiddleButton/LabelValue"));
            Player.Run("click ConfirmHCPopup/MiddleButton");
            Player.Run("frames 30");
            Assert.NotNull(PopupManager.instance.getOpenPopupOfType<HCShopPopup>());
            Assert.Equal(20, PlayerPrefs.GetInt("Gold_China_Balance"));
            Assert.Equal(0, PlayerPrefs.GetInt("harp", -1));
            Player.Run("click HCShopPopup/CloseButton");
            Player.Run("frames 30");
            Player.Run("click ConfirmHCPopup/CloseButton");
            Player.Run("frames 30");
            Assert.False(PopupManager.instance.isPopupOpen());

            Player.Run("click BoosterButton1");
            Player.Run("frames 30");
            Player.Run("click ConfirmSCPopup/MiddleButton");
            Player.Run("frames 30");
            Assert.NotNull(PopupManager.instance.getOpenPopupOfType<SCShopPopup>());
            Assert.Equal(399, PlayerPrefs.GetInt("Silver_Balance"));
            Assert.Equal(0, PlayerPrefs.GetInt("maraca", -1));
            Assert.Equal(GameConnect.GameState.STATE_CONNECT, GameManager.instance.game.getState());
            Assert.Empty(EngineHost.Errors);
        }

        // Level 42 offers grow (300 silver), extra moves (70 gold, one owned) and happees (50 gold).
        static void PreGame()
        {
            OpenLevel(41, SeenLessons, "Gold_China_Balance", 500, "Silver_Balance", 500, "extraMoves", 1,
                      "achievement_booster1", 1, "achievement_booster2", 1);
            Assert.NotNull(Find("PreGamePopup/Booster1/LabelBG/Plus"));
            Assert.NotNull(Find("PreGamePopup/Booster3/Highlight"));
            Player.Run("click PreGamePopup/Booster5");
            Player.Run("frames 30");
            Assert.Equal("Happees", Text("ConfirmHCPopup/PopupTitleBar/TitleText"));
            Player.Run("click ConfirmHCPopup/MiddleButton");
            Player.Run("frames 30");
            Player.Run("click PreGamePopup/Booster1");
            Player.Run("frames 30");
            Assert.Equal("300", Text("ConfirmSCPopup/MiddleButton/LabelValue"));
            Player.Run("click ConfirmSCPopup/MiddleButton");
            Player.Run("frames 30");
            Assert.Equal(450, PlayerPrefs.GetInt("Gold_China_Balance"));
            Assert.Equal(200, PlayerPrefs.GetInt("Silver_Balance"));
            Assert.Equal(1, PlayerPrefs.GetInt("happees"));
            Assert.Equal(1, PlayerPrefs.GetInt("grow"));

            // Play takes every booster held into the level: four super pieces, four happees more
            // than the level's own, five more moves once their icons have shown.
            LevelInfo info = GeneralManager.getLevelInfo(41);
            int happees = new Level(info).tiles.Count(t => t != null && (t._Special & TileBase.SPECIAL_BITS_HAPPEE) != 0);
            Player.Run("click PreGamePopup/PlayButton");
            Assert.True(EngineHost.RunUntil(() => GameManager.instance != null && GameManager.instance.game != null
                && GameManager.instance.game.getState() == GameConnect.GameState.STATE_CONNECT, 400));
            Assert.Equal(4, Pieces().Count(t => t.super));
            Assert.Equal(happees + 4, Pieces().Count(t => t.specialMatches(TileBase.SPECIAL_BITS_HAPPEE)));
            Assert.True(EngineHost.RunUntil(() => GameManager.instance.game.turnsLeft == info.MovesRemaining + 5, 300));
            Assert.Equal((info.MovesRemaining + 5).ToString(), Text("TurnsValueLabel"));
            foreach (string id in new[] { "grow", "extraMoves", "happees" }) Assert.Equal(0, PlayerPrefs.GetInt(id, -1));
            Assert.Empty(EngineHost.Errors);
        }

        static void Reminder()
        {
            OpenLevel(41, SeenLessons, "LevelFailed41", 4);
            Assert.Equal("Boosters", Text("BoosterReminderPopup/PopupTitleBar/TitleText"));
            Assert.Equal("Pick a booster before you start to make this level easier.", Text("BoosterReminderPopup/Bevel/DescText"));
            Assert.Equal(0, PlayerPrefs.GetInt("LevelFailed41", -1));
            Player.Run("click BoosterReminderPopup/MiddleButton");
            Player.Run("frames 30");
            Assert.Null(PopupManager.instance.getOpenPopupOfType<BoosterReminderPopup>());
            Assert.NotNull(PopupManager.instance.getOpenPopupOfType<PreGamePopup>());

            // Three fails are not enough.
            Player.Run("click PreGamePopup/CloseButton");
            Player.Run("frames 30");
            PlayerPrefs.SetInt("LevelFailed41", 3);
            Player.Run("click " + MapButton(41));
            Player.Run("frames 30");
            Assert.Null(PopupManager.instance.getOpenPopupOfType<BoosterReminderPopup>());
            Assert.Equal(3, PlayerPrefs.GetInt("LevelFailed41"));
            Assert.Empty(EngineHost.Errors);
        }

        // Level 43: the last move is reached through the game's own turn counter.
        static void BuyMoves()
        {
            StartLevel(42, SeenLessons, "Gold_China_Balance", 200);
            GameConnect game = GameManager.instance.game;
            game.addTurns(1 - game.turnsLeft);
            Chain(FindChain(c => true), false);
            Assert.True(EngineHost.RunUntil(() => PopupManager.instance.getOpenPopupOfType<OutOfMovesPopup>() != null, 400));
            Player.Run("frames 30");
            Assert.Equal("0", Text("TurnsValueLabel"));
            Player.Run("click OutOfMovesPopup/BuyButton");
            Player.Run("frames 30");
            Assert.False(PopupManager.instance.isPopupOpen());
            Assert.Equal(90, PlayerPrefs.GetInt("Gold_China_Balance"));
            Assert.Equal("5", Text("TurnsValueLabel"));
            Assert.Equal(GameConnect.GameState.STATE_CONNECT, game.getState());
            Assert.Equal(0, PlayerPrefs.GetInt("LevelFailed42"));

            // Play goes on; out of moves again with 90 gold, the gold shop opens and nothing is debited.
            Chain(FindChain(c => true), false);
            Assert.Equal(4, game.turnsLeft);
            Assert.True(EngineHost.RunUntil(() => game.getState() == GameConnect.GameState.STATE_CONNECT, 400));
            game.addTurns(1 - game.turnsLeft);
            Chain(FindChain(c => true), false);
            Assert.True(EngineHost.RunUntil(() => PopupManager.instance.getOpenPopupOfType<OutOfMovesPopup>() != null, 400));
            Player.Run("frames 30");
            Player.Run("click OutOfMovesPopup/BuyButton");
            Player.Run("frames 30");
            Assert.NotNull(PopupManager.instance.getOpenPopupOfType<HCShopPopup>());
            Assert.NotNull(PopupManager.instance.getOpenPopupOfType<OutOfMovesPopup>());
            Assert.Equal(90, PlayerPrefs.GetInt("Gold_China_Balance"));
            Assert.Equal(0, game.turnsLeft);
            Assert.Empty(EngineHost.Errors);
        }

        // Uses booster button n (0: the click given) and waits until the board takes chains again.
        static void Use(int n, string click = null)
        {
            Player.Run(click ?? "click BoosterButton" + n);
            GameConnect game = GameManager.instance.game;
            Assert.True(EngineHost.RunUntil(() => game.getState() == GameConnect.GameState.STATE_CONNECT && !SuperifyIcon.active, 400));
            Player.Run("frames 30");
        }
    }
}
