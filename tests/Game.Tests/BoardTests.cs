using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    // Boss and super-grumpy battles, the specials on the board and the level tutorials. Each starts
    // from a saved game on the map (the level before done, level 1's grande finale lesson seen) and
    // plays the level its button opens. Board cell (x,y) of a w×h board is at screen point
    // (320-40(w-1)+80x, 487-40(h-1)+80y).
    public class BoardTests
    {
        // Bosses and super grumpies.
        [Fact]
        public void ABossTakesDamageFromItsColourAttacksEveryThirdTurnAndItsDefeatWins() { Fresh.Run(BossBattle); }

        [Fact]
        public void ASuperGrumpyBattleIsWonByChainsOfAnyColour() { Fresh.Run(SuperGrumpyBattle); }

        [Fact]
        public void EveryThirdTurnABossHealsItself() { Fresh.Run(Heal); }

        [Fact]
        public void EveryThirdTurnABossMakesAPieceGrumpy() { Fresh.Run(Grumpify); }

        [Fact]
        public void EveryThirdTurnABossGivesAPieceFleas() { Fresh.Run(GiveFleas); }

        [Fact]
        public void ABossLevelIsLostWhenTheMovesRunOutWithTheBossAlive() { Fresh.Run(BossLevelLost); }

        // Specials on the board.
        [Fact]
        public void IceBreaksNextToAChain() { Fresh.Run(Ice); }

        [Fact]
        public void SleepeesWakeWhenChained() { Fresh.Run(Sleepees); }

        [Fact]
        public void DeliverablesLeaveAtTheBottomRow() { Fresh.Run(Deliverables); }

        [Fact]
        public void FleasSpreadEachTurnButNotOntoMagicDust() { Fresh.Run(Fleas); }

        [Fact]
        public void GooUnderAChainIsCleared() { Fresh.Run(Goo); }

        [Fact]
        public void MagicDustCountsTwiceWhatIsCollectedOnIt() { Fresh.Run(MagicDust); }

        [Fact]
        public void ALongChainExplodesAsAChorusAndLongChainsMakeSuperPieces() { Fresh.Run(ChorusAndSupers); }

        [Fact]
        public void ABoardWithNoChainLeftIsShuffled() { Fresh.Run(Shuffle); }

        [Fact]
        public void AnIdleBoardHintsAChain() { Fresh.Run(Hint); }

        // Lessons.
        [Fact]
        public void ALevelTutorialPointsAtTheTaughtChainsAndAllowsOnlyThem() { Fresh.Run(BossTutorial); }

        [Fact]
        public void TheChorusLessonShowsOnceAndIsSaved() { Fresh.Run(ChorusLesson); }

        [Fact]
        public void APreGameLessonGivesItsBoosterFreeAndIsSaved() { Fresh.Run(PreGameLesson); }

        // Level 16: boss 2 (yellow, 20 health, switches 3 colours every 3rd turn) on a 7×8 board.
        static void BossBattle()
        {
            StartLevel(15, SeenLessons);
            GameConnect game = GameManager.instance.game;
            Assert.Equal("antagonist", Find("Grid/Boss").GetComponentInChildren<SpriteRenderer>().sprite.name);
            Assert.NotNull(Find("BossBackground(Clone)"));
            Assert.Equal("100", Text("BossHealthCharacterLabel"));

            // A chain of another colour leaves the boss as it is; one of its colour takes one
            // health a piece.
            Chain(FindChain(c => c != TileBase.COLOR_BITS_YELLOW));
            Assert.Equal("100", Text("BossHealthCharacterLabel"));
            Chain(FindChain(c => c == TileBase.COLOR_BITS_YELLOW));
            Assert.Equal(17, game.bossTile.getHealth());
            Assert.Equal("85", Text("BossHealthCharacterLabel"));

            // The third turn ends with the boss's attack: the guide explains it while the game
            // waits; a tap lets it switch the colour of three pieces.
            Chain(FindChain(c => c != TileBase.COLOR_BITS_YELLOW), false);
            Assert.True(EngineHost.RunUntil(() => Find("TutorialInstructor(Clone)/Bubble") != null, 300));
            Player.Run("frames 30");
            Assert.Equal("Watch out! The boss can change the colour of your monsters.", Text("TutorialInstructor(Clone)/Bubble/Label"));
            Dictionary<TileBase, int> colours = game.getGrid().getTiles().Where(t => t is Tile && !(t is MultiTile)).ToDictionary(t => t, t => t.getColorBits());
            Player.Run("drag 320,900");
            Settle();
            Assert.Null(Find("TutorialInstructor(Clone)"));
            Assert.Equal(3, colours.Count(p => p.Key.getColorBits() != p.Value));
            Assert.Equal(24, game.turnsLeft);

            // Its colour's chains bring it down; its defeat wins the level.
            for (int i = 0; i < 20 && !GameScoreManager.gameWon; i++) Chain(LongestChain(c => c == TileBase.COLOR_BITS_YELLOW) ?? LongestChain(c => true));
            Assert.True(GameScoreManager.gameWon);
            Assert.Null(game.bossTile);
            Assert.True(EngineHost.RunUntil(() => Find("PostGamePopup") != null, 3000));
            Assert.Equal(15, PlayerPrefs.GetInt("LevelProgression"));
            Assert.Empty(EngineHost.Errors);
        }

        // Level 4: super grumpy battle 1 (30 health, hurt by every colour) and its lesson's chains.
        static void SuperGrumpyBattle()
        {
            StartLevel(3, SeenLessons);
            GameConnect game = GameManager.instance.game;
            Assert.Equal("grumpee_super", Find("Grid/Boss").GetComponentInChildren<SpriteRenderer>().sprite.name);
            Assert.Equal("100", Text("BossHealthCharacterLabel"));
            Chain(Cells(2, 6, 3, 6, 4, 6));
            Assert.Equal("90", Text("BossHealthCharacterLabel"));
            Chain(Cells(3, 1, 4, 2, 5, 2, 6, 1));
            Assert.Equal("76", Text("BossHealthCharacterLabel"));
            for (int i = 0; i < 18 && !GameScoreManager.gameWon; i++) Chain(LongestChain(c => true));
            Assert.True(GameScoreManager.gameWon);
            Assert.Null(game.bossTile);
            Assert.True(EngineHost.RunUntil(() => Find("PostGamePopup") != null, 3000));
            Assert.Equal(3, PlayerPrefs.GetInt("LevelProgression"));
            Assert.Empty(EngineHost.Errors);
        }

        // Level 40: boss 5 heals itself; level 60: boss 6 makes a piece grumpy; level 110: boss 11
        // gives a piece fleas. Each lesson explains the first attack, on the third turn.
        static void Heal() { Ability(39); }

        static void Grumpify() { Ability(59); }

        static void GiveFleas() { Ability(109); }

        static void Ability(int level)
        {
            StartLevel(level, SeenLessons);
            GameConnect game = GameManager.instance.game;
            int boss = game.bossTile.getColorBits();
            Chain(FindChain(c => (c & boss) != 0) ?? FindChain(c => true));
            Chain(FindChain(c => (c & boss) != 0) ?? FindChain(c => true));
            Chain(FindChain(c => (c & boss) == 0), false);
            Assert.True(EngineHost.RunUntil(() => Find("TutorialInstructor(Clone)/Bubble") != null, 300));
            Player.Run("frames 30");
            int health = game.bossTile.getHealth(), grumpees = Count("Grumpee(Clone)"), fleas = Count("Flea(Clone)");
            Assert.Equal(0, fleas);
            string said = Text("TutorialInstructor(Clone)/Bubble/Label");
            Player.Run("drag 320,900");
            Settle();
            if (level == 39)
            {
                Assert.Equal("Watch out! The boss can heal itself.", said);
                Assert.Equal(health + 1, game.bossTile.getHealth());
                Assert.Equal((100 * (health + 1) / 26).ToString(), Text("BossHealthCharacterLabel"));
            }
            else if (level == 59)
            {
                Assert.Equal("Watch out! The boss can make your monsters grumpy.", said);
                Assert.Equal(grumpees + 1, Count("Grumpee(Clone)"));
            }
            else
            {
                Assert.Equal("Watch out! The boss can give your monsters fleas.", said);
                Assert.Equal(1, Count("Flea(Clone)"));
            }
            Assert.Empty(EngineHost.Errors);
        }

        static void BossLevelLost()
        {
            StartLevel(15, SeenLessons);
            GameConnect game = GameManager.instance.game;
            game.addTurns(1 - game.turnsLeft); // the last move, reached through the game's own counter
            Chain(FindChain(c => c != TileBase.COLOR_BITS_YELLOW));
            Assert.NotNull(game.bossTile);
            Assert.False(GameScoreManager.gameWon);
            Assert.True(EngineHost.RunUntil(() => Find("OutOfMovesPopup") != null, 300));
            Player.Run("frames 30");
            Player.Run("click OutOfMovesPopup/CloseButton");
            Assert.True(EngineHost.RunUntil(() => Find("PostGamePopup") != null, 100));
            Player.Run("frames 60");
            Assert.Equal("Out of moves!", Text("PostGamePopup/ResultLabel"));
            Assert.Equal(14, PlayerPrefs.GetInt("LevelProgression"));
            Assert.Equal(1, PlayerPrefs.GetInt("LevelFailed15"));
            Assert.Empty(EngineHost.Errors);
        }

        // Level 6: rows of ice at y=5 and y=2; its lesson has the blue row (y=4), then the yellow row
        // (y=3) chained.
        static void Ice()
        {
            StartLevel(5);
            Assert.Equal(8, Count("Ice(Clone)"));
            Assert.Equal("0/8", Text("ObjectiveCount1/Label"));
            Chain(Cells(1, 4, 2, 4, 3, 4, 4, 4));
            Assert.Equal("4/8", Text("ObjectiveCount1/Label"));
            Assert.Equal(4, Count("Ice(Clone)"));
            Chain(Cells(1, 3, 2, 3, 3, 3, 4, 3));
            Assert.Equal("8/8", Text("ObjectiveCount1/Label"));
            Assert.Equal("4/12", Text("ObjectiveCount2/Label"));
            Assert.Equal(0, Count("Ice(Clone)"));
            Assert.Empty(EngineHost.Errors);
        }

        // Level 51: sleepees at (1,5), (4,4), (2,1) and (5,1); the lesson chains the first two with
        // pieces of their colour.
        static void Sleepees()
        {
            StartLevel(50);
            Tile sleeping = At(1, 5);
            Assert.True(sleeping.specialMatches(TileBase.SPECIAL_BITS_SLEEPEE));
            Assert.Equal("0/4", Text("ObjectiveCount1/Label"));
            Chain(Cells(2, 5, 1, 5, 0, 5));
            Assert.Equal("1/4", Text("ObjectiveCount1/Label"));
            // It wakes and stays; the pieces chained with it go.
            Assert.Same(sleeping, At(1, 5));
            Assert.False(sleeping.specialMatches(TileBase.SPECIAL_BITS_SLEEPEE));
            Chain(Cells(3, 4, 4, 4, 5, 4));
            Assert.Equal("2/4", Text("ObjectiveCount1/Label"));
            Assert.Equal(2, Pieces().Count(t => t.specialMatches(TileBase.SPECIAL_BITS_SLEEPEE)));
            Assert.Empty(EngineHost.Errors);
        }

        // Level 25: deliverables on top of a yellow column (x=4) and a red one (x=0).
        static void Deliverables()
        {
            StartLevel(24);
            Assert.Equal(4, Count("Deliver(Clone)"));
            Player.Run("drag 320,900"); // the lesson shows the goal first
            Player.Run("frames 30");
            Chain(Cells(4, 4, 4, 3, 4, 2, 4, 1, 4, 0));
            Assert.Equal("1/4", Text("ObjectiveCount1/Label"));
            Assert.Equal(3, Count("Deliver(Clone)"));
            Chain(Cells(0, 4, 0, 3, 0, 2, 0, 1, 0, 0));
            Assert.Equal("2/4", Text("ObjectiveCount1/Label"));
            Assert.Equal(2, Count("Deliver(Clone)"));
            Assert.DoesNotContain(Pieces(), t => t.specialMatches(TileBase.SPECIAL_BITS_DELIVER) && t.getY() == 0);
            Assert.Empty(EngineHost.Errors);
        }

        // Level 92: fleas at (2,6), (3,6) and (5,2), magic dust at x 2..4, y 1..2.
        static void Fleas()
        {
            StartLevel(91);
            GameConnect game = GameManager.instance.game;
            Func<List<Tile>> fleas = () => Pieces().Where(t => t.specialMatches(TileBase.SPECIAL_BITS_FLEA)).ToList();
            Assert.Equal(3, Count("Flea(Clone)"));
            for (int turn = 1; turn <= 4; turn++)
            {
                // Once the board has refilled (new pieces may drop in with fleas), the fleas
                // hop onto one neighbour of a piece that has them.
                Chain(FindChain(c => true, 3, t => !fleas().Contains(t)), false);
                Assert.True(EngineHost.RunUntil(() => game.getState() == GameConnect.GameState.STATE_HANDLE_SUPERIFY, 300));
                List<Tile> before = fleas();
                Settle();
                Tile infected = Assert.Single(fleas().Except(before));
                Assert.Contains(before, f => Math.Abs(f.getX() - infected.getX()) + Math.Abs(f.getY() - infected.getY()) == 1);
                Assert.Equal(fleas().Count, Count("Flea(Clone)"));
                Assert.DoesNotContain(fleas(), t => t.getX() >= 2 && t.getX() <= 4 && t.getY() >= 1 && t.getY() <= 2);
            }
            Assert.Empty(EngineHost.Errors);
        }

        // Level 9: goo under (1,2), (2,2), (2,3), (3,3) and more; the lesson chains those four reds.
        static void Goo()
        {
            StartLevel(8);
            Assert.Equal(13, Count("BGTile(Clone)"));
            Assert.All(Active("BGTile(Clone)"), o => Assert.Equal("purple_goo", o.GetComponent<SpriteRenderer>().sprite.name));
            Player.Run("drag 320,900"); // the lesson shows the goal first
            Player.Run("frames 30");
            Chain(Cells(1, 2, 2, 2, 2, 3, 3, 3));
            Assert.Equal("4/13", Text("ObjectiveCount1/Label"));
            Assert.Equal(9, Count("BGTile(Clone)"));
            Assert.Empty(EngineHost.Errors);
        }

        // Level 71: magic dust on x 0..4, y 2..4; pieces on it show x2 and count twice. (A chain of
        // three on dust is a chorus already, so the chain here has one piece on it.)
        static void MagicDust()
        {
            StartLevel(70, SeenLessons);
            Func<Tile, bool> dust = t => t.getX() <= 4 && t.getY() >= 2 && t.getY() <= 4;
            Assert.Equal(15, Count("BGTile(Clone)"));
            Assert.Equal("x2_short", Look(At(0, 2)).transform.Find("SuperIcon").GetComponent<SpriteRenderer>().sprite.name);
            Assert.True(EngineHost.RunUntil(() => Find("TutorialInstructor(Clone)/NextButton") != null, 100));
            Player.Run("frames 30");
            Assert.Equal("Clear monsters on the magic dust to collect it!", Text("TutorialInstructor(Clone)/Bubble/Label"));
            Player.Run("drag 320,900");
            Player.Run("frames 30");
            List<Tile> chain = Pieces().Where(t => dust(t) && (t.getColorBits() == TileBase.COLOR_BITS_YELLOW || t.getColorBits() == TileBase.COLOR_BITS_RED))
                .Select(t => Extend(new List<Tile> { t }, 3, n => !dust(n))).First(c => c != null);
            string goal = chain[0].getColorBits() == TileBase.COLOR_BITS_YELLOW ? "ObjectiveCount1/Label" : "ObjectiveCount2/Label";
            Chain(chain);
            Assert.Equal("4/22", Text(goal));
            Assert.Equal(15, Count("BGTile(Clone)")); // the dust stays
            Assert.Empty(EngineHost.Errors);
        }

        // Level 2: a plain 7×7 board. Long chains are played until one makes a chorus and a
        // super piece has come.
        static void ChorusAndSupers()
        {
            StartLevel(1, SeenLessons);
            bool chorus = false;
            for (int i = 0; i < 15 && !(chorus && Pieces().Any(t => t.super)); i++)
            {
                List<Tile> chain = LongestChain(c => true);
                if (chain.Count < 6 || chorus) { Chain(chain); continue; }
                // While the chain is held, the cells the chorus will clear are marked.
                Tile last = chain[chain.Count - 1];
                EngineHost.TouchBegin(Screen(chain[0]).x, Screen(chain[0]).y);
                foreach (Tile t in chain) EngineHost.TouchMove(Screen(t).x, Screen(t).y);
                Player.Run("frames " + (chain.Count + 2));
                int around = Pieces().Count(t => Math.Abs(t.getX() - last.getX()) <= 1 && Math.Abs(t.getY() - last.getY()) <= 1 && !chain.Contains(t));
                Assert.Equal(Pieces().Count(t => t != last && Math.Abs(t.getX() - last.getX()) <= 1 && Math.Abs(t.getY() - last.getY()) <= 1),
                    Active("TileHighlight").Count(o => o.GetComponent<SpriteRenderer>().enabled));
                int collected = GameScoreManager.collectedByType.Where(p => (p.Key & TileBase.COLOR_ALL) != 0).Sum(p => p.Value);
                EngineHost.TouchEnd(Screen(last).x, Screen(last).y);
                Settle();
                Assert.Equal(collected + chain.Count + around, GameScoreManager.collectedByType.Where(p => (p.Key & TileBase.COLOR_ALL) != 0).Sum(p => p.Value));
                chorus = true;
            }
            Assert.True(chorus);
            Tile super = Pieces().First(t => t.super);
            Assert.Equal("x2", Look(super).transform.Find("SuperIcon").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Empty(EngineHost.Errors);
        }

        // Level 2 again: once a chain is taken, the refilled board is recoloured (as a run of drops
        // could leave it) so that no two neighbours match; the game shuffles it into one with a chain.
        static void Shuffle()
        {
            StartLevel(1);
            GameConnect game = GameManager.instance.game;
            int[] colours = { TileBase.COLOR_BITS_BLUE, TileBase.COLOR_BITS_YELLOW, TileBase.COLOR_BITS_PURPLE, TileBase.COLOR_BITS_RED, TileBase.COLOR_BITS_GREEN };
            Chain(FindChain(c => true), false);
            Assert.True(EngineHost.RunUntil(() => game.getState() == GameConnect.GameState.STATE_INFECT, 300));
            foreach (Tile t in Pieces()) t.changeColor(colours[(t.getX() + 2 * t.getY()) % 5], 0);
            Assert.False(game.getGrid().tryGet3Chain());
            Assert.True(EngineHost.RunUntil(() => Find("BannerShuffle(Clone)") != null, 30));
            Assert.Equal("No more chains! Shuffling...", Text("BannerShuffle(Clone)/BannerLabel"));
            Settle();
            Assert.True(game.getGrid().tryGet3Chain());
            Assert.NotNull(LongestChain(c => true));
            Assert.Equal(21, game.turnsLeft);
            Assert.Empty(EngineHost.Errors);
        }

        // Level 2: after five idle seconds three pieces that make a chain hop.
        static void Hint()
        {
            StartLevel(1);
            Func<List<Tile>> hopping = () => Pieces().Where(t => (Screen(t) - Cell(t)).sqrMagnitude > 1).ToList();
            Player.Run("frames 120");
            Assert.Empty(hopping());
            Assert.True(EngineHost.RunUntil(() => hopping().Count == 3, 60));
            List<Tile> hint = hopping();
            Assert.All(hint, t => Assert.Equal(hint[0].getColorBits(), t.getColorBits()));
            Assert.All(hint, a => Assert.Contains(hint, b => b != a && Math.Abs(a.getX() - b.getX()) <= 1 && Math.Abs(a.getY() - b.getY()) <= 1));
            Assert.Empty(EngineHost.Errors);
        }

        // Level 8's lesson: it points at the goal, then a hand draws each taught chain while only
        // its pieces take a touch; the guide explains the boss's first attack.
        static void BossTutorial()
        {
            StartLevel(7, "tutorial_completed_-3", TutorialManager.LOCATION_CHORUS);
            GameConnect game = GameManager.instance.game;
            Assert.Equal(1f, Find("TutorialPointer(Clone)/Arrow").GetComponent<UISprite>().alpha);
            Player.Run("drag 320,900");
            Player.Run("frames 30");
            Assert.Contains(Find("TutorialGridParent").GetComponentsInChildren<UISprite>(), p => p.spriteName == "tutorial_hand");
            List<Tile> taught = Cells(0, 4, 0, 3, 0, 2);
            Chain(FindChain(c => true, 3, t => !taught.Contains(t)));
            Assert.Equal(25, game.turnsLeft);
            Chain(taught);
            Assert.Equal(24, game.turnsLeft);
            Assert.Equal("83", Text("BossHealthCharacterLabel"));
            taught = Cells(3, 0, 4, 0, 5, 0);
            Chain(FindChain(c => true, 3, t => !taught.Contains(t)));
            Assert.Equal(24, game.turnsLeft);
            Chain(taught);
            Assert.Equal("66", Text("BossHealthCharacterLabel"));
            Player.Run("drag 320,900"); // past the boss's health
            Player.Run("frames 30");
            Chain(FindChain(c => c != TileBase.COLOR_BITS_GREEN), false);
            Assert.True(EngineHost.RunUntil(() => Find("TutorialInstructor(Clone)/Bubble") != null, 300));
            Player.Run("frames 30");
            Assert.Equal("Watch out! The boss can break your monsters.", Text("TutorialInstructor(Clone)/Bubble/Label"));
            Dictionary<Tile, Vector2> before = Pieces().ToDictionary(t => t, t => new Vector2(t.getX(), t.getY()));
            Player.Run("drag 320,900");
            Settle();
            Assert.Null(Find("TutorialInstructor(Clone)"));
            Assert.Contains(before, p => p.Key.getX() != p.Value.x || p.Key.getY() != p.Value.y);
            Assert.Equal(22, game.turnsLeft);
            Assert.Empty(EngineHost.Errors);
        }

        // Level 2: the first chorus brings the chorus lesson; it is saved once seen, and the next
        // chorus goes on without it.
        static void ChorusLesson()
        {
            StartLevel(1, "tutorial_completed_-4", TutorialManager.LOCATION_SUPERIFY);
            int choruses = 0;
            for (int i = 0; i < 20 && choruses < 2; i++)
            {
                List<Tile> chain = LongestChain(c => true);
                Chain(chain, false);
                if (chain.Count >= 6 && ++choruses == 1)
                {
                    Assert.True(EngineHost.RunUntil(() => Find("TutorialInstructor(Clone)/Bubble") != null, 100));
                    Player.Run("frames 30");
                    Assert.Equal("Make a long chain to create a chorus!", Text("TutorialInstructor(Clone)/Bubble/Label"));
                    Assert.Equal(0, PlayerPrefs.GetInt("tutorial_completed_-3"));
                    Player.Run("drag 320,900");
                }
                else if (chain.Count >= 6)
                {
                    Player.Run("frames 20");
                    Assert.Null(Find("TutorialInstructor(Clone)"));
                }
                Settle();
            }
            Assert.Equal(2, choruses);
            Assert.Equal(TutorialManager.LOCATION_CHORUS, PlayerPrefs.GetInt("tutorial_completed_-3"));
            Assert.Empty(EngineHost.Errors);
        }

        // Level 11's pre-game popup: the lesson points at the first booster, makes buying it free,
        // and is saved once the level is started with it.
        static void PreGameLesson()
        {
            OpenLevel(10);
            Func<string> said = () => Text("TutorialInstructor(Clone)/Bubble/Label");
            Assert.Equal("Pick this booster to start with super monsters!", said());
            Assert.True(((Vector2)Find("PreGamePopup/Booster1").transform.position - (Vector2)Find("TutorialHole").transform.position).sqrMagnitude < 1e-4);
            Player.Run("click PreGamePopup/Booster3"); // not the one taught
            Player.Run("frames 40");
            Assert.Null(Find("ConfirmSCPopup"));
            Player.Run("click PreGamePopup/Booster1");
            Player.Run("frames 40");
            Assert.Equal("Tap to buy the booster.", said());
            Assert.Equal("Free", Text("ConfirmSCPopup/MiddleButton/LabelFree"));
            int silver = PlayerPrefs.GetInt("Silver_Balance");
            Player.Run("click ConfirmSCPopup/MiddleButton");
            Player.Run("frames 40");
            Assert.Equal("Now start the level with your booster!", said());
            Assert.Equal(silver, PlayerPrefs.GetInt("Silver_Balance"));
            Assert.Equal(0, PlayerPrefs.GetInt("tutorial_completed_10"));
            Player.Run("click PreGamePopup/PlayButton");
            Assert.True(EngineHost.RunUntil(() => GameManager.instance != null && GameManager.instance.game != null
                && GameManager.instance.game.getState() == GameConnect.GameState.STATE_CONNECT, 600));
            Assert.Equal(TutorialManager.LOCATION_PREGAME_POPUP, PlayerPrefs.GetInt("tutorial_completed_10"));
            Assert.True(EngineHost.RunUntil(() => Pieces().Any(t => t.super), 300));
            Assert.Null(Find("TutorialInstructor(Clone)"));
            Assert.Empty(EngineHost.Errors);
        }

        // ---- helpers ----

        static Vector2 Screen(Tile t) { return Camera.main.WorldToScreenPoint(t.getWorldPos()); }

        // The screen point of the piece's cell.
        static Vector2 Cell(Tile t)
        {
            GridRectangular grid = GameManager.instance.game.getGrid();
            return new Vector2(320 - 40 * (grid.getGridW() - 1) + 80 * t.getX(), 487 - 40 * (grid.getGridH() - 1) + 80 * t.getY());
        }

        // The piece's look on the board.
        static GameObject Look(Tile t) { return EngineHost.Objects().First(o => o.GetComponent<TileGraphics>() != null && o.GetComponent<TileGraphics>().getTile() == t); }

        // Active objects of that name (the looks of the pieces, say).
        static List<GameObject> Active(string name) { return EngineHost.Objects().Where(o => o.activeInHierarchy && o.name == name).ToList(); }

        static int Count(string name) { return Active(name).Count; }

        // The longest chain FindChain finds (up to 10 pieces), or null if there is none of three.
        static List<Tile> LongestChain(Func<int, bool> colour)
        {
            for (int length = 10; length >= 3; length--)
            {
                List<Tile> found = FindChain(colour, length);
                if (found != null) return found;
            }
            return null;
        }
    }
}
