/*
 * Holds the sprites, colors and particle objects assigned on this component, and loads tile
 * prefabs from Resources the first time each prefab property is read, keeping the result for later
 * reads. Awake renames the host object to NAME and stores the component found under that name in a
 * static field, so other code reaches it through get() until OnDestroy clears it. LineColors
 * builds its color map from the color fields on first access.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * Class for loading and holding assets used throughout the game mode.
 */
public class GameModeAssets : MonoBehaviour {
    
    /// <summary>
    /// Name given to the host object in Awake and used again to look that object up.
    /// </summary>
    public const string NAME = "GameModeAssets";

    //Prefabs for spawning
    private TileGraphics _TilePrefab;
    private BossTileGraphics _BossPrefab;
    private SuperGrumpyTileGraphics _SuperGrumpyPrefab;
    private TotemTileGraphics _TotemTilePrefab;
    private GridCellBGGraphic _BGPrefab;

    //other
    public GameObject _GrandeFinaleParticles;
    public GameObject _GrandeFinaleBGParticles;
    public GameObject _BossDeathParticles;

    public Sprite _Tile1;
    public Sprite _Tile2;
    public Sprite _BossTileBG;
    public Sprite _GrumpyTileBG;

    public Sprite _CornerPosit;
    public Sprite _CornerNegat;
    public Sprite _Straight;
    public Sprite _Connector;

    public Sprite _PurpleGoo;
    public Sprite _MagicDust;

    //Colors
    public Color _Red;
    public Color _Purple;
    public Color _Green;
    public Color _Blue;
    public Color _Yellow;
    public Color _Pink;

    //Objectives colors:
    private Dictionary<int, Color> _LineColors;

    //Objective Text Colors
    public Color _ObjectiveTextRed;
    public Color _ObjectiveTextGreen;


    private static GameModeAssets _Instance;

    /// <summary>
    /// The simple-sprites flag on GeneralManager picks the plain or full tile prefab at the first
    /// successful load. The cached prefab is kept afterwards, so changing the flag later does not
    /// swap it. Resources.Load returns null when no asset is at the path, and in that case the load
    /// is tried again on the next read.
    /// </summary>
    public TileGraphics tilePrefab
    {
        get
        {
            if (_TilePrefab == null)
            {
                if (GeneralManager.instance._UseSimpleSprites)
                {
                    _TilePrefab = Resources.Load<TileGraphics>("Prefabs/TileSimple");
                }
                else
                {
                    _TilePrefab = Resources.Load<TileGraphics>("Prefabs/Tile");
                }
            }
            return _TilePrefab;
        }
    }

    /// <summary>
    /// Loads Prefabs/BossTile once and caches it. The other prefab properties below follow the same
    /// lazy, cached pattern.
    /// </summary>
    public BossTileGraphics bossPrefab
    {
        get
        {
            if (_BossPrefab == null)
            {
                if (GeneralManager.instance._UseSimpleSprites)
                {
                    _BossPrefab = Resources.Load<BossTileGraphics>("Prefabs/BossTile");
                }
                else
                {
                    _BossPrefab = Resources.Load<BossTileGraphics>("Prefabs/BossTile");
                }
            }
            return _BossPrefab;
        }
    }

    public SuperGrumpyTileGraphics superGrumpyPrefab
    {
        get
        {
            if (_SuperGrumpyPrefab == null)
            {
                if (GeneralManager.instance._UseSimpleSprites)
                {
                    _SuperGrumpyPrefab = Resources.Load<SuperGrumpyTileGraphics>("Prefabs/SuperGrumpyTile");
                }
                else
                {
                    _SuperGrumpyPrefab = Resources.Load<SuperGrumpyTileGraphics>("Prefabs/SuperGrumpyTile");
                }
            }
            return _SuperGrumpyPrefab;
        }
    }

    public TotemTileGraphics totemPrefab
    {
        get
        {
            if (_TotemTilePrefab == null)
            {
                if (GeneralManager.instance._UseSimpleSprites)
                {
                    _TotemTilePrefab = Resources.Load<TotemTileGraphics>("Prefabs/TotemTile");
                }
                else
                {
                    _TotemTilePrefab = Resources.Load<TotemTileGraphics>("Prefabs/TotemTile");
                }
            }
            return _TotemTilePrefab;
        }
    }

    public GridCellBGGraphic bgPrefab
    {
        get
        {
            if (_BGPrefab == null)
            {
                if (GeneralManager.instance._UseSimpleSprites)
                {
                    _BGPrefab = Resources.Load<GridCellBGGraphic>("Prefabs/BGTile");
                }
                else
                {
                    _BGPrefab = Resources.Load<GridCellBGGraphic>("Prefabs/BGTile");
                }
            }
            return _BGPrefab;
        }
    }

    /// <summary>
    /// The map is built on first access from the color field values at that moment. Its keys are
    /// TileBase color-bit constants, with COLOR_ALL mapped to pink. Later changes to the color
    /// fields are not reflected in the map.
    /// </summary>
    public Dictionary<int, Color> LineColors
    {
        get 
        {
            if (_LineColors == null)
            {
                _LineColors = new Dictionary<int, Color>();
                _LineColors.Add(TileBase.COLOR_BITS_RED, _Red);
                _LineColors.Add(TileBase.COLOR_BITS_PURPLE, _Purple);
                _LineColors.Add(TileBase.COLOR_BITS_GREEN, _Green);
                _LineColors.Add(TileBase.COLOR_BITS_BLUE, _Blue);
                _LineColors.Add(TileBase.COLOR_BITS_YELLOW, _Yellow);
                _LineColors.Add(TileBase.COLOR_ALL, _Pink);
            }
            return _LineColors;
        }
    }

    /// <summary>
    /// Renaming the host object first lets GameObject.Find locate an object by NAME. _Instance
    /// takes the GameModeAssets component from whichever object Find returns.
    /// </summary>
    void Awake()
    {
        name = NAME;
        _Instance = GameObject.Find(NAME).GetComponent<GameModeAssets>();
    }

    /// <summary>
    /// Clears the static reference so get() returns null once this component is destroyed.
    /// </summary>
    void OnDestroy()
    {
        _Instance = null;
    }

    /// <summary>
    /// Returns null before any Awake has run or after OnDestroy.
    /// </summary>
    public static GameModeAssets get()
    {
        return _Instance;
    }
}
