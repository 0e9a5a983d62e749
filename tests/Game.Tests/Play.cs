using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // What the job tests share: a saved game to start from, a level opened from its map button, the
    // objects and labels on screen, and chains found on the board and dragged.
    public static class Play
    {
        // Lessons a player of a later level has seen: the chorus and the super piece.
        public static readonly object[] SeenLessons = { "tutorial_completed_-3", TutorialManager.LOCATION_CHORUS, "tutorial_completed_-4", TutorialManager.LOCATION_SUPERIFY };

        // A saved game in a temp prefs file, deleted with the test's domain: key, value pairs (an int
        // value is set as an int, any other as a string; an array in place of a key holds more pairs).
        public static void Saved(params object[] keysAndValues)
        {
            string prefs = System.IO.Path.GetTempFileName();
            AppDomain.CurrentDomain.DomainUnload += (s, e) => System.IO.File.Delete(prefs);
            EngineHost.PlayerPrefsPath = prefs;
            EngineHost.Reset();
            Set(keysAndValues);
        }

        static void Set(object[] keysAndValues)
        {
            for (int i = 0; i < keysAndValues.Length; i += 2)
                if (keysAndValues[i] is object[] more) { Set(more); i--; }
                else if (keysAndValues[i + 1] is int n) PlayerPrefs.SetInt((string)keysAndValues[i], n);
                else PlayerPrefs.SetString((string)keysAndValues[i], keysAndValues[i + 1].ToString());
        }

        // The keys of a later start with levels 0..count-1 won with that score.
        public static object[] LevelsWon(int count, int score)
        {
            var pairs = new List<object> { "no first launch flow", 1, "LevelProgression", count - 1 };
            for (int i = 0; i < count; i++) pairs.AddRange(new object[] { "LevelHighScore" + i, score });
            return pairs.ToArray();
        }

        // Boots on the map of a save in which levels 0..lastWon are won, plus the given keys and
        // values; the device is online.
        public static void Start(int lastWon, params object[] keysAndValues)
        {
            EngineHost.InternetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            Saved(LevelsWon(lastWon + 1, 5000), keysAndValues);
            Player.Boot();
            Player.Run("frames 100");
            Assert.Equal("Map", Application.loadedLevelName);
        }

        // The same up to the level before levelId, with the start gold and the grande finale's lesson
        // had, then the level's pre-game popup opened from its map button.
        public static void OpenLevel(int levelId, params object[] keysAndValues)
        {
            Start(levelId - 1, "StartGoldAddedAmount", 300, "tutorial_completed_-2", TutorialManager.LOCATION_GRANDE_FINALE, keysAndValues);
            Open(levelId);
        }

        // ... then plays it until the board takes chains.
        public static void StartLevel(int levelId, params object[] keysAndValues)
        {
            OpenLevel(levelId, keysAndValues);
            PressPlay(levelId);
        }

        // From the map: the level's button, Play, and the board ready for chains.
        public static void PlayLevel(int levelId)
        {
            Open(levelId);
            PressPlay(levelId);
        }

        static void Open(int levelId)
        {
            Player.Run("click " + MapButton(levelId));
            Player.Run("frames 40");
            Assert.NotNull(PopupManager.instance.getOpenPopupOfType<PreGamePopup>());
        }

        static void PressPlay(int levelId)
        {
            Player.Run("click PreGamePopup/PlayButton");
            Assert.True(EngineHost.RunUntil(() => Ready(), 600));
            Player.Run("frames 30");
            Assert.Equal(levelId, GameManager.instance.currentLevel.levelId);
        }

        public static string MapButton(int levelId)
        {
            return EngineHost.Objects().First(o => o.name.EndsWith("(Clone).Button" + (levelId + 1))).name;
        }

        // The board takes chains: no banner, no popup.
        public static bool Ready()
        {
            return GameManager.instance != null && GameManager.instance.game != null && GameManager.instance.game.getState() == GameConnect.GameState.STATE_CONNECT
                && !PopupManager.instance.isBannerVisible() && !PopupManager.instance.isPopupOpen();
        }

        public static GameObject Find(string path) { return GameObject.Find(path); }

        public static GameObject Shown(string path)
        {
            GameObject go = Find(path);
            Assert.True(go != null, "not shown: " + path);
            return go;
        }

        public static string Text(string path) { return Shown(path).GetComponent<UILabel>().text; }

        // Drags over the pieces at their screen points (one piece is a tap); then (settle) waits until
        // the board takes the next chain and the counters show the result.
        public static void Chain(IEnumerable<Tile> tiles, bool settle = true)
        {
            Assert.NotNull(tiles);
            Player.Run("drag " + string.Join(" ", tiles.Select(t => Point(t))));
            if (settle) Settle();
        }

        public static void Settle()
        {
            GameConnect game = GameManager.instance.game;
            Assert.True(EngineHost.RunUntil(() => game.getState() == GameConnect.GameState.STATE_CONNECT && !PopupManager.instance.isBannerVisible()
                || game.turnsLeft == 0 || GameScoreManager.gameWon, 900), "stuck in " + game.getState());
            Player.Run("frames 40"); // the counters follow 0.9 s after a collection
        }

        static string Point(Tile t)
        {
            Vector3 s = Camera.main.WorldToScreenPoint(t.getWorldPos());
            return (int)s.x + "," + (int)s.y;
        }

        public static Tile At(int x, int y) { return GameManager.instance.game.getGrid().getNonEmptyTile(x, y); }

        public static List<Tile> Cells(params int[] xy)
        {
            var tiles = new List<Tile>();
            for (int i = 0; i < xy.Length; i += 2) tiles.Add(At(xy[i], xy[i + 1]));
            return tiles;
        }

        public static IEnumerable<Tile> Pieces()
        {
            return GameManager.instance.game.getGrid().getTiles().OfType<Tile>().Where(t => !(t is MultiTile));
        }

        // A path of neighbouring plain pieces whose first colour passes the test, all of one colour (or,
        // oneColour false, not all of one colour), whose pieces pass the other test.
        public static List<Tile> FindChain(Func<int, bool> colour, int length = 3, Func<Tile, bool> where = null, bool oneColour = true)
        {
            where = where ?? (t => true);
            foreach (Tile t in Pieces())
                if (t.isNoSpecial() && colour(t.getColorBits()) && where(t))
                {
                    List<Tile> found = Extend(new List<Tile> { t }, length, where, oneColour);
                    if (found != null) return found;
                }
            return null;
        }

        public static List<Tile> Extend(List<Tile> path, int length, Func<Tile, bool> where, bool oneColour = true)
        {
            if (path.Count == length) return path.TrueForAll(p => p.getColorBits() == path[0].getColorBits()) == oneColour ? path : null;
            Tile last = path[path.Count - 1];
            for (int dx = -1; dx <= 1; dx++)
                for (int dy = -1; dy <= 1; dy++)
                {
                    Tile n = At(last.getX() + dx, last.getY() + dy);
                    if (n == null || n is MultiTile || path.Contains(n) || !n.isNoSpecial() || oneColour && n.getColorBits() != path[0].getColorBits() || !where(n)) continue;
                    List<Tile> found = Extend(new List<Tile>(path) { n }, length, where, oneColour);
                    if (found != null) return found;
                }
            return null;
        }
    }
}
