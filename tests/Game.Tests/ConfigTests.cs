/*
 * Checks the generated configuration tables reached through Config.Instance. Each test takes one
 * manager, looks rows up by id, level, colour bits or position in All, and asserts the values the
 * game's rules depend on. It also shows that a lookup with no matching row returns null rather
 * than a nearby row.
 */
using com.valnoza.config.generated;
using Xunit;

namespace Game.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void RoadBlockAfterLevel23IsTheFirstAtLevel24()
        {
            // GeneralManager looks up the roadblock at lastCompletedLevelID + 1.
            RoadBlocksEntry rb = Config.Instance.RoadBlocksManager.FindByLevelId(23 + 1);
            // The roadblock found for level id 24 is the one with Order 0, named First, so it is
            // the first block met after the level with id 23 is completed.
            Assert.Equal("First", rb.Id);
            Assert.Equal(0, rb.Order);
            // No roadblock row has level 25, so FindByLevelId returns null. All is indexed by
            // position, and its fifth row sits at level 100.
            Assert.Null(Config.Instance.RoadBlocksManager.FindByLevelId(25));
            Assert.Equal(100, Config.Instance.RoadBlocksManager.All[4].LevelId);
        }

        [Fact]
        public void TuningRowGivesHeartsAndRoadBlockValues()
        {
            // Only the first tuning row is read. Hearts start with 5 slots and can grow to 6, with
            // one coming back every 30 minutes; a road block lasts 1440 minutes (24 hours) unless
            // lifted for 100 gold, the figures HeartsAndShopsTests expects.
            TuningEntry t = Config.Instance.TuningManager.All[0];
            Assert.Equal(5, t.HeartSlotsBeginning);
            Assert.Equal(6, t.HeartSlotsMax);
            Assert.Equal(30, t.HeartRechargeMins);
            Assert.Equal(1440, t.RoadBlockMinutes);
            Assert.Equal(100, t.RoadBlockCoinPrice);
            // LastLevelID is held as a string, so it is parsed before the comparison.
            Assert.Equal(109, int.Parse(t.LastLevelID));
        }

        [Fact]
        public void BossAbilitiesAreFoundByTheBossId()
        {
            BossEntry boss = Config.Instance.BossManager.FindById(7);
            Assert.Equal("YELLOW, BLUE", boss.TileColors);
            Assert.Equal(64, boss.RequiredToKill);
            // The abilities row shares its id with the boss, so the boss row's Id is the key into
            // the abilities table.
            BossAbilitiesEntry a = Config.Instance.BossAbilitiesManager.FindById(boss.Id);
            Assert.Equal("removePiece", a.Type1);
            Assert.Equal(15, a.Amount1);
            Assert.Equal(1, a.ExcludeOwnClour1);
            Assert.Equal(1, a.SpecificColour1);
            // NONE in the second slot means this boss has only its first ability.
            Assert.Equal("NONE", a.Type2);
            Assert.Equal("healSelf", Config.Instance.BossAbilitiesManager.FindById(5).Type1);
        }

        [Fact]
        public void ConsumablePricesAndUnlockLevel()
        {
            // Each consumable has one price set and the other at 0. The harp is priced in gold
            // (HC, as in the gold confirm popup) and the maraca in silver (SC).
            ConsumablesEntry harp = Config.Instance.ConsumablesManager.FindById("harp");
            Assert.Equal(30, harp.PriceHC);
            Assert.Equal(0, harp.PriceSC);
            Assert.Equal(19, harp.UnlockAtLevel);
            Assert.Equal(1, harp.Confirm);
            ConsumablesEntry maraca = Config.Instance.ConsumablesManager.FindById("maraca");
            Assert.Equal(0, maraca.PriceHC);
            Assert.Equal(400, maraca.PriceSC);
            Assert.Equal(7, maraca.UnlockAtLevel);
            Assert.Equal(4, maraca.Power);
            // Ids are matched case-sensitively: "Harp" with a capital finds no row.
            Assert.Null(Config.Instance.ConsumablesManager.FindById("Harp"));
        }

        [Fact]
        public void TileColourFoundByItsBits()
        {
            // Colours are found by their bit: 8 is BLUE, numbered 3, and 1 << 12 (4096) is GOO,
            // which carries Special 2. A value of 3 has two bits set and matches no row.
            TileColorsEntry blue = Config.Instance.TileColorsManager.FindByBits(8);
            Assert.Equal("BLUE", blue.Id);
            Assert.Equal(3, blue.Number);
            Assert.Equal(0, blue.Special);
            Assert.Equal("GOO", Config.Instance.TileColorsManager.FindByBits(1 << 12).Id);
            Assert.Equal(2, Config.Instance.TileColorsManager.FindByBits(4096).Special);
            Assert.Null(Config.Instance.TileColorsManager.FindByBits(3));
        }
    }
}
