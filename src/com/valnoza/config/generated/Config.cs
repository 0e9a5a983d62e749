/*
 * Builds the game's static configuration tables from compile-time constants and literals and
 * exposes them through one lazily created object. The private constructor fills a List of entry
 * objects for each table, passes that list to the matching manager's constructor, and stores the
 * manager in a public property. Callers reach the tables only through the static Instance
 * property, which runs the constructor on first read and returns the same object afterwards. Each
 * section of the constructor reads only constants and literals, so sections do not depend on one
 * another's order. Within a section, entries are added in source order.
 */
namespace com.valnoza.config.generated {
    /// <summary>
    /// Only code inside this class can create an instance, because the constructor is private. The
    /// public setters on the manager properties still let any caller replace a manager after
    /// creation.
    /// </summary>
    public class Config {
        /// <summary>
        /// Constants are grouped by table: a table prefix, then a column name, then, for numeric or
        /// repeated columns, the value itself. Because they are const, C# copies their values into
        /// every assembly that uses them at compile time, so a changed value reaches other
        /// assemblies only after those assemblies are rebuilt. Names that end in their own value,
        /// such as ROADBLOCKS_LEVELID_24, stop describing it if the value alone is edited, so
        /// rename and re-value together.
        /// </summary>
        public const string ROADBLOCKS_ID_FIRST = "First";
        /// <summary>
        /// Each road block row uses one ID, one LEVELID and one ORDER constant. Across the five
        /// rows, ORDER runs 0 to 4 while LEVELID runs 24, 40, 60, 80, 100, so the two rise
        /// together.
        /// </summary>
        public const int ROADBLOCKS_LEVELID_24 = 24;
        public const int ROADBLOCKS_ORDER_0 = 0;
        public const string ROADBLOCKS_ID_SECOND = "Second";
        public const int ROADBLOCKS_LEVELID_40 = 40;
        public const int ROADBLOCKS_ORDER_1 = 1;
        public const string ROADBLOCKS_ID_THIRD = "Third";
        public const int ROADBLOCKS_LEVELID_60 = 60;
        public const int ROADBLOCKS_ORDER_2 = 2;
        public const string ROADBLOCKS_ID_FOURTH = "Fourth";
        public const int ROADBLOCKS_LEVELID_80 = 80;
        public const int ROADBLOCKS_ORDER_3 = 3;
        public const string ROADBLOCKS_ID_FIFTH = "Fifth";
        public const int ROADBLOCKS_LEVELID_100 = 100;
        public const int ROADBLOCKS_ORDER_4 = 4;
        /// <summary>
        /// World ids 0 to 4 are the first argument of the five WorldsEntry rows.
        /// </summary>
        public const int WORLDS_ID_0 = 0;
        public const int WORLDS_ID_1 = 1;
        public const int WORLDS_ID_2 = 2;
        public const int WORLDS_ID_3 = 3;
        public const int WORLDS_ID_4 = 4;
        /// <summary>
        /// Consumable ids are the string keys of the consumables table. Five of them are reused as
        /// the third argument of the USE_CONSUMABLE achievement rows, so changing a value here
        /// changes both tables at once.
        /// </summary>
        public const string CONSUMABLES_ID_SUPERTURN = "superTurn";
        public const string CONSUMABLES_ID_MARACA = "maraca";
        public const string CONSUMABLES_ID_HARP = "harp";
        public const string CONSUMABLES_ID_DRUMS = "drums";
        public const string CONSUMABLES_ID_MAGICDUSTTRIANGLE = "magicDustTriangle";
        public const string CONSUMABLES_ID_TRUMPETCLEANSER = "trumpetCleanser";
        public const string CONSUMABLES_ID_HAPPEES = "happees";
        public const string CONSUMABLES_ID_GROW = "grow";
        public const string CONSUMABLES_ID_EXTRAMOVES = "extraMoves";
        public const string CONSUMABLES_ID_EXPANDCHORUS = "expandChorus";
        /// <summary>
        /// Drop rate ids 0 to 28 key the 29 DropRatesEntry rows. Several of these constants also
        /// appear as arguments in other rows, including inside drop rate rows themselves, where
        /// DROPRATES_ID_20 sits beside plain numbers such as 12. Every such argument takes the
        /// constant's value, so editing one changes those rows too.
        /// </summary>
        public const int DROPRATES_ID_0 = 0;
        public const int DROPRATES_ID_1 = 1;
        public const int DROPRATES_ID_2 = 2;
        public const int DROPRATES_ID_3 = 3;
        public const int DROPRATES_ID_4 = 4;
        public const int DROPRATES_ID_5 = 5;
        public const int DROPRATES_ID_6 = 6;
        public const int DROPRATES_ID_7 = 7;
        public const int DROPRATES_ID_8 = 8;
        public const int DROPRATES_ID_9 = 9;
        public const int DROPRATES_ID_10 = 10;
        public const int DROPRATES_ID_11 = 11;
        public const int DROPRATES_ID_12 = 12;
        public const int DROPRATES_ID_13 = 13;
        public const int DROPRATES_ID_14 = 14;
        public const int DROPRATES_ID_15 = 15;
        public const int DROPRATES_ID_16 = 16;
        public const int DROPRATES_ID_17 = 17;
        public const int DROPRATES_ID_18 = 18;
        public const int DROPRATES_ID_19 = 19;
        public const int DROPRATES_ID_20 = 20;
        public const int DROPRATES_ID_21 = 21;
        public const int DROPRATES_ID_22 = 22;
        public const int DROPRATES_ID_23 = 23;
        public const int DROPRATES_ID_24 = 24;
        public const int DROPRATES_ID_25 = 25;
        public const int DROPRATES_ID_26 = 26;
        public const int DROPRATES_ID_27 = 27;
        public const int DROPRATES_ID_28 = 28;
        /// <summary>
        /// Map view ids start at 1, not 0, and each becomes a MapViewsEntry that carries only its
        /// id.
        /// </summary>
        public const int MAPVIEWS_ID_1 = 1;
        public const int MAPVIEWS_ID_2 = 2;
        public const int MAPVIEWS_ID_3 = 3;
        public const int MAPVIEWS_ID_4 = 4;
        public const int MAPVIEWS_ID_5 = 5;
        public const int MAPVIEWS_ID_6 = 6;
        public const int MAPVIEWS_ID_7 = 7;
        /// <summary>
        /// Boss ids start at 1 and run to 11, matching the eleven boss ability rows keyed 1 to 11.
        /// </summary>
        public const int BOSS_ID_1 = 1;
        public const int BOSS_ID_2 = 2;
        public const int BOSS_ID_3 = 3;
        public const int BOSS_ID_4 = 4;
        public const int BOSS_ID_5 = 5;
        public const int BOSS_ID_6 = 6;
        public const int BOSS_ID_7 = 7;
        public const int BOSS_ID_8 = 8;
        public const int BOSS_ID_9 = 9;
        public const int BOSS_ID_10 = 10;
        public const int BOSS_ID_11 = 11;
        /// <summary>
        /// Grumpy battle ids run 1 to 10, one per GrumpyBattleEntry row.
        /// </summary>
        public const int GRUMPYBATTLE_ID_1 = 1;
        public const int GRUMPYBATTLE_ID_2 = 2;
        public const int GRUMPYBATTLE_ID_3 = 3;
        public const int GRUMPYBATTLE_ID_4 = 4;
        public const int GRUMPYBATTLE_ID_5 = 5;
        public const int GRUMPYBATTLE_ID_6 = 6;
        public const int GRUMPYBATTLE_ID_7 = 7;
        public const int GRUMPYBATTLE_ID_8 = 8;
        public const int GRUMPYBATTLE_ID_9 = 9;
        public const int GRUMPYBATTLE_ID_10 = 10;
        /// <summary>
        /// Boss ability ids 1 to 11 key the BossAbilitiesEntry rows. Each row's second argument is
        /// one of the five ability type strings that follow.
        /// </summary>
        public const int BOSSABILITIES_ID_1 = 1;
        public const int BOSSABILITIES_ID_2 = 2;
        public const int BOSSABILITIES_ID_3 = 3;
        public const int BOSSABILITIES_ID_4 = 4;
        public const int BOSSABILITIES_ID_5 = 5;
        public const int BOSSABILITIES_ID_6 = 6;
        public const int BOSSABILITIES_ID_7 = 7;
        public const int BOSSABILITIES_ID_8 = 8;
        public const int BOSSABILITIES_ID_9 = 9;
        public const int BOSSABILITIES_ID_10 = 10;
        public const int BOSSABILITIES_ID_11 = 11;
        /// <summary>
        /// These five strings are both the ids of the BossAbilityTypesEntry rows and the type
        /// column of the boss ability rows, so a value changed here changes both tables.
        /// </summary>
        public const string BOSSABILITYTYPES_ID_REMOVEPIECE = "removePiece";
        public const string BOSSABILITYTYPES_ID_SWITCHCOLOUR = "switchColour";
        public const string BOSSABILITYTYPES_ID_SWITCHTOGRUMPY = "switchToGrumpy";
        public const string BOSSABILITYTYPES_ID_HEALSELF = "healSelf";
        public const string BOSSABILITYTYPES_ID_GIVEFLEAS = "giveFleas";
        /// <summary>
        /// Tile colour constants come in triples: a string id, a NUMBER from 0 to 15, and a BITS
        /// value equal to 1 shifted left by that number. For example, PURPLE has NUMBER 2 and BITS
        /// 1 &lt;&lt; 2 = 4, and TOTEM has NUMBER 15 and BITS 1 &lt;&lt; 15 = 32768. Every BITS
        /// value is a distinct power of two, so any set of colours ORed together gives a unique
        /// int. A new colour must keep that pattern, taking NUMBER 16 and BITS 65536.
        /// </summary>
        public const string TILECOLORS_ID_GREEN = "GREEN";
        public const int TILECOLORS_NUMBER_0 = 0;
        public const int TILECOLORS_BITS_1 = 1;
        public const string TILECOLORS_ID_RED = "RED";
        public const int TILECOLORS_NUMBER_1 = 1;
        public const int TILECOLORS_BITS_2 = 2;
        public const string TILECOLORS_ID_PURPLE = "PURPLE";
        public const int TILECOLORS_NUMBER_2 = 2;
        public const int TILECOLORS_BITS_4 = 4;
        public const string TILECOLORS_ID_BLUE = "BLUE";
        public const int TILECOLORS_NUMBER_3 = 3;
        public const int TILECOLORS_BITS_8 = 8;
        public const string TILECOLORS_ID_YELLOW = "YELLOW";
        public const int TILECOLORS_NUMBER_4 = 4;
        public const int TILECOLORS_BITS_16 = 16;
        public const string TILECOLORS_ID_ICE = "ICE";
        public const int TILECOLORS_NUMBER_5 = 5;
        public const int TILECOLORS_BITS_32 = 32;
        public const string TILECOLORS_ID_DELIVERY = "DELIVERY";
        public const int TILECOLORS_NUMBER_6 = 6;
        public const int TILECOLORS_BITS_64 = 64;
        public const string TILECOLORS_ID_BOSS = "BOSS";
        public const int TILECOLORS_NUMBER_7 = 7;
        public const int TILECOLORS_BITS_128 = 128;
        public const string TILECOLORS_ID_GRUMPY = "GRUMPY";
        public const int TILECOLORS_NUMBER_8 = 8;
        public const int TILECOLORS_BITS_256 = 256;
        public const string TILECOLORS_ID_SLEEPY = "SLEEPY";
        public const int TILECOLORS_NUMBER_9 = 9;
        public const int TILECOLORS_BITS_512 = 512;
        public const string TILECOLORS_ID_HAPPY = "HAPPY";
        public const int TILECOLORS_NUMBER_10 = 10;
        public const int TILECOLORS_BITS_1024 = 1024;
        public const string TILECOLORS_ID_FLEA = "FLEA";
        public const int TILECOLORS_NUMBER_11 = 11;
        public const int TILECOLORS_BITS_2048 = 2048;
        public const string TILECOLORS_ID_GOO = "GOO";
        public const int TILECOLORS_NUMBER_12 = 12;
        public const int TILECOLORS_BITS_4096 = 4096;
        public const string TILECOLORS_ID_DUST = "DUST";
        public const int TILECOLORS_NUMBER_13 = 13;
        public const int TILECOLORS_BITS_8192 = 8192;
        public const string TILECOLORS_ID_SUPER_GRUMPY = "SUPER_GRUMPY";
        public const int TILECOLORS_NUMBER_14 = 14;
        public const int TILECOLORS_BITS_16384 = 16384;
        public const string TILECOLORS_ID_TOTEM = "TOTEM";
        public const int TILECOLORS_NUMBER_15 = 15;
        public const int TILECOLORS_BITS_32768 = 32768;
        /// <summary>
        /// Score ids are the string keys of the seven ScoreEntry rows, each paired with one integer
        /// in the constructor.
        /// </summary>
        public const string SCORE_ID_BASEPOINTSPERTILE = "basePointsPerTile";
        public const string SCORE_ID_CHORUSBONUS = "chorusBonus";
        public const string SCORE_ID_CRITICALCUMULATIVECOUNT = "criticalCumulativeCount";
        public const string SCORE_ID_BASEPOINTSPERSPECIAL = "basePointsPerSpecial";
        public const string SCORE_ID_CHORUSPOINTSPERSPECIALTILE = "chorusPointsPerSpecialTile";
        public const string SCORE_ID_CONSUMABLEPOINTSPERTILE = "consumablePointsPerTile";
        public const string SCORE_ID_GRANDEFINALEPOINTERTILE = "grandeFinalePointerTile";
        /// <summary>
        /// Score tier constants pair ids 0 to 4 with limits that rise in id order: 2000, 3000,
        /// 5000, 7000, 9000.
        /// </summary>
        public const int SCORETIERS_ID_0 = 0;
        public const int SCORETIERS_SCORELIMIT_2000 = 2000;
        public const int SCORETIERS_ID_1 = 1;
        public const int SCORETIERS_SCORELIMIT_3000 = 3000;
        public const int SCORETIERS_ID_2 = 2;
        public const int SCORETIERS_SCORELIMIT_5000 = 5000;
        public const int SCORETIERS_ID_3 = 3;
        public const int SCORETIERS_SCORELIMIT_7000 = 7000;
        public const int SCORETIERS_ID_4 = 4;
        public const int SCORETIERS_SCORELIMIT_9000 = 9000;
        /// <summary>
        /// Ids of the six ChinaIAPManager rows. Each value is the product id given as the second
        /// argument of the same row, with dots replaced by underscores.
        /// </summary>
        public const string CHINAIAP_ID_COM_VALNOZA_VALNOZA_140GOLD = "com_valnoza_ValnoZa_140gold";
        public const string CHINAIAP_ID_COM_VALNOZA_VALNOZA_800GOLD = "com_valnoza_ValnoZa_800gold";
        public const string CHINAIAP_ID_COM_VALNOZA_VALNOZA_1700GOLD = "com_valnoza_ValnoZa_1700gold";
        public const string CHINAIAP_ID_COM_VALNOZA_VALNOZA_4500GOLD = "com_valnoza_ValnoZa_4500gold";
        public const string CHINAIAP_ID_COM_VALNOZA_VALNOZA_9500GOLD = "com_valnoza_ValnoZa_9500gold";
        public const string CHINAIAP_ID_COM_VALNOZA_VALNOZA_HEART = "com_valnoza_ValnoZa_heart";
        /// <summary>
        /// Soft currency ids 0 to 2 key the three SoftCurrencyEntry rows.
        /// </summary>
        public const int SOFTCURRENCY_ID_0 = 0;
        public const int SOFTCURRENCY_ID_1 = 1;
        public const int SOFTCURRENCY_ID_2 = 2;
        /// <summary>
        /// Achievement ids are the string keys of the eighteen AchievementsEntry rows, one row per
        /// constant in this group.
        /// </summary>
        public const string ACHIEVEMENTS_ID_LEVELWON = "levelWon";
        public const string ACHIEVEMENTS_ID_YELLOWS = "yellows";
        public const string ACHIEVEMENTS_ID_REDS = "reds";
        public const string ACHIEVEMENTS_ID_BLUES = "blues";
        public const string ACHIEVEMENTS_ID_GREENS = "greens";
        public const string ACHIEVEMENTS_ID_PURPLES = "purples";
        public const string ACHIEVEMENTS_ID_CHORUSES = "choruses";
        public const string ACHIEVEMENTS_ID_HEARTRELOAD = "heartReload";
        public const string ACHIEVEMENTS_ID_BOSSDEFEAT = "bossDefeat";
        public const string ACHIEVEMENTS_ID_STASHCOINS = "stashCoins";
        public const string ACHIEVEMENTS_ID_CONSU1 = "consu1";
        public const string ACHIEVEMENTS_ID_CONSU2 = "consu2";
        public const string ACHIEVEMENTS_ID_CONSU3 = "consu3";
        public const string ACHIEVEMENTS_ID_BOOSTER1 = "booster1";
        public const string ACHIEVEMENTS_ID_BOOSTER2 = "booster2";
        public const string ACHIEVEMENTS_ID_BOOSTER3 = "booster3";
        public const string ACHIEVEMENTS_ID_FBCONNECT = "fbConnect";
        public const string ACHIEVEMENTS_ID_FRIENDLEADER = "friendLeader";
        /// <summary>
        /// Chain length constants 0 to 10 are both the names and the first argument of the eleven
        /// SuperSpawnEntry rows, so the table has exactly one row for each length from 0 through
        /// 10.
        /// </summary>
        public const int SUPERSPAWN_CHAINLENGTH_0 = 0;
        public const int SUPERSPAWN_CHAINLENGTH_1 = 1;
        public const int SUPERSPAWN_CHAINLENGTH_2 = 2;
        public const int SUPERSPAWN_CHAINLENGTH_3 = 3;
        public const int SUPERSPAWN_CHAINLENGTH_4 = 4;
        public const int SUPERSPAWN_CHAINLENGTH_5 = 5;
        public const int SUPERSPAWN_CHAINLENGTH_6 = 6;
        public const int SUPERSPAWN_CHAINLENGTH_7 = 7;
        public const int SUPERSPAWN_CHAINLENGTH_8 = 8;
        public const int SUPERSPAWN_CHAINLENGTH_9 = 9;
        public const int SUPERSPAWN_CHAINLENGTH_10 = 10;
        
        /// <summary>
        /// Backing field for Instance. It stays null until the first successful read of Instance
        /// and then holds the single object for as long as the class is loaded, since nothing else
        /// assigns it.
        /// </summary>
        private static Config instance;
		
        /// <summary>
        /// Builds every table eagerly, so every manager property is set before the constructor
        /// returns and none is null on an object handed out by Instance. If any entry or manager
        /// constructor throws, the exception escapes the first Instance read, the field is never
        /// assigned, and the next read tries the whole build again.
        /// </summary>
        private Config() {
            // Each section follows the same pattern: a fresh local List, entries added in source
            // order, then a manager built from that list and stored in its property. The
            // constructor keeps no reference of its own to the list once the manager is built.
            System.Collections.Generic.List<RoadBlocksEntry> roadBlocks = new System.Collections.Generic.List<RoadBlocksEntry>();
            roadBlocks.Add(new RoadBlocksEntry(ROADBLOCKS_ID_FIRST, ROADBLOCKS_LEVELID_24, ROADBLOCKS_ORDER_0));
            roadBlocks.Add(new RoadBlocksEntry(ROADBLOCKS_ID_SECOND, ROADBLOCKS_LEVELID_40, ROADBLOCKS_ORDER_1));
            roadBlocks.Add(new RoadBlocksEntry(ROADBLOCKS_ID_THIRD, ROADBLOCKS_LEVELID_60, ROADBLOCKS_ORDER_2));
            roadBlocks.Add(new RoadBlocksEntry(ROADBLOCKS_ID_FOURTH, ROADBLOCKS_LEVELID_80, ROADBLOCKS_ORDER_3));
            roadBlocks.Add(new RoadBlocksEntry(ROADBLOCKS_ID_FIFTH, ROADBLOCKS_LEVELID_100, ROADBLOCKS_ORDER_4));
            this.RoadBlocksManager = new RoadBlocksManager(roadBlocks);
            System.Collections.Generic.List<TuningEntry> tuning = new System.Collections.Generic.List<TuningEntry>();
            // The single tuning row passes ROADBLOCKS_LEVELID_100 twice for its value 100. Editing
            // that road block constant also changes these two tuning arguments.
            tuning.Add(new TuningEntry("109", 5, 6, 30, 1440, ROADBLOCKS_LEVELID_100, ROADBLOCKS_LEVELID_100, 1, 3, 10, 10));
            this.TuningManager = new TuningManager(tuning);
            System.Collections.Generic.List<DailyRewardsEntry> dailyRewards = new System.Collections.Generic.List<DailyRewardsEntry>();
            // The one daily reward row takes 25 from DROPRATES_ID_25 and 100 from
            // ROADBLOCKS_LEVELID_100, so edits to either constant carry into this row.
            dailyRewards.Add(new DailyRewardsEntry(50, DROPRATES_ID_25, ROADBLOCKS_LEVELID_100));
            this.DailyRewardsManager = new DailyRewardsManager(dailyRewards);
            System.Collections.Generic.List<StarterPackEntry> starterPack = new System.Collections.Generic.List<StarterPackEntry>();
            // The starter pack table has one row of three literals: 48, 200 and 1000.
            starterPack.Add(new StarterPackEntry(48, 200, 1000));
            this.StarterPackManager = new StarterPackManager(starterPack);
            System.Collections.Generic.List<ProgressRewardsEntry> progressRewards = new System.Collections.Generic.List<ProgressRewardsEntry>();
            // The progress reward table is one row whose third argument takes the value 25 from
            // DROPRATES_ID_25. The other four arguments are literals.
            progressRewards.Add(new ProgressRewardsEntry(10, 10, DROPRATES_ID_25, 30, 50));
            this.ProgressRewardsManager = new ProgressRewardsManager(progressRewards);
            System.Collections.Generic.List<ScoreTunerEntry> scoreTuner = new System.Collections.Generic.List<ScoreTunerEntry>();
            // The score tuner table is one row whose first argument is the value 100 of
            // ROADBLOCKS_LEVELID_100, followed by the literals 150, 140 and 300.
            scoreTuner.Add(new ScoreTunerEntry(ROADBLOCKS_LEVELID_100, 150, 140, 300));
            this.ScoreTunerManager = new ScoreTunerManager(scoreTuner);
            System.Collections.Generic.List<WorldsEntry> worlds = new System.Collections.Generic.List<WorldsEntry>();
            // World rows pair ids 0 to 4 with a second value that rises 0, 16, 32, 50, 70.
            worlds.Add(new WorldsEntry(WORLDS_ID_0, 0));
            worlds.Add(new WorldsEntry(WORLDS_ID_1, 16));
            worlds.Add(new WorldsEntry(WORLDS_ID_2, 32));
            worlds.Add(new WorldsEntry(WORLDS_ID_3, 50));
            worlds.Add(new WorldsEntry(WORLDS_ID_4, 70));
            this.WorldsManager = new WorldsManager(worlds);
            System.Collections.Generic.List<ConsumablesEntry> consumables = new System.Collections.Generic.List<ConsumablesEntry>();
            // Consumable rows share one argument layout. In every row exactly one of the third and
            // fourth numbers is non-zero; for example, superTurn has 0 and 100 and harp has 30 and
            // 0. The eighth argument is 0 for the first six rows and 1 for the last four, and the
            // sprite names of those last rows start with pre_game_booster. Several sprite names
            // here are repeated in the achievement rows, so a rename must be made in both places.
            consumables.Add(new ConsumablesEntry(CONSUMABLES_ID_SUPERTURN, "TID_SUPER_TURN", 0, 100, 1, "booster_02", 7, 0, "TID_DESC_SUPER_TURN", 0, 1, 1));
            consumables.Add(new ConsumablesEntry(CONSUMABLES_ID_MARACA, "TID_MARACA", 0, 400, 4, "booster_02", 7, 0, "TID_DESC_MARACA", 0, 1, 0));
            consumables.Add(new ConsumablesEntry(CONSUMABLES_ID_HARP, "TID_HARP", 30, 0, 10, "booster_04", 19, 0, "TID_DESC_HARP", 0, 1, 1));
            consumables.Add(new ConsumablesEntry(CONSUMABLES_ID_DRUMS, "TID_DRUMS", 70, 0, 0, "booster_03", 31, 0, "TID_DESC_DRUMS", 0, 1, 1));
            consumables.Add(new ConsumablesEntry(CONSUMABLES_ID_MAGICDUSTTRIANGLE, "TID_MAGIC_DUST_TRIANGLE", 50, 0, 0, "booster_05", 79, 0, "TID_DESC_MAGIC_DUST_TRIANGLE", 0, 1, 1));
            consumables.Add(new ConsumablesEntry(CONSUMABLES_ID_TRUMPETCLEANSER, "TID_TRUMPET_CLEANSER", 50, 0, 0, "booster_06", 99, 0, "TID_DESC_TRUMPET_CLEANSER", 0, 1, 0));
            consumables.Add(new ConsumablesEntry(CONSUMABLES_ID_HAPPEES, "TID_HAPPEES", 50, 0, 4, "pre_game_booster_03", 39, 1, "TID_DESC_HAPPEES", 0, 1, 1));
            consumables.Add(new ConsumablesEntry(CONSUMABLES_ID_GROW, "TID_GROW", 0, 300, 4, "pre_game_booster_02", 11, 1, "TID_DESC_GROW", 0, 1, 1));
            consumables.Add(new ConsumablesEntry(CONSUMABLES_ID_EXTRAMOVES, "TID_EXTRA_MOVES", 70, 0, 5, "pre_game_booster_05", 23, 1, "TID_DESC_EXTRA_MOVES", 0, 1, 1));
            // expandChorus is the only consumable passed null for both its sprite name and its
            // description text id; every other row gives strings for both.
            consumables.Add(new ConsumablesEntry(CONSUMABLES_ID_EXPANDCHORUS, "TID_EXPANDED_CHORUS", 100, 0, 50, null, 23, 1, null, 0, 1, 1));
            this.ConsumablesManager = new ConsumablesManager(consumables);
            System.Collections.Generic.List<DropRatesEntry> dropRates = new System.Collections.Generic.List<DropRatesEntry>();
            // Each drop rate row is an id followed by ten integers. In rows 1 to 5, the first five
            // columns hold four 22s and one 12, and the 12 sits in a different column in each row.
            // Rows mix constants such as DROPRATES_ID_18, _19, _20, _22, _23 and _25 with
            // literals, and each constant contributes its own value 18, 19, 20, 22, 23 or 25.
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_0, DROPRATES_ID_20, DROPRATES_ID_20, DROPRATES_ID_20, DROPRATES_ID_20, DROPRATES_ID_20, 0, 0, 0, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_1, DROPRATES_ID_22, DROPRATES_ID_22, DROPRATES_ID_22, DROPRATES_ID_22, 12, 0, 0, 0, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_2, DROPRATES_ID_22, DROPRATES_ID_22, 12, DROPRATES_ID_22, DROPRATES_ID_22, 0, 0, 0, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_3, DROPRATES_ID_22, DROPRATES_ID_22, DROPRATES_ID_22, 12, DROPRATES_ID_22, 0, 0, 0, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_4, DROPRATES_ID_22, 12, DROPRATES_ID_22, DROPRATES_ID_22, DROPRATES_ID_22, 0, 0, 0, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_5, 12, DROPRATES_ID_22, DROPRATES_ID_22, DROPRATES_ID_22, DROPRATES_ID_22, 0, 0, 0, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_6, DROPRATES_ID_18, DROPRATES_ID_18, DROPRATES_ID_18, DROPRATES_ID_18, DROPRATES_ID_18, 10, 0, 0, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_7, DROPRATES_ID_18, DROPRATES_ID_18, DROPRATES_ID_18, DROPRATES_ID_18, DROPRATES_ID_18, 0, 10, 0, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_8, DROPRATES_ID_19, DROPRATES_ID_19, DROPRATES_ID_19, DROPRATES_ID_19, DROPRATES_ID_19, 0, 0, 5, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_9, DROPRATES_ID_18, DROPRATES_ID_18, DROPRATES_ID_18, DROPRATES_ID_18, DROPRATES_ID_18, 0, 0, 0, 10, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_10, DROPRATES_ID_18, DROPRATES_ID_18, DROPRATES_ID_18, DROPRATES_ID_18, DROPRATES_ID_18, 0, 5, 0, 5, 0));
            // Rows 11 and 17 leave the first and third columns at 0 and put 33s and a 34 or 33 in
            // the rest.
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_11, 0, 33, 0, 33, 34, 0, 0, 0, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_12, 15, 15, 15, 15, 40, 0, 0, 0, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_13, 15, 15, 15, 40, 15, 0, 0, 0, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_14, DROPRATES_ID_23, 10, DROPRATES_ID_23, 24, 10, 0, 0, 0, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_15, DROPRATES_ID_18, DROPRATES_ID_18, DROPRATES_ID_18, DROPRATES_ID_18, DROPRATES_ID_18, 5, 0, 5, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_16, 30, DROPRATES_ID_20, 15, DROPRATES_ID_20, 15, 0, 0, 0, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_17, 0, 33, 0, 33, 33, 0, 0, 0, 0, 0));
            // Row 18 uses DROPRATES_ID_20 in its seventh column, so that column follows the
            // constant's value of 20.
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_18, 16, 16, 16, 16, 16, 0, DROPRATES_ID_20, 0, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_19, DROPRATES_ID_22, DROPRATES_ID_22, DROPRATES_ID_22, DROPRATES_ID_22, 0, 0, 0, 0, 12, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_20, DROPRATES_ID_22, DROPRATES_ID_22, DROPRATES_ID_22, DROPRATES_ID_22, 0, 5, 0, 12, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_21, 0, DROPRATES_ID_25, DROPRATES_ID_25, DROPRATES_ID_25, DROPRATES_ID_25, 0, 0, 0, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_22, DROPRATES_ID_20, 0, DROPRATES_ID_20, DROPRATES_ID_20, DROPRATES_ID_20, 0, 0, DROPRATES_ID_20, 0, 0));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_23, DROPRATES_ID_22, DROPRATES_ID_22, DROPRATES_ID_22, 0, DROPRATES_ID_22, 12, 0, 0, 0, 0));
            // From row 24 on, the last column is non-zero (30, 15, 15, 5, 5); every earlier row
            // leaves it at 0.
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_24, DROPRATES_ID_22, DROPRATES_ID_22, DROPRATES_ID_22, 0, DROPRATES_ID_22, 12, 0, 0, 0, 30));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_25, 15, 15, 15, 15, 15, 0, 0, 10, 0, 15));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_26, 15, 15, 15, 15, 15, 5, 0, 5, 0, 15));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_27, DROPRATES_ID_19, DROPRATES_ID_19, DROPRATES_ID_19, DROPRATES_ID_19, DROPRATES_ID_19, 0, 0, 0, 0, 5));
            dropRates.Add(new DropRatesEntry(DROPRATES_ID_28, 0, DROPRATES_ID_19, DROPRATES_ID_19, DROPRATES_ID_19, DROPRATES_ID_19, 0, 0, DROPRATES_ID_19, 0, 5));
            this.DropRatesManager = new DropRatesManager(dropRates);
            System.Collections.Generic.List<MapViewsEntry> mapViews = new System.Collections.Generic.List<MapViewsEntry>();
            // Map view rows carry only their id, 1 through 7.
            mapViews.Add(new MapViewsEntry(MAPVIEWS_ID_1));
            mapViews.Add(new MapViewsEntry(MAPVIEWS_ID_2));
            mapViews.Add(new MapViewsEntry(MAPVIEWS_ID_3));
            mapViews.Add(new MapViewsEntry(MAPVIEWS_ID_4));
            mapViews.Add(new MapViewsEntry(MAPVIEWS_ID_5));
            mapViews.Add(new MapViewsEntry(MAPVIEWS_ID_6));
            mapViews.Add(new MapViewsEntry(MAPVIEWS_ID_7));
            this.MapViewsManager = new MapViewsManager(mapViews);
            System.Collections.Generic.List<BossEntry> boss = new System.Collections.Generic.List<BossEntry>();
            // Boss rows take an id, two 2s, a colour, a number, a prefab path that is the same in
            // every row, and 3. The colour is a single TILECOLORS id for bosses 1 to 5 and, for
            // bosses 6 to 11, one string of two colour names separated by a comma and a space. The
            // fifth argument comes from a DROPRATES constant for bosses 1, 2, 3 and 5 and from a
            // literal for the others.
            boss.Add(new BossEntry(BOSS_ID_1, 2, 2, TILECOLORS_ID_GREEN, DROPRATES_ID_18, "prefabs/Character_Antagonist", 3));
            boss.Add(new BossEntry(BOSS_ID_2, 2, 2, TILECOLORS_ID_YELLOW, DROPRATES_ID_20, "prefabs/Character_Antagonist", 3));
            boss.Add(new BossEntry(BOSS_ID_3, 2, 2, TILECOLORS_ID_PURPLE, DROPRATES_ID_22, "prefabs/Character_Antagonist", 3));
            boss.Add(new BossEntry(BOSS_ID_4, 2, 2, TILECOLORS_ID_BLUE, 24, "prefabs/Character_Antagonist", 3));
            boss.Add(new BossEntry(BOSS_ID_5, 2, 2, TILECOLORS_ID_RED, DROPRATES_ID_26, "prefabs/Character_Antagonist", 3));
            boss.Add(new BossEntry(BOSS_ID_6, 2, 2, "GREEN, RED", 56, "prefabs/Character_Antagonist", 3));
            boss.Add(new BossEntry(BOSS_ID_7, 2, 2, "YELLOW, BLUE", 64, "prefabs/Character_Antagonist", 3));
            boss.Add(new BossEntry(BOSS_ID_8, 2, 2, "PURPLE, BLUE", 68, "prefabs/Character_Antagonist", 3));
            boss.Add(new BossEntry(BOSS_ID_9, 2, 2, "BLUE, RED", 72, "prefabs/Character_Antagonist", 3));
            boss.Add(new BossEntry(BOSS_ID_10, 2, 2, "RED, YELLOW", 76, "prefabs/Character_Antagonist", 3));
            // Boss 11 repeats every argument of boss 10 except the id.
            boss.Add(new BossEntry(BOSS_ID_11, 2, 2, "RED, YELLOW", 76, "prefabs/Character_Antagonist", 3));
            this.BossManager = new BossManager(boss);
            System.Collections.Generic.List<GrumpyBattleEntry> grumpyBattle = new System.Collections.Generic.List<GrumpyBattleEntry>();
            // Grumpy battle rows differ only in id and fourth argument. That argument is a literal
            // for rows 1 and 6 to 10; for rows 2 to 5 it is the value of a ROADBLOCKS_LEVELID
            // constant (40, 60, 80, 100), so editing those constants changes these rows. The
            // colour list has no spaces after its commas, unlike the two-colour boss strings.
            grumpyBattle.Add(new GrumpyBattleEntry(GRUMPYBATTLE_ID_1, 2, 2, 30, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_GrumpeeSuper"));
            grumpyBattle.Add(new GrumpyBattleEntry(GRUMPYBATTLE_ID_2, 2, 2, ROADBLOCKS_LEVELID_40, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_GrumpeeSuper"));
            grumpyBattle.Add(new GrumpyBattleEntry(GRUMPYBATTLE_ID_3, 2, 2, ROADBLOCKS_LEVELID_60, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_GrumpeeSuper"));
            grumpyBattle.Add(new GrumpyBattleEntry(GRUMPYBATTLE_ID_4, 2, 2, ROADBLOCKS_LEVELID_80, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_GrumpeeSuper"));
            grumpyBattle.Add(new GrumpyBattleEntry(GRUMPYBATTLE_ID_5, 2, 2, ROADBLOCKS_LEVELID_100, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_GrumpeeSuper"));
            grumpyBattle.Add(new GrumpyBattleEntry(GRUMPYBATTLE_ID_6, 2, 2, 56, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_GrumpeeSuper"));
            grumpyBattle.Add(new GrumpyBattleEntry(GRUMPYBATTLE_ID_7, 2, 2, 64, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_GrumpeeSuper"));
            grumpyBattle.Add(new GrumpyBattleEntry(GRUMPYBATTLE_ID_8, 2, 2, 68, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_GrumpeeSuper"));
            grumpyBattle.Add(new GrumpyBattleEntry(GRUMPYBATTLE_ID_9, 2, 2, 72, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_GrumpeeSuper"));
            grumpyBattle.Add(new GrumpyBattleEntry(GRUMPYBATTLE_ID_10, 2, 2, 76, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_GrumpeeSuper"));
            this.GrumpyBattleManager = new GrumpyBattleManager(grumpyBattle);
            System.Collections.Generic.List<BossAbilitiesEntry> bossAbilities = new System.Collections.Generic.List<BossAbilitiesEntry>();
            // Boss ability rows take an id, one of the five type strings, three numbers, the
            // literal "NONE", and three zeros, and that tail is the same in every row. The first
            // number ranges from 1 to 30; removePiece, for example, appears with 3, 5 and 15.
            bossAbilities.Add(new BossAbilitiesEntry(BOSSABILITIES_ID_1, BOSSABILITYTYPES_ID_REMOVEPIECE, 3, 0, 1, "NONE", 0, 0, 0));
            bossAbilities.Add(new BossAbilitiesEntry(BOSSABILITIES_ID_2, BOSSABILITYTYPES_ID_SWITCHCOLOUR, 3, 0, 1, "NONE", 0, 0, 0));
            bossAbilities.Add(new BossAbilitiesEntry(BOSSABILITIES_ID_3, BOSSABILITYTYPES_ID_REMOVEPIECE, 5, 0, 1, "NONE", 0, 0, 0));
            bossAbilities.Add(new BossAbilitiesEntry(BOSSABILITIES_ID_4, BOSSABILITYTYPES_ID_SWITCHCOLOUR, 10, 0, 1, "NONE", 0, 0, 0));
            bossAbilities.Add(new BossAbilitiesEntry(BOSSABILITIES_ID_5, BOSSABILITYTYPES_ID_HEALSELF, 1, 0, 0, "NONE", 0, 0, 0));
            bossAbilities.Add(new BossAbilitiesEntry(BOSSABILITIES_ID_6, BOSSABILITYTYPES_ID_SWITCHTOGRUMPY, 1, 0, 1, "NONE", 0, 0, 0));
            bossAbilities.Add(new BossAbilitiesEntry(BOSSABILITIES_ID_7, BOSSABILITYTYPES_ID_REMOVEPIECE, 15, 1, 1, "NONE", 0, 0, 0));
            bossAbilities.Add(new BossAbilitiesEntry(BOSSABILITIES_ID_8, BOSSABILITYTYPES_ID_SWITCHCOLOUR, 30, 1, 1, "NONE", 0, 0, 0));
            bossAbilities.Add(new BossAbilitiesEntry(BOSSABILITIES_ID_9, BOSSABILITYTYPES_ID_SWITCHCOLOUR, 3, 1, 0, "NONE", 0, 0, 0));
            bossAbilities.Add(new BossAbilitiesEntry(BOSSABILITIES_ID_10, BOSSABILITYTYPES_ID_HEALSELF, 2, 0, 0, "NONE", 0, 0, 0));
            bossAbilities.Add(new BossAbilitiesEntry(BOSSABILITIES_ID_11, BOSSABILITYTYPES_ID_GIVEFLEAS, 1, 0, 0, "NONE", 0, 0, 0));
            this.BossAbilitiesManager = new BossAbilitiesManager(bossAbilities);
            System.Collections.Generic.List<BossAbilityTypesEntry> bossAbilityTypes = new System.Collections.Generic.List<BossAbilityTypesEntry>();
            // One row per ability type string. These five ids are exactly the set used in the type
            // column of the boss ability rows.
            bossAbilityTypes.Add(new BossAbilityTypesEntry(BOSSABILITYTYPES_ID_REMOVEPIECE));
            bossAbilityTypes.Add(new BossAbilityTypesEntry(BOSSABILITYTYPES_ID_SWITCHCOLOUR));
            bossAbilityTypes.Add(new BossAbilityTypesEntry(BOSSABILITYTYPES_ID_SWITCHTOGRUMPY));
            bossAbilityTypes.Add(new BossAbilityTypesEntry(BOSSABILITYTYPES_ID_HEALSELF));
            bossAbilityTypes.Add(new BossAbilityTypesEntry(BOSSABILITYTYPES_ID_GIVEFLEAS));
            this.BossAbilityTypesManager = new BossAbilityTypesManager(bossAbilityTypes);
            System.Collections.Generic.List<TileColorsEntry> tileColors = new System.Collections.Generic.List<TileColorsEntry>();
            // Each colour row passes its id, NUMBER and BITS constants together, so the shift rule
            // between NUMBER and BITS carries into the entries. The fourth argument is 0 for the
            // five plain colours, 2 for GOO and DUST, and 1 for every other entry.
            tileColors.Add(new TileColorsEntry(TILECOLORS_ID_GREEN, TILECOLORS_NUMBER_0, TILECOLORS_BITS_1, 0));
            tileColors.Add(new TileColorsEntry(TILECOLORS_ID_RED, TILECOLORS_NUMBER_1, TILECOLORS_BITS_2, 0));
            tileColors.Add(new TileColorsEntry(TILECOLORS_ID_PURPLE, TILECOLORS_NUMBER_2, TILECOLORS_BITS_4, 0));
            tileColors.Add(new TileColorsEntry(TILECOLORS_ID_BLUE, TILECOLORS_NUMBER_3, TILECOLORS_BITS_8, 0));
            tileColors.Add(new TileColorsEntry(TILECOLORS_ID_YELLOW, TILECOLORS_NUMBER_4, TILECOLORS_BITS_16, 0));
            tileColors.Add(new TileColorsEntry(TILECOLORS_ID_ICE, TILECOLORS_NUMBER_5, TILECOLORS_BITS_32, 1));
            tileColors.Add(new TileColorsEntry(TILECOLORS_ID_DELIVERY, TILECOLORS_NUMBER_6, TILECOLORS_BITS_64, 1));
            tileColors.Add(new TileColorsEntry(TILECOLORS_ID_BOSS, TILECOLORS_NUMBER_7, TILECOLORS_BITS_128, 1));
            tileColors.Add(new TileColorsEntry(TILECOLORS_ID_GRUMPY, TILECOLORS_NUMBER_8, TILECOLORS_BITS_256, 1));
            tileColors.Add(new TileColorsEntry(TILECOLORS_ID_SLEEPY, TILECOLORS_NUMBER_9, TILECOLORS_BITS_512, 1));
            tileColors.Add(new TileColorsEntry(TILECOLORS_ID_HAPPY, TILECOLORS_NUMBER_10, TILECOLORS_BITS_1024, 1));
            tileColors.Add(new TileColorsEntry(TILECOLORS_ID_FLEA, TILECOLORS_NUMBER_11, TILECOLORS_BITS_2048, 1));
            tileColors.Add(new TileColorsEntry(TILECOLORS_ID_GOO, TILECOLORS_NUMBER_12, TILECOLORS_BITS_4096, 2));
            tileColors.Add(new TileColorsEntry(TILECOLORS_ID_DUST, TILECOLORS_NUMBER_13, TILECOLORS_BITS_8192, 2));
            tileColors.Add(new TileColorsEntry(TILECOLORS_ID_SUPER_GRUMPY, TILECOLORS_NUMBER_14, TILECOLORS_BITS_16384, 1));
            tileColors.Add(new TileColorsEntry(TILECOLORS_ID_TOTEM, TILECOLORS_NUMBER_15, TILECOLORS_BITS_32768, 1));
            this.TileColorsManager = new TileColorsManager(tileColors);
            System.Collections.Generic.List<ScoreEntry> score = new System.Collections.Generic.List<ScoreEntry>();
            // Score rows pair each score id with one integer, for example basePointsPerTile with
            // 100 and criticalCumulativeCount with 3.
            score.Add(new ScoreEntry(SCORE_ID_BASEPOINTSPERTILE, 100));
            score.Add(new ScoreEntry(SCORE_ID_CHORUSBONUS, 1000));
            score.Add(new ScoreEntry(SCORE_ID_CRITICALCUMULATIVECOUNT, 3));
            score.Add(new ScoreEntry(SCORE_ID_BASEPOINTSPERSPECIAL, 150));
            score.Add(new ScoreEntry(SCORE_ID_CHORUSPOINTSPERSPECIALTILE, 50));
            score.Add(new ScoreEntry(SCORE_ID_CONSUMABLEPOINTSPERTILE, 50));
            score.Add(new ScoreEntry(SCORE_ID_GRANDEFINALEPOINTERTILE, 300));
            this.ScoreManager = new ScoreManager(score);
            System.Collections.Generic.List<ScoreTiersEntry> scoreTiers = new System.Collections.Generic.List<ScoreTiersEntry>();
            // Tiers are added in id order with rising limits, and each carries text id strings.
            scoreTiers.Add(new ScoreTiersEntry(SCORETIERS_ID_0, SCORETIERS_SCORELIMIT_2000, "TID_SCORE_DESC_1"));
            scoreTiers.Add(new ScoreTiersEntry(SCORETIERS_ID_1, SCORETIERS_SCORELIMIT_3000, "TID_SCORE_DESC_2"));
            scoreTiers.Add(new ScoreTiersEntry(SCORETIERS_ID_2, SCORETIERS_SCORELIMIT_5000, "TID_SCORE_DESC_3"));
            scoreTiers.Add(new ScoreTiersEntry(SCORETIERS_ID_3, SCORETIERS_SCORELIMIT_7000, "TID_SCORE_DESC_4"));
            // The last tier packs two text ids into one comma-separated string, while every other
            // tier has one.
            scoreTiers.Add(new ScoreTiersEntry(SCORETIERS_ID_4, SCORETIERS_SCORELIMIT_9000, "TID_SCORE_DESC_5,TID_SCORE_DESC_6"));
            this.ScoreTiersManager = new ScoreTiersManager(scoreTiers);
            System.Collections.Generic.List<IAPEntry> iAP = new System.Collections.Generic.List<IAPEntry>();
            // IAP rows come in three groups of six, and each group lists its five gold packs in
            // the same order with the same numbers: 4869, 1886, 791, 486, 109. Bundle names in the
            // first group end in _dev. The second and third groups differ only in the letter case
            // of their product ids.
            iAP.Add(new IAPEntry("com.valnoza.devVexi.9500gold", 4869, "bundle_5_dev"));
            iAP.Add(new IAPEntry("com.valnoza.devVexi.4500gold", 1886, "bundle_4_dev"));
            iAP.Add(new IAPEntry("com.valnoza.devVexi.1700gold", 791, "bundle_3_dev"));
            iAP.Add(new IAPEntry("com.valnoza.devVexi.800gold", 486, "bundle_2_dev"));
            iAP.Add(new IAPEntry("com.valnoza.devVexi.140gold", 109, "bundle_1_dev"));
            // This heart row differs from the heart rows of the later groups: it has 109 and
            // heart_1 where they have 499 and heartSlot, and its id has no dotted prefix.
            iAP.Add(new IAPEntry("heartSlot", 109, "heart_1"));
            iAP.Add(new IAPEntry("Melody_Monsters_001.9500gold", 4869, "bundle_5"));
            iAP.Add(new IAPEntry("Melody_Monsters_001.4500gold", 1886, "bundle_4"));
            iAP.Add(new IAPEntry("Melody_Monsters_001.1700gold", 791, "bundle_3"));
            iAP.Add(new IAPEntry("Melody_Monsters_001.800gold", 486, "bundle_2"));
            iAP.Add(new IAPEntry("Melody_Monsters_001.140gold", 109, "bundle_1"));
            iAP.Add(new IAPEntry("Melody_Monsters_001.heartSlot", 499, "heartSlot"));
            iAP.Add(new IAPEntry("melody_monsters_001.9500gold", 4869, "bundle_5"));
            iAP.Add(new IAPEntry("melody_monsters_001.4500gold", 1886, "bundle_4"));
            iAP.Add(new IAPEntry("melody_monsters_001.1700gold", 791, "bundle_3"));
            iAP.Add(new IAPEntry("melody_monsters_001.800gold", 486, "bundle_2"));
            iAP.Add(new IAPEntry("melody_monsters_001.140gold", 109, "bundle_1"));
            iAP.Add(new IAPEntry("melody_monsters_001.heartslot", 499, "heartSlot"));
            this.IAPManager = new IAPManager(iAP);
            System.Collections.Generic.List<ChinaIAPEntry> chinaIAP = new System.Collections.Generic.List<ChinaIAPEntry>();
            // Rows for the ChinaIAPManager table take an id constant, a dotted product id, the
            // words "Gold" and "Consumable", a price string, an amount equal to the number in the
            // id (140 here), and three nulls.
            chinaIAP.Add(new ChinaIAPEntry(CHINAIAP_ID_COM_VALNOZA_VALNOZA_140GOLD, "com.valnoza.ValnoZa.140gold", "Gold", "Consumable", "¥8.00", 140, null, null, null));
            chinaIAP.Add(new ChinaIAPEntry(CHINAIAP_ID_COM_VALNOZA_VALNOZA_800GOLD, "com.valnoza.ValnoZa.800gold", "Gold", "Consumable", "¥28.00", 800, null, null, null));
            chinaIAP.Add(new ChinaIAPEntry(CHINAIAP_ID_COM_VALNOZA_VALNOZA_1700GOLD, "com.valnoza.ValnoZa.1700gold", "Gold", "Consumable", "¥48.00", 1700, null, null, null));
            chinaIAP.Add(new ChinaIAPEntry(CHINAIAP_ID_COM_VALNOZA_VALNOZA_4500GOLD, "com.valnoza.ValnoZa.4500gold", "Gold", "Consumable", "¥118.00", 4500, null, null, null));
            chinaIAP.Add(new ChinaIAPEntry(CHINAIAP_ID_COM_VALNOZA_VALNOZA_9500GOLD, "com.valnoza.ValnoZa.9500gold", "Gold", "Consumable", "¥288.00", 9500, null, null, null));
            // The heart row differs from the gold rows: it has "Heart", "Non-Consumable" and an
            // amount of 1.
            chinaIAP.Add(new ChinaIAPEntry(CHINAIAP_ID_COM_VALNOZA_VALNOZA_HEART, "com.valnoza.ValnoZa.heart", "Heart", "Non-Consumable", "¥18.00", 1, null, null, null));
            this.ChinaIAPManager = new ChinaIAPManager(chinaIAP);
            System.Collections.Generic.List<SoftCurrencyEntry> softCurrency = new System.Collections.Generic.List<SoftCurrencyEntry>();
            // The first soft currency row takes its second argument, 40, from
            // ROADBLOCKS_LEVELID_40. The other two rows use the literals 140 and 800.
            softCurrency.Add(new SoftCurrencyEntry(SOFTCURRENCY_ID_0, ROADBLOCKS_LEVELID_40, 400, "soft_currency1", "TID_SOFT_CURRENCY_1", "TID_SOFT_CURRENCY_1_DESC"));
            softCurrency.Add(new SoftCurrencyEntry(SOFTCURRENCY_ID_1, 140, 1500, "soft_currency2", "TID_SOFT_CURRENCY_2", "TID_SOFT_CURRENCY_2_DESC"));
            softCurrency.Add(new SoftCurrencyEntry(SOFTCURRENCY_ID_2, 800, 9400, "soft_currency3", "TID_SOFT_CURRENCY_3", "TID_SOFT_CURRENCY_3_DESC"));
            this.SoftCurrencyManager = new SoftCurrencyManager(softCurrency);
            System.Collections.Generic.List<AchievementsEntry> achievements = new System.Collections.Generic.List<AchievementsEntry>();
            // Achievement rows take an id, an upper-case kind string, an optional target id, two
            // comma-separated number lists, the shared placeholder text id, a text id, and an
            // optional atlas path and sprite name. The first list rises step by step, as
            // 5,15,35,55,85 does here.
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_LEVELWON, "LEVEL_PROGRESS", null, "5,15,35,55,85", "10,20,30,40,50", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_LEVEL_BEAT", null, null));
            // COLLECT rows name their colour through a TILECOLORS id constant, so they follow any
            // change to those string values.
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_YELLOWS, "COLLECT", TILECOLORS_ID_YELLOW, "50,200,500,1000,2000", "10,20,30,40,50", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_COLLECTED", "UIAtlases/ChirpieIconAtlas", "chirpiee_icon01_yellow01"));
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_REDS, "COLLECT", TILECOLORS_ID_RED, "50,200,500,1000,2000", "10,20,30,40,50", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_COLLECTED", "UIAtlases/ChirpieIconAtlas", "chirpiee_icon01_red01"));
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_BLUES, "COLLECT", TILECOLORS_ID_BLUE, "50,200,500,1000,2000", "10,20,30,40,50", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_COLLECTED", "UIAtlases/ChirpieIconAtlas", "chirpiee_icon01_blue01"));
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_GREENS, "COLLECT", TILECOLORS_ID_GREEN, "50,200,500,1000,2000", "10,20,30,40,50", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_COLLECTED", "UIAtlases/ChirpieIconAtlas", "chirpiee_icon01_green01"));
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_PURPLES, "COLLECT", TILECOLORS_ID_PURPLE, "50,200,500,1000,2000", "10,20,30,40,50", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_COLLECTED", "UIAtlases/ChirpieIconAtlas", "chirpiee_icon01_purple01"));
            // CHORUS and heart rows pass null for the target, the atlas and the sprite, and use
            // the same second list, 10,20,30,40,50.
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_CHORUSES, "DO_CHORUS", null, "20,60,180,540,1620", "10,20,30,40,50", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_CHORUS_CREATED", null, null));
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_HEARTRELOAD, "GAIN_HEARTS", null, "5,25,50,100,200", "10,20,30,40,50", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_HEARTS_GAINED", null, null));
            // bossDefeat has four values in each list where most rows have five.
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_BOSSDEFEAT, "DEFEAT_BOSS", null, "1,3,6,10", "10,20,30,40", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_BOSS_DEFEATED", null, null));
            // The second list here has a space after each comma; the other rows write their lists
            // without spaces.
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_STASHCOINS, "STASH_COINS", null, "400,800,1500,4000,9000", "50, 100, 200, 500, 1000", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_STACK_", "UIAtlases/CurrencyAtlas", "currency5"));
            // USE_CONSUMABLE rows target a consumable id and give a sprite name with a null atlas.
            // For maraca the sprite, booster_02, is the same one its consumables row uses.
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_CONSU1, "USE_CONSUMABLE", CONSUMABLES_ID_MARACA, "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", null, "booster_02"));
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_CONSU2, "USE_CONSUMABLE", CONSUMABLES_ID_HARP, "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", null, "booster_04"));
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_CONSU3, "USE_CONSUMABLE", CONSUMABLES_ID_DRUMS, "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", null, "booster_03"));
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_BOOSTER1, "USE_CONSUMABLE", CONSUMABLES_ID_HAPPEES, "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", null, "pre_game_booster_03"));
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_BOOSTER2, "USE_CONSUMABLE", CONSUMABLES_ID_GROW, "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", null, "pre_game_booster_02"));
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_BOOSTER3, "USE_CONSUMABLE", CONSUMABLES_ID_EXPANDCHORUS, "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", null, "pre_game_booster_01"));
            // fbConnect has a single threshold, 1, and a single second-list value, 150.
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_FBCONNECT, "CONNECT_FB", null, "1", "150", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_SOCIAL_BUTTERFLY", null, null));
            achievements.Add(new AchievementsEntry(ACHIEVEMENTS_ID_FRIENDLEADER, "LEAD_FRIENDS", null, "1,5,10,20,40,80", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_PLACEHOLDER", null, null));
            this.AchievementsManager = new AchievementsManager(achievements);
            System.Collections.Generic.List<SuperSpawnEntry> superSpawn = new System.Collections.Generic.List<SuperSpawnEntry>();
            // Super spawn rows take a chain length and then two numbers that never decrease as the
            // length grows. Lengths 0 to 3 give 0 and 0. The first number becomes non-zero at
            // length 4 (10) and the second at length 7 (20), reaching 85 and 50 at length 10.
            superSpawn.Add(new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_0, 0, 0));
            superSpawn.Add(new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_1, 0, 0));
            superSpawn.Add(new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_2, 0, 0));
            superSpawn.Add(new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_3, 0, 0));
            superSpawn.Add(new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_4, 10, 0));
            superSpawn.Add(new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_5, 25, 0));
            superSpawn.Add(new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_6, 35, 0));
            superSpawn.Add(new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_7, 50, 20));
            superSpawn.Add(new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_8, 60, 30));
            superSpawn.Add(new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_9, 75, 40));
            superSpawn.Add(new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_10, 85, 50));
            this.SuperSpawnManager = new SuperSpawnManager(superSpawn);           
        }
		
        /// <summary>
        /// The constructor sets each manager property once. Its public setter allows replacement at
        /// any time, and a replacement is seen by every caller sharing Instance.
        /// </summary>
        public RoadBlocksManager RoadBlocksManager { get; set; }
		
        public TuningManager TuningManager { get; set; }
		
        public DailyRewardsManager DailyRewardsManager { get; set; }
		
        public StarterPackManager StarterPackManager { get; set; }
		
        public ProgressRewardsManager ProgressRewardsManager { get; set; }
		
        public ScoreTunerManager ScoreTunerManager { get; set; }
		
        public WorldsManager WorldsManager { get; set; }
		
        public ConsumablesManager ConsumablesManager { get; set; }
		
        public DropRatesManager DropRatesManager { get; set; }
		
        public MapViewsManager MapViewsManager { get; set; }
		
        public BossManager BossManager { get; set; }
		
        public GrumpyBattleManager GrumpyBattleManager { get; set; }
		
        public BossAbilitiesManager BossAbilitiesManager { get; set; }
		
        public BossAbilityTypesManager BossAbilityTypesManager { get; set; }
		
        public TileColorsManager TileColorsManager { get; set; }
		
        public ScoreManager ScoreManager { get; set; }
		
        public ScoreTiersManager ScoreTiersManager { get; set; }
		
        public IAPManager IAPManager { get; set; }
		
        public ChinaIAPManager ChinaIAPManager { get; set; }
		
        public SoftCurrencyManager SoftCurrencyManager { get; set; }
		
        public AchievementsManager AchievementsManager { get; set; }
		
        public SuperSpawnManager SuperSpawnManager { get; set; }		
		
        /// <summary>
        /// Creates the single Config on first read and returns that same object on every later
        /// read. No setter exists, so the object cannot be swapped from outside.
        /// </summary>
        public static Config Instance {
            get{ 
                // The first read pays the cost of building every table; later reads only test this
                // field.
                if (instance == null) {
                    instance = new Config();
                }
                return instance;
            }
        }
    }
}
