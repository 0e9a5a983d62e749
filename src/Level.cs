/*
 * Wraps one level's configuration record and turns it into the data used to set up play: objective
 * targets, the starting tile grid, consumable and booster slots, a move limit and drop-rate
 * settings. The constructor copies the record's fields and parses objectives at once. Slots, drop
 * rates and tiles are built lazily on first access and then cached. Drop rates depend on the
 * objective bits, and tile reading depends on drop rates because cells without a colour get a
 * random one from them, so the first read of tiles may also create the drop-rate handler. Tile
 * data is a semicolon-separated list of comma-separated layers of numeric codes, decoded cell by
 * cell and stored with rows flipped vertically.
 */
using System;
using System.Collections.Generic;
using com.valnoza.config.generated;

public class Level
{

    /// <summary>
    /// Marks an objective to skip or a slot to empty. getConsus, getBoosters and parseObjectives
    /// compare it case-sensitively, while objToInt upper-cases its input first.
    /// </summary>
    public const string NONE = "NONE";
    public const string BOSS = "BOSS";
    public const string SUPER_GRUMPY = "SUPER_GRUMPY";
	/// <summary>
	/// Matched only inside objToInt after upper-casing, so "score" or "Score" in config also map to
	/// -2.
	/// </summary>
	private const string SCORE = "SCORE";
    public const int MAX_LEVELS = 30;

    /// <summary>
    /// turnsAllowed reports this count instead of the real limit when the level has no move limit.
    /// </summary>
    private const int ENDLESS_FAKE_TURNS = 20;

    /// <summary>
    /// These start at -1, but the constructor always overwrites them from the level record.
    /// </summary>
    private int _LevelId = -1;
    private int _Width = -1;
    private int _Height = -1;

    /// <summary>
    /// One entry per cell (width * height), filled by readTileData with the bottom row of the
    /// source data stored first.
    /// </summary>
    private TileTypeDesc[] _Tiles;

	private LevelInfo _LevelInfo;
	/// <summary>
	/// Raw layer text taken from the Level that GeneralManager.loadTiledLevel returns, not from
	/// this level's own record.
	/// </summary>
	private string _TileData;
    /// <summary>
    /// Copied from the record in the constructor; readTileData reads this field on the separately
    /// loaded Level.
    /// </summary>
    public string _LevelData;
	
	private bool _EndlessTurns;
	private int  _TurnsAllowed;
    private int _NoSadMusicTurns;

    /// <summary>
    /// Set only inside the dropRates getter, so it stays false until the drop-rate handler is first
    /// built.
    /// </summary>
    private bool _EasierBecauseOfTries;
    /// <summary>
    /// Both slot arrays are null until getConsus or getBoosters first runs; after that the cached
    /// array is returned.
    /// </summary>
    private ConsumablesEntry[] _LevelConsumables;
    private ConsumablesEntry[] _LevelBoosters;
    /// <summary>
    /// Stays -1 unless a boss or super-grumpy objective is parsed; then it holds that objective's
    /// value, and a later such objective overwrites an earlier one.
    /// </summary>
    private int _MultiTileID = -1;
    private int _ObjectiveBits;
    /// <summary>
    /// Both maps are keyed by the objToInt result: -2 for score, or a tile bit value.
    /// </summary>
    private Dictionary<int, int> _Objectives;
    private Dictionary<int, int> _OriginalObjectives;

    private DropRateHandler _DropRates;
    /// <summary>
    /// Cell text consumed from the front by parseNextAttribute and parseExtraData; each call
    /// shortens it.
    /// </summary>
    private string _CurrentCellStr;
    /// <summary>
    /// info is dereferenced at once, so it must not be null. Only objectives are parsed here; tiles
    /// and drop rates wait until first use.
    /// </summary>
    public Level(LevelInfo info)
    {
        _LevelInfo = info;

        _LevelId = info.Id;
        _Width = info.LevelWidth;
        _Height = info.LevelHeight;
        _LevelData = info.LevelData;
        // A move count of 0 means the level has no move limit; _TurnsAllowed still keeps the 0.
        _EndlessTurns = info.MovesRemaining == 0;
        _TurnsAllowed = info.MovesRemaining;
        _NoSadMusicTurns = info.NoSadMusicTurns;
        
        // Must come after _LevelInfo is assigned, because parsing reads the objective arrays from
        // it.
        parseObjectives();
    }


    /// <summary>
    /// Five default consumable slots, with the last two empty. They are built by the runtime's
    /// static initialization of Level, so Config.Instance must already be usable by then.
    /// </summary>
    public static readonly ConsumablesEntry[] DEFAULT_CONSUS = new ConsumablesEntry[]
    {
        Config.Instance.ConsumablesManager.FindById("maraca"),
        Config.Instance.ConsumablesManager.FindById("harp"),
        Config.Instance.ConsumablesManager.FindById("drums"),
        null,
        null,
    };

    /// <summary>
    /// Five default booster slots, with the second and fourth empty; getBoosters overrides them per
    /// index.
    /// </summary>
    public static readonly ConsumablesEntry[] DEFAULT_BOOSTERS = new ConsumablesEntry[]
    {
		Config.Instance.ConsumablesManager.FindById("grow"),
        null,
        Config.Instance.ConsumablesManager.FindById("extraMoves"),
        null,
        Config.Instance.ConsumablesManager.FindById("happees"),
    };

    /// <summary>
    /// Maps an objective name to its key: NONE gives -1, SCORE gives -2, and any other name gives
    /// the Bits of the matching tile-colour entry. A null name throws at ToUpper.
    /// </summary>
    public static int objToInt(string objectiveConfigName)
    {
        // Upper-casing makes the NONE and SCORE checks and the colour lookup case-insensitive, so
        // "none" returns -1 here.
        objectiveConfigName = objectiveConfigName.ToUpper();
        switch( objectiveConfigName )
        {
            case NONE:
                return -1;
			case SCORE:
				return -2;
            default:
                // The lookup uses the upper-cased name, so the config ids must match that form.
                TileColorsEntry entry = Config.Instance.TileColorsManager.FindById(objectiveConfigName);
                return entry.Bits;
        }
    }
	
    /// <summary>
    /// -1 unless the objectives named a boss or super-grumpy; dropRates uses it to find the boss
    /// entry.
    /// </summary>
    public int multiTileID
    {
        get
        {
            return _MultiTileID;
        }
    }
	
	/// <summary>
	/// Builds the consumable slots once: it copies the defaults, then lets slot i of the level's
	/// list replace default slot i. Example: level list {"", "NONE", "drums"} gives maraca, null,
	/// drums, null, null. The same array is returned on every later call, so changes a caller makes
	/// to it persist.
	/// </summary>
	public ConsumablesEntry[] getConsus()
	{
		if(_LevelConsumables == null)
		{
			// A fresh copy keeps the shared static defaults from being changed by per-level
			// overrides.
			_LevelConsumables = new ConsumablesEntry[DEFAULT_CONSUS.Length];
			DEFAULT_CONSUS.CopyTo(_LevelConsumables, 0);
			
			for(int i = 0; i < _LevelInfo.Consumables.Length; ++i)
            {
                string level_item = _LevelInfo.Consumables[i];
                // This exact-case "NONE" empties the slot even if the default had an item.
                if(level_item == NONE)
                {
                    _LevelConsumables[i] = null;
                }
                else if(!string.IsNullOrEmpty(level_item))
                {
                    ConsumablesEntry e = Config.Instance.ConsumablesManager.FindById(level_item);
                    // An id the manager does not find also leaves the default in place rather than
                    // emptying the slot.
                    if(e != null)
                    {
                        _LevelConsumables[i] = e;
                    }
                }
            }
		}
		return _LevelConsumables;
	}
	
	/// <summary>
	/// Same override rules as getConsus, applied to the booster defaults. Example: level list
	/// {"NONE", "grow"} gives null, grow, extraMoves, null, happees.
	/// </summary>
	public ConsumablesEntry[] getBoosters()
	{
		if(_LevelBoosters == null)
		{
			_LevelBoosters = new ConsumablesEntry[DEFAULT_BOOSTERS.Length];
			DEFAULT_BOOSTERS.CopyTo(_LevelBoosters, 0);
			
			for(int i = 0; i < _LevelInfo.Boosters.Length; ++i)
            {
                string level_item = _LevelInfo.Boosters[i];
                if(level_item == NONE)
                {
                    _LevelBoosters[i] = null;
                }
                else if(!string.IsNullOrEmpty(level_item))
                {
                    ConsumablesEntry e = Config.Instance.ConsumablesManager.FindById(level_item);
                    if(e != null)
                    {
                        _LevelBoosters[i] = e;
                    }
                }
            }
		}
		return _LevelBoosters;
	}
    /// <summary>
    /// OR of every positive objective key; score (-2) and none (-1) never add bits.
    /// </summary>
    public int objectiveBits
    {
        get
        {
            return _ObjectiveBits;
        }
    }

    /// <summary>
    /// Built on first access. Boss levels add the boss's tile colours to the objective bits before
    /// the handler is created. Whether the easier mode applies is decided once here, from the
    /// stored fail count, and then initial probabilities are generated for the not-difficult case.
    /// </summary>
    public DropRateHandler dropRates
    {
        get
        {
            if(_DropRates == null)
            {
                int multiColorBits = 0;
                // Only a boss objective pulls in multi-colour bits; a super-grumpy objective sets
                // _MultiTileID but is not looked up here.
                if( (_ObjectiveBits & TileBase.SPECIAL_BITS_BOSS) > 0 )
                {
                    BossEntry bossEntry = Config.Instance.BossManager.FindById(_MultiTileID);
                    multiColorBits = MultiTile.getMultiColorBitsFromEntryString(bossEntry.TileColors);
                }
                // _DropRates is assigned before refreshDropRates runs, so the getter call inside
                // refreshDropRates returns it instead of building it again.
                _DropRates = new DropRateHandler(_LevelInfo.DropRatesOfLevel, _ObjectiveBits|multiColorBits);
                int desiredTries = GeneralManager.getFailCountForLevel(_LevelId);
                // Example: EasierAfterTries 3 and 4 recorded fails give true; 3 fails gives false.
                // Levels without a move limit never get the easier mode.
                _EasierBecauseOfTries = (desiredTries>_LevelInfo.EasierAfterTries) && !_EndlessTurns;
                // With turnsLeft 0 the difficult flag is always false, so this sets the baseline
                // probabilities.
                refreshDropRates(0);
            }
            return _DropRates;
        }
    }
    
    /// <summary>
    /// The first read loads and decodes the whole grid, which may also build the drop-rate handler.
    /// </summary>
    public TileTypeDesc[] tiles
    {
        get
        {
            if(_Tiles == null)
            {
                readTileData();
            }
            return _Tiles;
        }
    }
    
    /// <summary>
    /// Regenerates tile probabilities for the current move count. Calling it before dropRates was
    /// ever read first builds the handler, which already runs refreshDropRates(0), so generation
    /// then happens twice.
    /// </summary>
    public void refreshDropRates(int turnsLeft)
    {
        // Example: DifficultLastTurns 3 gives difficult for turnsLeft 3, 2 and 1, but not for 4 or
        // 0. A DifficultLastTurns of 0 or a level without a move limit never counts as difficult.
        bool difficult = (_EndlessTurns==false) && turnsLeft > 0 && _LevelInfo.DifficultLastTurns > 0 &&
                (turnsLeft <= _LevelInfo.DifficultLastTurns);
        dropRates.generateTileInitProbs(difficult, _EasierBecauseOfTries);
    }
    
    /// <summary>
    /// Fills both objective maps with the same values. objectives is what callers may change during
    /// play; originalObjectives keeps the starting targets. The bits of every tile objective are ORed
    /// into _ObjectiveBits.
    /// </summary>
    void parseObjectives()
    {
        // Resets state, so the maps and bits reflect only the current record.
        _ObjectiveBits = 0;
        _Objectives = new Dictionary<int, int>();
        _OriginalObjectives = new Dictionary<int, int>();
        // ObjectiveValues is read at the same index, so it needs at least as many entries as
        // ObjectiveTypes.
        for(int i = 0; i < _LevelInfo.ObjectiveTypes.Length; ++i)
        {
            int value;
            string objStr = _LevelInfo.ObjectiveTypes[i];
			// This check is case-sensitive; a lower-case "none" passes it, objToInt turns it into
			// -1, and it is stored under key -1.
			if(objStr != NONE)
			{
				int type = objToInt(objStr);
				
				// For these two objective types the target count is always 1, and the configured
				// value is taken as the multi-tile id instead.
				if( type == TileBase.SPECIAL_BITS_BOSS || type == TileBase.SPECIAL_BITS_SUPER_GRUMPY )
				{
					value = 1;
					_MultiTileID = _LevelInfo.ObjectiveValues[i];
				}
				else
				{
					value = _LevelInfo.ObjectiveValues[i];
				}
				
				// SCORE (-2) is no tile bit: ORing it in would set every bit but the first.
				if (type > 0) _ObjectiveBits |= type;
				// Dictionary.Add throws ArgumentException if two objectives map to the same key.
				_Objectives.Add( type, value );
				_OriginalObjectives.Add( type, value );
				Console.Log( "Level Objective: " + type + ":" + value, string.Empty );
			}
        }
    }

    /// <summary>
    /// Decodes one cell by reading the code at index from each layer in turn and merging the result
    /// into desc. Colour, special and background bits are ORed across layers, while health slots
    /// are overwritten by the later layer. Example: layer 0 "78" and layer 1 "20" give purple-goo
    /// background, red, ice and Healths[0] = 1.
    /// </summary>
    TileTypeDesc tiledIDtoDesc( string[][] layers, int index, TileTypeDesc desc )
    {
        if( layers.Length == 0 )
        {
            return desc;
        }
        
        for( int i = 0; i < layers.Length; i++ )
        {
            string[] layer = layers[ i ];
            // An empty entry stops decoding for this cell, so any later layers at this index are
            // ignored.
            if( layer[ index ].Length == 0 )
            {
                return desc;
            }
            // Strips every character except digits and '.', so " 12\r" becomes "12"; a code
            // containing '.' then matches no case.
            string layerData = System.Text.RegularExpressions.Regex.Replace( layer[ index ], "[^.0-9]", String.Empty );
            // Codes not listed, such as "30" or "0", leave desc unchanged for this layer.
            switch( layerData )
            { 
                // Codes 1–5 are the plain colours; later groups repeat the same five-colour order:
                // blue, yellow, purple, red, green.
                case "1":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                    break;
                case "2":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                    break;
                case "3":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                    break;
                case "4":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_RED;
                    break;
                case "5":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                    break;
                case "6":                    
                    desc._Special |= TileBase.SPECIAL_BITS_HAPPEE;
                    break;
                case "7":                    
                    desc._Special |= TileBase.SPECIAL_BITS_GRUMPEE;
                    break;
                case "8":                    
                    desc._Special |= TileBase.SPECIAL_BITS_DELIVER;
                    break;
                case "9":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                    // Health slot 1 is set together with the sleepee bit, and slot 0 together with
                    // the ice bit, as in the cases below.
                    desc._Healths[ 1 ] = 1;
                    break;
                case "10":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                    desc._Healths[ 1 ] = 1;
                    break;
                case "11":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                    desc._Healths[ 1 ] = 1;
                    break;
                case "12":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_RED;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                    desc._Healths[ 1 ] = 1;
                    break;
                case "13":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                    desc._Healths[ 1 ] = 1;
                    break;
                case "14":                    
                    desc._Special |= TileBase.SPECIAL_BITS_VACANT;
                    break;
                // These listed codes, and also 32 and 63, are accepted but add nothing.
                case "15":
                case "16":
                    break;
                case "17":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                    desc._Special |= TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 1;
                    break;
                case "18":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                    desc._Special |= TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 1;
                    break;
                case "19":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                    desc._Special |= TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 1;
                    break;
                case "20":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_RED;
                    desc._Special |= TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 1;
                    break;
                case "21":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                    desc._Special |= TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 1;
                    break;
                case "22":                    
                    desc._Special |= TileBase.SPECIAL_BITS_ICE | TileBase.SPECIAL_BITS_HAPPEE;
                    desc._Healths[ 0 ] = 1;
                    break;
                case "23":                    
                    desc._Special |= TileBase.SPECIAL_BITS_ICE | TileBase.SPECIAL_BITS_GRUMPEE;
                    desc._Healths[ 0 ] = 1;
                    break;
                case "24":                    
                    desc._Special |= TileBase.SPECIAL_BITS_ICE | TileBase.SPECIAL_BITS_DELIVER;
                    desc._Healths[ 0 ] = 1;
                    break;
                case "25":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                    desc._Healths[ 1 ] = 2;
                    break;
                case "26":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                    desc._Healths[ 1 ] = 2;
                    break;
                case "27":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                    desc._Healths[ 1 ] = 2;
                    break;
                case "28":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_RED;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                    desc._Healths[ 1 ] = 2;
                    break;
                case "29":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                    desc._Healths[ 1 ] = 2;
                    break;
                case "31":                    
                    desc._Special |= TileBase.SPECIAL_BITS_BOSS;
                    break;
                case "32":                    
                    break;
                case "33":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                    desc._Special |= TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 2;
                    break;
                case "34":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                    desc._Special |= TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 2;
                    break;
                case "35":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                    desc._Special |= TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 2;
                    break;
                case "36":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_RED;
                    desc._Special |= TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 2;
                    break;
                case "37":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                    desc._Special |= TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 2;
                    break;
                case "38":                    
                    desc._Special |= TileBase.SPECIAL_BITS_ICE | TileBase.SPECIAL_BITS_HAPPEE;
                    desc._Healths[ 0 ] = 2;
                    break;
                case "39":                    
                    desc._Special |= TileBase.SPECIAL_BITS_ICE | TileBase.SPECIAL_BITS_GRUMPEE;
                    desc._Healths[ 0 ] = 2;
                    break;
                case "40":                    
                    desc._Special |= TileBase.SPECIAL_BITS_ICE | TileBase.SPECIAL_BITS_DELIVER;
                    desc._Healths[ 0 ] = 2;
                    break;
                case "41":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 1;
                    desc._Healths[ 1 ] = 1;
                    break;
                case "42":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 1;
                    desc._Healths[ 1 ] = 1;
                    break;
                case "43":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 1;
                    desc._Healths[ 1 ] = 1;
                    break;
                case "44":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_RED;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 1;
                    desc._Healths[ 1 ] = 1;
                    break;
                case "45":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 1;
                    desc._Healths[ 1 ] = 1;
                    break;
                case "46":                    
                    desc._Special |= TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 2;
                    break;
                case "47":                    
                    // 47 sets the _NoTile flag instead of any bits.
                    desc._NoTile = true;
                    break;
                case "48":                    
                    desc._Special |= TileBase.SPECIAL_BITS_INVISIBLE_VACANT;
                    break;
                case "49":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                    desc._Special |= TileBase.SPECIAL_BITS_FLEA;
                    break;
                case "50":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                    desc._Special |= TileBase.SPECIAL_BITS_FLEA;
                    break;
                case "51":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                    desc._Special |= TileBase.SPECIAL_BITS_FLEA;
                    break;
                case "52":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_RED;
                    desc._Special |= TileBase.SPECIAL_BITS_FLEA;
                    break;
                case "53":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                    desc._Special |= TileBase.SPECIAL_BITS_FLEA;
                    break;
                case "54":                    
                    desc._Special |= TileBase.SPECIAL_BITS_FLEA | TileBase.SPECIAL_BITS_HAPPEE;
                    break;
                case "55":                    
                    desc._Special |= TileBase.SPECIAL_BITS_FLEA | TileBase.SPECIAL_BITS_GRUMPEE;
                    break;
                case "57":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 2;
                    desc._Healths[ 1 ] = 1;
                    break;
                case "58":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 2;
                    desc._Healths[ 1 ] = 1;
                    break;
                case "59":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 2;
                    desc._Healths[ 1 ] = 1;
                    break;
                case "60":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_RED;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 2;
                    desc._Healths[ 1 ] = 1;
                    break;
                case "61":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 2;
                    desc._Healths[ 1 ] = 1;
                    break;
                case "62":                    
                    desc._Special |= TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 1;
                    break;
                case "63":                    
                    break;
                case "64":                    
                    desc._Special |= TileBase.SPECIAL_BITS_OUT_OF_BOUNDS;
                    break;
                case "73":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 1;
                    desc._Healths[ 1 ] = 2;
                    break;
                case "74":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 1;
                    desc._Healths[ 1 ] = 2;
                    break;
                case "75":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 1;
                    desc._Healths[ 1 ] = 2;
                    break;
                case "76":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_RED;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 1;
                    desc._Healths[ 1 ] = 2;
                    break;
                case "77":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 1;
                    desc._Healths[ 1 ] = 2;
                    break;
                case "78":                    
                    desc._CellBG |= TileBase.BG_BITS_PURPLE_GOO;
                    break;
                case "79":                    
                    desc._CellBG |= TileBase.BG_BITS_MAGIC_DUST;
                    break;
                case "81":                    
                    desc._Special |= TileBase.SPECIAL_BITS_SUPER_GRUMPY;
                    break;
                case "89":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 2;
                    desc._Healths[ 1 ] = 2;
                    break;
                case "90":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 2;
                    desc._Healths[ 1 ] = 2;
                    break;
                case "91":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 2;
                    desc._Healths[ 1 ] = 2;
                    break;
                case "92":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_RED;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 2;
                    desc._Healths[ 1 ] = 2;
                    break;
                case "93":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                    desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                    desc._Healths[ 0 ] = 2;
                    desc._Healths[ 1 ] = 2;
                    break;
                case "105":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                    desc._Special |= TileBase.SPECIAL_BITS_TOTEM;
                    break;
                case "106":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                    desc._Special |= TileBase.SPECIAL_BITS_TOTEM;
                    break;
                case "107":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                    desc._Special |= TileBase.SPECIAL_BITS_TOTEM;
                    break;
                case "108":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_RED;
                    desc._Special |= TileBase.SPECIAL_BITS_TOTEM;
                    break;
                case "109":                    
                    desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                    desc._Special |= TileBase.SPECIAL_BITS_TOTEM;
                    break;
            }
        
        }
        // desc is returned, so the caller uses this value rather than relying on its argument
        // being changed.
        return desc;
    }

    /// <summary>
    /// Loads the level layout, splits it into layers and fills _Tiles with one decoded description
    /// per cell. Cells that end up with no colour and no colour-optional special bit get a random
    /// colour from drop rates. Every coloured cell gets Healths[3] = 1.
    /// </summary>
    void readTileData()
    {
        // The layout comes from a separately loaded Level for the same id; only its _LevelData is
        // used.
        Level _level = GeneralManager.loadTiledLevel( _LevelId );
        _TileData = _level._LevelData;

        string[] splitData = _TileData.Split( new char[] { ';' } );
        // The last ';'-separated part is not kept as a layer: "a,b;c,d;" splits into 3 parts and
        // gives 2 layers.
        string[][] layers = new string[ splitData.Length-1 ][];
        layers[0] = splitData[ 0 ].Split( new char[] { ',' } );
        // A second layer is filled only when the split yields exactly three parts.
        if( splitData.Length == 3 )
        {
            layers[ 1 ] = splitData[ 1 ].Split( new char[] { ',' } );
        }

        // The cell count comes from the record's width and height; each layer needs at least this
        // many comma-separated entries.
        int numCells = (_Width*_Height);

        _Tiles = new TileTypeDesc[numCells];

        int x, y;
        for( int cellDataIndex = 0; cellDataIndex < numCells; cellDataIndex++ )
        {
            // The source data is row-major with row 0 at the top.
            x = cellDataIndex % _Width;
            y = cellDataIndex / _Width;

            // Example: width 4 and height 3, index 1 gives x 1 and y 0, so mapIdx is 2*4+1 = 9, in
            // the top row of _Tiles.
            int mapIdx = ((_Height-1-y)*_Width) + x; // Flip upside down

        	TileTypeDesc desc = new TileTypeDesc();
            desc = tiledIDtoDesc( layers, cellDataIndex, desc );

            // Special bits in SPECIAL_MASK_COLOR_OPTIONAL let a cell stay colourless; any other
            // cell without a code colour is given one here.
            if( desc._ColorBits == 0 && (desc._Special&TileBase.SPECIAL_MASK_COLOR_OPTIONAL) == 0 )
            {
                // The first time this runs it builds the drop-rate handler through the dropRates
                // getter.
                desc._ColorBits = dropRates.getRandomTileColorFromDroprates();
            }
            if(desc._ColorBits != 0)
            {
                // Slot 3 is set only for cells that have colour bits after the random fill.
                desc._Healths[3] = 1;
			}
            _Tiles[mapIdx] = desc;
        }
    }

    /// <summary>
    /// Consumes one attribute letter from the front of _CurrentCellStr and applies it to desc.
    /// Colour letters and 'I' and 'S' may be followed by a number that parseExtraData reads into a
    /// health slot. Example: "I2b" sets ice with Healths[0] = 2 and leaves "b".
    /// </summary>
    void parseNextAttribute( TileTypeDesc desc )
    {
        // _CurrentCellStr must be non-empty here, or indexing [0] throws.
        char nextChar = _CurrentCellStr[0];
        int extraDataIndex = -1;
        switch(nextChar)
        {
            // Colour letters replace the colour bits instead of ORing them, so the last colour
            // letter wins, and they send digits to health slot 3.
            case 'g':
                desc._ColorBits = TileBase.COLOR_BITS_GREEN;
                extraDataIndex = 3;
                break;
            case 'r':
                desc._ColorBits = TileBase.COLOR_BITS_RED;
                extraDataIndex = 3;
                break;
            case 'y':
                desc._ColorBits = TileBase.COLOR_BITS_YELLOW;
                extraDataIndex = 3;
                break;
            case 'b':
                desc._ColorBits = TileBase.COLOR_BITS_BLUE;
                extraDataIndex = 3;
                break;
            case 'p':
                desc._ColorBits = TileBase.COLOR_BITS_PURPLE;
                extraDataIndex = 3;
                break;
            // 'H' marks every colour at once, with no count following.
            case 'H':
                desc._Special |= TileBase.SPECIAL_BITS_HAPPEE;
                desc._ColorBits = TileBase.COLOR_ALL;
                break;
            case 'F':
                desc._Special |= TileBase.SPECIAL_BITS_FLEA;
                break;
            case 'D':
                desc._Special |= TileBase.SPECIAL_BITS_DELIVER;
                break;
            case 'G':
                desc._Special |= TileBase.SPECIAL_BITS_GRUMPEE;
                break;
            case 'X':
            case 'x':
                desc._Special |= TileBase.SPECIAL_BITS_INVISIBLE_VACANT;
                break;
            case 'v':
                desc._Special |= TileBase.SPECIAL_BITS_VACANT;
                break;
            case 'B':
                desc._Special |= TileBase.SPECIAL_BITS_BOSS;
                break;
            case 'U':
                desc._Special |= TileBase.SPECIAL_BITS_SUPER_GRUMPY;
                break;
            // 'I' and 'S' read their counts into health slots 0 and 1.
            case 'I':
                desc._Special |= TileBase.SPECIAL_BITS_ICE;
                extraDataIndex = 0;
                break;
            case 'S':
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                extraDataIndex = 1;
                break;
            case 'T':
                desc._Special |= TileBase.SPECIAL_BITS_FLEA;
                break;
            case 'O':
                desc._Special |= TileBase.SPECIAL_BITS_OUT_OF_BOUNDS;
                break;
            case 'P':
                desc._CellBG |= TileBase.BG_BITS_PURPLE_GOO;
                break;
            case 'M':
                desc._CellBG |= TileBase.BG_BITS_MAGIC_DUST;
                break;
            // 'N' and any unlisted character are consumed without changing desc.
            case 'N':
                break;
        }

        // The letter is removed before the count is parsed, so parseExtraData sees the digits at
        // the front.
        _CurrentCellStr = _CurrentCellStr.Remove(0,1);

        if(extraDataIndex >= 0)
        {
            parseExtraData( extraDataIndex, desc);
        }
    }

    /// <summary>
    /// Reads the run of leading digits in _CurrentCellStr into t._Healths[extraDataIndex] and
    /// removes them. With no digits the slot gets 1. Example: "12r" stores 12 and leaves "r".
    /// </summary>
    void parseExtraData( int extraDataIndex, TileTypeDesc t )
    {
        int strIndex = 0;
        while(strIndex < _CurrentCellStr.Length && Char.IsDigit(_CurrentCellStr[strIndex]))
        {
            ++strIndex;
        }

        // A letter with no number after it counts as 1; "b" alone gives Healths[3] = 1.
        if(strIndex == 0)
        {
            t._Healths[extraDataIndex] = 1;
        }
        else
        {
            string hStr = _CurrentCellStr.Substring(0,strIndex);
            // A digit run too large for an int makes int.Parse throw OverflowException.
            t._Healths[extraDataIndex] = int.Parse(hStr);
        }
        // Removing exactly strIndex characters leaves the next attribute letter at the front for
        // the next parseNextAttribute call.
        _CurrentCellStr = _CurrentCellStr.Remove(0,strIndex);
    }

	/// <summary>
	/// Returns ENDLESS_FAKE_TURNS (20) for a level without a move limit, otherwise the configured
	/// count.
	/// </summary>
	public int  turnsAllowed
	{
		get
		{
			return (_EndlessTurns)? ENDLESS_FAKE_TURNS : _TurnsAllowed;
		}
	}

	public bool endlessTurns
	{
		get
		{
			return _EndlessTurns;
		}
	}
	
	/// <summary>
	/// Returns the live map, so changes made through it stay visible to every caller.
	/// </summary>
	public Dictionary<int, int> objectives
	{
		get
		{
			return _Objectives;
		}
	}

	/// <summary>
	/// Built with the same entries as objectives but kept as a separate map, so changes to
	/// objectives do not reach it.
	/// </summary>
	public Dictionary<int, int> originalObjectives
	{
		get
		{
			return _OriginalObjectives;
		}
	}

    /// <summary>
    /// Builds a cell key such as "3:5" from x 3 and y 5; negative coordinates keep their sign, as
    /// in "-1:2".
    /// </summary>
    public static string createKey( int x, int y )
    {
        return x.ToString() + ":" + y.ToString();
    }

    public int levelId
    {
        get
        {
            return _LevelId;
        }
    }
    
    public string levelIdAsString
    {
        get
        {
            return _LevelId.ToString();
        }
    }

    public int width
    {
        get
        {
            return _Width;
        }
    }

    public int height
    {
        get
        {
            return _Height;
        }
    }

    public int noSadMusicTurns
    {
        get
        {
            return _NoSadMusicTurns;
        }
    }

    /// <summary>
    /// Creates the drop-rate handler on first use, then hands the tile to it for initialisation.
    /// </summary>
    public void initTileByPercentage(Tile tile)
    {
        dropRates.initTileByPercentage( tile );
    }

    /// <summary>
    /// Reading this builds the drop-rate handler if needed and returns the handler's own map.
    /// </summary>
    public Dictionary<int, int> tileInitProbsByColor
    {
        get
        {
            return dropRates.tileInitProbsByColor;
        }
    }
}
