/*
 * Holds the game-side state of one grid tile: its cell, its colour and special-kind bit flags, and
 * a stack of health layers, plus geometry helpers for distance, range and chain crossings. Bit
 * values come from the generated Config colour table when the class is first used, and the
 * SPECIAL_MASK groups combine them so each rule, such as whether a tile drops or chains, is one
 * AND test. init sets position and health arrays, then runs changeColor, which calls
 * changeSpecial, which calls ensureHealths; the arrays must exist before either colour method
 * runs. reduceHealth then spends the layers in order.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using com.valnoza.config.generated;


//--------------------------------------------------
public class
TileBase
{
    /// <summary>
    /// With c as _STileOctCornerOfstNorm, the four tests reduce to |offX + offY| &lt;= 2c and |offY
    /// - offX| &lt;= 2c, a square turned 45 degrees about the centre; points on an edge count as
    /// inside. Example with c = 0.5: (0.4, 0.4) sums to 0.8 and is inside, (0.6, 0.6) sums to 1.2
    /// and is outside.
    /// </summary>
    public bool isInside(float offX, float offY)
    {
        if ((offX + _STileOctCornerOfstNorm) < -_STileOctCornerOfstNorm - offY)
            return false;
        if (-(offX - _STileOctCornerOfstNorm) < -_STileOctCornerOfstNorm - offY)
            return false;
        if (offY - _STileOctCornerOfstNorm > offX + _STileOctCornerOfstNorm)
            return false;
        if (-(offX - _STileOctCornerOfstNorm) < offY - _STileOctCornerOfstNorm)
            return false;
        return true;
    }

    // table override becuase of grass cell which belongs to multiple Tiles so knows when touched even that not it's own cell.
    public virtual bool wantsToBeTouched
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// TILE_GRAPHIC_SIZE_H is 93 by integer division; the squared size is 34596.
    /// </summary>
    public
    const int
    TILE_GRAPHIC_SIZE =
    186,
    TILE_GRAPHIC_SIZE_SQ =
    TILE_GRAPHIC_SIZE * TILE_GRAPHIC_SIZE,
    TILE_GRAPHIC_SIZE_H =
    TILE_GRAPHIC_SIZE / 2,
    LARGE_SIZE =
    TILE_GRAPHIC_SIZE;

    public const int
    COLOR_BITS_NONE =
    0;
    /// <summary>
    /// Looked up by id in the generated config when the class is first used; COLOR_ALL below ORs
    /// them into one set.
    /// </summary>
    public static readonly int COLOR_BITS_GREEN = Config.Instance.TileColorsManager.FindById("GREEN").Bits;
    public static readonly int COLOR_BITS_RED = Config.Instance.TileColorsManager.FindById("RED").Bits;
    public static readonly int COLOR_BITS_PURPLE = Config.Instance.TileColorsManager.FindById("PURPLE").Bits;
    public static readonly int COLOR_BITS_BLUE = Config.Instance.TileColorsManager.FindById("BLUE").Bits;
    public static readonly int COLOR_BITS_YELLOW = Config.Instance.TileColorsManager.FindById("YELLOW").Bits;
    public static readonly int COLOR_BITS_FIRST = COLOR_BITS_GREEN;
    public static readonly int COLOR_BITS_LAST = COLOR_BITS_YELLOW;
    public static readonly int COLOR_ALL = COLOR_BITS_GREEN | COLOR_BITS_RED | COLOR_BITS_PURPLE | COLOR_BITS_BLUE | COLOR_BITS_YELLOW;
    public static readonly int COLOR_COUNT_NORMALS = Config.Instance.TileColorsManager.FindById("YELLOW").Number + 1;

    public static readonly int SPECIAL_BITS_FIRST_SHIFT = Config.Instance.TileColorsManager.FindById("ICE").Number;
    public static readonly int SPECIAL_BITS_ICE = Config.Instance.TileColorsManager.FindById("ICE").Bits;
    public static readonly int SPECIAL_BITS_FIRST = SPECIAL_BITS_ICE;
    public static readonly int SPECIAL_BITS_DELIVER = Config.Instance.TileColorsManager.FindById("DELIVERY").Bits;
    public static readonly int SPECIAL_BITS_BOSS = Config.Instance.TileColorsManager.FindById("BOSS").Bits;
    public static readonly int SPECIAL_BITS_GRUMPEE = Config.Instance.TileColorsManager.FindById("GRUMPY").Bits;
    public static readonly int SPECIAL_BITS_SLEEPEE = Config.Instance.TileColorsManager.FindById("SLEEPY").Bits;
    public static readonly int SPECIAL_BITS_HAPPEE = Config.Instance.TileColorsManager.FindById("HAPPY").Bits;
    public static readonly int SPECIAL_BITS_FLEA = Config.Instance.TileColorsManager.FindById("FLEA").Bits;
    public static readonly int BG_BITS_PURPLE_GOO = Config.Instance.TileColorsManager.FindById("GOO").Bits;
    public static readonly int BG_BITS_MAGIC_DUST = Config.Instance.TileColorsManager.FindById("DUST").Bits;
    public static readonly int SPECIAL_BITS_SUPER_GRUMPY = Config.Instance.TileColorsManager.FindById("SUPER_GRUMPY").Bits;
    public static readonly int SPECIAL_BITS_TOTEM = Config.Instance.TileColorsManager.FindById("TOTEM").Bits;


    public const int
    SPECIAL_BITS_NONE =
    0;

    public static readonly int SPECIAL_BITS_LAST_COLLECTBLE_SHIFT = Config.Instance.TileColorsManager.FindById("TOTEM").Number;

    /// <summary>
    /// The shift amount includes the + 1, since + binds tighter than &lt;&lt;. If the totem's
    /// Number were 12, this would be 1 &lt;&lt; 13, SPECIAL_BITS_VACANT 1 &lt;&lt; 14 and
    /// SPECIAL_BITS_OUT_OF_BOUNDS 1 &lt;&lt; 15, with SPECIAL_BITS_END_SHIFT 15.
    /// </summary>
    public static readonly int SPECIAL_BITS_INVISIBLE_VACANT =
    1
    <<
    SPECIAL_BITS_LAST_COLLECTBLE_SHIFT
    + 1;

    public static readonly int SPECIAL_BITS_VACANT =
    1
    <<
    SPECIAL_BITS_LAST_COLLECTBLE_SHIFT
    + 2;

    public static readonly int SPECIAL_BITS_OUT_OF_BOUNDS =
    1
    <<
    SPECIAL_BITS_LAST_COLLECTBLE_SHIFT
    + 3;

    public static readonly int SPECIAL_BITS_END_SHIFT =
    SPECIAL_BITS_LAST_COLLECTBLE_SHIFT
    + 3;

    /// <summary>
    /// Each mask below groups the special bits that share one rule; a tile belongs when any of its
    /// bits is set, as specialMatches tests.
    /// </summary>
    public static readonly int SPECIAL_MASK_MULTITILE =
    SPECIAL_BITS_BOSS
    | SPECIAL_BITS_SUPER_GRUMPY;

    public static readonly int SPECIAL_MASK_NO_GRAPHICS =
    SPECIAL_BITS_INVISIBLE_VACANT
    | SPECIAL_BITS_OUT_OF_BOUNDS;

    public static readonly int SPECIAL_MASK_NO_SHUFFLE =
    SPECIAL_BITS_INVISIBLE_VACANT
    | SPECIAL_BITS_OUT_OF_BOUNDS
    | SPECIAL_BITS_VACANT
    | SPECIAL_BITS_BOSS
    | SPECIAL_BITS_SUPER_GRUMPY
    | SPECIAL_BITS_ICE
    | SPECIAL_BITS_DELIVER
    | SPECIAL_BITS_TOTEM;

    public static readonly int SPECIAL_MASK_INDESTRUCTABLE =
    SPECIAL_BITS_INVISIBLE_VACANT
    | SPECIAL_BITS_VACANT
    | SPECIAL_BITS_OUT_OF_BOUNDS
    | SPECIAL_BITS_DELIVER;

    public static readonly int SPECIAL_MASK_DOESNT_DROP =
    SPECIAL_BITS_INVISIBLE_VACANT
    | SPECIAL_BITS_VACANT
    | SPECIAL_BITS_OUT_OF_BOUNDS
    | SPECIAL_BITS_BOSS
    | SPECIAL_BITS_SUPER_GRUMPY
    | SPECIAL_BITS_ICE
    | SPECIAL_BITS_TOTEM;

    /// <summary>
    /// changeSpecial clears both colour fields for any of these, and isNotConnectable reports true.
    /// </summary>
    public static readonly int SPECIAL_MASK_COLORLESS =
    SPECIAL_BITS_INVISIBLE_VACANT
    | SPECIAL_BITS_VACANT
    | SPECIAL_BITS_OUT_OF_BOUNDS
    | SPECIAL_BITS_DELIVER
    | SPECIAL_BITS_GRUMPEE;

    public static readonly int SPECIAL_MASK_UNTOUCHABLE =
    SPECIAL_BITS_INVISIBLE_VACANT
    | SPECIAL_BITS_VACANT
    | SPECIAL_BITS_OUT_OF_BOUNDS
    | SPECIAL_BITS_ICE
    | SPECIAL_BITS_TOTEM;

    /// <summary>
    /// matches rejects a pair when either tile carries any of these.
    /// </summary>
    public static readonly int SPECIAL_MASK_CANT_CHAIN =
    SPECIAL_BITS_INVISIBLE_VACANT
    | SPECIAL_BITS_VACANT
    | SPECIAL_BITS_OUT_OF_BOUNDS
    | SPECIAL_BITS_ICE
    | SPECIAL_BITS_DELIVER
    | SPECIAL_BITS_GRUMPEE
    | SPECIAL_BITS_SUPER_GRUMPY
    | SPECIAL_BITS_BOSS;

    public static readonly int SPECIAL_MASK_NO_CONSU_TARGET =
    SPECIAL_BITS_INVISIBLE_VACANT
    | SPECIAL_BITS_VACANT
    | SPECIAL_BITS_OUT_OF_BOUNDS
    | SPECIAL_BITS_DELIVER
    | SPECIAL_BITS_ICE;

    public static readonly int SPECIAL_MASK_NO_DRUM_VICTIMS =
    SPECIAL_BITS_INVISIBLE_VACANT
    | SPECIAL_BITS_VACANT
    | SPECIAL_BITS_OUT_OF_BOUNDS
    | SPECIAL_BITS_DELIVER
    | SPECIAL_BITS_BOSS
    | SPECIAL_BITS_SUPER_GRUMPY
    | SPECIAL_BITS_HAPPEE;

    public static readonly int SPECIAL_MASK_DONT_FORCE_OBJS =
    BG_BITS_PURPLE_GOO
    | BG_BITS_MAGIC_DUST;

    public static readonly int SPECIAL_MASK_CANT_FORCE_COLOR =
    SPECIAL_BITS_INVISIBLE_VACANT
    | SPECIAL_BITS_VACANT
    | SPECIAL_BITS_OUT_OF_BOUNDS
    | SPECIAL_BITS_BOSS
    | SPECIAL_BITS_SUPER_GRUMPY
    | SPECIAL_BITS_ICE
    | SPECIAL_BITS_DELIVER
    | SPECIAL_BITS_GRUMPEE;

    public static readonly int SPECIAL_MASK_CANT_BE_SUPER =
    SPECIAL_BITS_INVISIBLE_VACANT
    | SPECIAL_BITS_VACANT
    | SPECIAL_BITS_OUT_OF_BOUNDS
    | SPECIAL_BITS_BOSS
    | SPECIAL_BITS_SUPER_GRUMPY
    | SPECIAL_BITS_ICE;

    public static readonly int SPECIAL_MASK_CANT_BE_INFECTED =
    SPECIAL_BITS_INVISIBLE_VACANT
    | SPECIAL_BITS_VACANT
    | SPECIAL_BITS_OUT_OF_BOUNDS
    | SPECIAL_BITS_BOSS
    | SPECIAL_BITS_SUPER_GRUMPY
    | SPECIAL_BITS_GRUMPEE
    | SPECIAL_BITS_ICE
    | SPECIAL_BITS_DELIVER
    | SPECIAL_BITS_SLEEPEE
    | SPECIAL_BITS_FLEA;

    public static readonly int SPECIAL_MASK_MAIN_GRAPHICS =
    SPECIAL_BITS_VACANT
    | SPECIAL_BITS_GRUMPEE
    | SPECIAL_BITS_DELIVER
    | SPECIAL_BITS_HAPPEE
    | SPECIAL_BITS_ICE;

    public static readonly int SPECIAL_MASK_OVERLAY_GRAPHICS =
    SPECIAL_BITS_FLEA;

    public static readonly int SPECIAL_MASK_TAKES_ADJACENT_DMG =
    SPECIAL_BITS_ICE
    | SPECIAL_BITS_TOTEM;

    public static readonly int SPECIAL_MASK_COLOR_OPTIONAL =
    SPECIAL_BITS_ICE;

    /// <summary>
    /// Red until init or changeColor sets it.
    /// </summary>
    protected
    int
    _ColorBits =
    COLOR_BITS_RED;

    /// <summary>
    /// Colour the tile counts as; it keeps the given colour when _ColorBits is widened to COLOR_ALL
    /// for a happy tile, and removeSpecial restores colour from it.
    /// </summary>
    protected
    int
    _ActsAsColorBits;

    protected
    int
    _SpecialBits =
    SPECIAL_BITS_NONE;

    public bool predictionCollected { get; set; }

    /// <summary>
    /// Indexed by the EXTRADATA_HEALTH_ constants; _Healths counts down while _MaxHealths keeps the
    /// starting values.
    /// </summary>
    protected
    int[]
    _MaxHealths,
    _Healths;

    /// <summary>
    /// ensureHealths points it at the first non-zero layer among the first three, else at the
    /// normal layer; reduceHealth can move it to the array length once all are spent.
    /// </summary>
    protected
    int
    _HealthI;

    protected
    bool
    _IsNewBomb;

    /// <summary>
    /// Index order is the order reduceHealth spends layers: ice, sleep, timer, then normal.
    /// </summary>
    public const int
    EXTRADATA_HEALTH_ICE = 0,
    EXTRADATA_HEALTH_SLEEP = 1,
    EXTRADATA_HEALTH_TIMER = 2,
    EXTRADATA_HEALTH_NORMAL = 3,
    EXTRADATA_HEALTH_COUNT = 4;

    protected
    int
    _PosX,
    _PosY;

    protected
    Rect
    _Area;

    public
    bool
    tookAdjDamage
    {
        set
        {
            _TookAdjDamage =
            value;
        }

        get
        {
            return
            _TookAdjDamage;
        }
    }

    protected
    bool
    _TookAdjDamage;

    protected
    GridCellBG
    _CurrentCellBG;

    public static float
    _STileOctWH,
    _STileOctWH_H,
    _STileOctCornerOfst,
    _STileOctCornerOfstNorm;

    /// <summary>
    /// _Area keeps the position given to init; only _PosX and _PosY move here.
    /// </summary>
    public virtual void
    setNewPos(
    int x,
    int y )
    {
        _PosX =
        x;

        _PosY =
        y;
    }

    /// <summary>
    /// Clears the special bits directly, without ensureHealths, so colour and health arrays stay as
    /// they were.
    /// </summary>
    public virtual void
    revive()
    {
        _TookAdjDamage =
        false;

        _SpecialBits =
        SPECIAL_BITS_NONE;
    }

    /// <summary>
    /// Both arrays get the same copied values, so each layer starts full; healths may hold at most
    /// four entries, since CopyTo into a four-slot array throws on more. A null healths leaves
    /// every layer at zero before ensureHealths adjusts them.
    /// </summary>
    public virtual void
    init(
    int x,
    int y,
    int colorBits,
    int specialBits,
    int[] healths =
    null )
    {
        _Area =
        new Rect(
        x,
        y,
        1,
        1 );

        setNewPos(
        x,
        y );

        _HealthI =
        0;

        _MaxHealths =
        new int[ EXTRADATA_HEALTH_COUNT ];

        _Healths =
        new int[ EXTRADATA_HEALTH_COUNT ];

        if (
        healths !=
        null )
        {
            healths.
            CopyTo(
            _MaxHealths,
            0 );

            healths.
            CopyTo(
            _Healths,
            0 );
        }

        changeColor(
        colorBits,
        specialBits,
        int.MaxValue );
    }

    /// <summary>
    /// Rebuilds the layers from the current bits. The normal layer is reset to 1; a sleepy tile has
    /// its sleep layer refilled to at least 1, and an iced tile its ice layer, unless it is ice
    /// alone with no colour, where the normal layer becomes 0 instead. The timer layer is left as
    /// it was.
    /// </summary>
    void ensureHealths()
    {
        _MaxHealths[ EXTRADATA_HEALTH_NORMAL ] =
        _Healths[ EXTRADATA_HEALTH_NORMAL ] =
        1;

        int
        max;

        if ( ( _SpecialBits & SPECIAL_BITS_SLEEPEE ) != 0 )
        {
            max =
            _MaxHealths[ EXTRADATA_HEALTH_SLEEP ];

            _MaxHealths[ EXTRADATA_HEALTH_SLEEP ] =
            _Healths[ EXTRADATA_HEALTH_SLEEP ] =
            Mathf.Max(
            1,
            max );
        }

        if ( ( _SpecialBits & SPECIAL_BITS_ICE ) != 0 )
        {
            // Example: ice over green with ice max 2 gives [2, 0, 0, 1] and _HealthI 0; colourless
            // ice alone with ice max 1 gives [1, 0, 0, 0], so breaking the ice spends the tile.
            if ( _SpecialBits == SPECIAL_BITS_ICE && _ColorBits == 0 )
            {
                _MaxHealths[ EXTRADATA_HEALTH_NORMAL ] =
                _Healths[ EXTRADATA_HEALTH_NORMAL ] =
                0;
            }
            else
            {
                max =
                _MaxHealths[ EXTRADATA_HEALTH_ICE ];

                _MaxHealths[ EXTRADATA_HEALTH_ICE ] =
                _Healths[ EXTRADATA_HEALTH_ICE ] =
                Mathf.Max(
                1,
                max );
            }
        }

        // Stops at the last index even when it is zero, so getHealth then reads that layer.
        _HealthI =
        0;

        while(
        _HealthI < _Healths.Length - 1
        && _Healths[ _HealthI ] == 0 )
        {
            _HealthI++;
        }
    }

    public virtual void
    changeColor(
    int colorBits,
    int specialType,
    int bits=
    int.MaxValue )
    {
        _ActsAsColorBits =
        _ColorBits =
        colorBits;

        changeSpecial(
        specialType );
    }

    public virtual void
    changeSpecial(
    int specialType )
    {
        _SpecialBits =
        specialType;

        // Colourless kinds win over happy: a tile with both ends up with no colour.
        if (
        ( specialType
        & SPECIAL_MASK_COLORLESS ) != 0 )
        {
            _ActsAsColorBits =
            _ColorBits =
            0;
        }
        else if (
        ( specialType
        & SPECIAL_BITS_HAPPEE ) != 0 )
        {
            // A happy tile matches every colour while _ActsAsColorBits keeps the colour it was
            // given.
            _ColorBits =
            COLOR_ALL;
        }

        ensureHealths();
    }

    public
    Rect
    getArea()
    {
        return
        _Area;
    }

    /// <summary>
    /// True when any bit of mask is set; a zero mask gives false.
    /// </summary>
    public bool specialMatches( int mask )
    {
        return !(
        ( _SpecialBits
        &
        mask ) == 0 );
    }

    /// <summary>
    /// Re-applies the acts-as colour, so a happy green tile with HAPPY removed is green again
    /// rather than all colours, and its health layers are rebuilt.
    /// </summary>
    public
    void
    removeSpecial( int mask )
    {
        changeColor(
        _ActsAsColorBits,
        _SpecialBits
        &
        ~mask,
        int.MaxValue );
    }

    public
    int
    getSpecialBits()
    {
        return
        _SpecialBits;
    }

    public
    int
    getColorBits()
    {
        return
        _ColorBits;
    }

    public
    int
    getAllBits()
    {
        return
        _ColorBits
        |
        _SpecialBits;
    }

    public
    int
    getActsAsColorBits()
    {
        return
        _ActsAsColorBits;
    }

    public
    int
    getX()
    {
        return
        _PosX;
    }

    public
    int
    getY()
    {
        return
        _PosY;
    }
    
    public
    GridPos
    getCoordinates()
    {
        return
        new GridPos(
        _PosX,
        _PosY );
    }

    /// <summary>
    /// A new bomb does not drop, whatever its bits.
    /// </summary>
    public
    bool
    isDroppable()
    {
        return
        !_IsNewBomb
        && (
        _SpecialBits
        & SPECIAL_MASK_DOESNT_DROP )
        ==
        0;
    }

    public
    bool
    canForceDropRateWith()
    {
        return (
        ( _SpecialBits
        & SPECIAL_MASK_CANT_FORCE_COLOR ) ==
        0 );
    }

    /// <summary>
    /// True for a new bomb or a cell with either vacant bit.
    /// </summary>
    public
    bool
    throughDroppable()
    {
        return
        isNewBomb()
        || (
        _SpecialBits
        & ( SPECIAL_BITS_VACANT | SPECIAL_BITS_INVISIBLE_VACANT ) )
        !=
        0;
    }

    public
    bool
    isNoSpecial()
    {
        return
        _SpecialBits
        ==
        0;
    }

    /// <summary>
    /// True only when ice is the sole special bit.
    /// </summary>
    public
    bool
    isGlass()
    {
        return
        _SpecialBits
        ==
        SPECIAL_BITS_ICE;
    }

    /// <summary>
    /// Returns 0 before init and once every layer is spent.
    /// </summary>
    public
    virtual
    int
    getHealth()
    {
        if ( _Healths == null || _HealthI >= _Healths.Length )
        {
            return
            0;
        }

        return
        _Healths[ _HealthI ];
    }

    public
    virtual
    int
    getHealthPrc()
    {
        if (
        _Healths == null
        || _HealthI
        >=
        _Healths.Length
        || _MaxHealths[ _HealthI ] == 0 )
        {
            return
            0;
        }

        // Percent of the current layer, e.g. 1 of 3 left gives 33 by whole-number division; a zero
        // max reads as zero.
        return
        _Healths[ _HealthI ]
        * 100
        / _MaxHealths[ _HealthI ];
    }

    /// <summary>
    /// Needs init to have run. Example from [2, 0, 0, 1] at layer 0: the first call leaves 1; the
    /// second empties the ice and skips the empty sleep and timer layers to reach normal; the third
    /// empties that and moves _HealthI to 4, after which calls do nothing.
    /// </summary>
    public
    virtual
    void
    reduceHealth(
    Chain chain,
    int type )
    {
        if ( _HealthI < _Healths.Length )
        {
            _Healths[ _HealthI ]--;

            while(
            _HealthI
            <
            _Healths.Length
            && _Healths[ _HealthI ]
            <=
            0 )
            {
                _HealthI++;
            }
        }
    }

    public virtual int affectedByChorusAmount {get {return 0;}}
    public virtual bool InChain { get { return false; } }

    public
    bool
    isNewBomb()
    {
        return
        _IsNewBomb;
    }

    /// <summary>
    /// True for vacant, out-of-bounds or delivery tiles unless the ice bit is also set.
    /// </summary>
    public
    bool
    notAffectedByChorus()
    {
        return (
        ( _SpecialBits
        & SPECIAL_MASK_INDESTRUCTABLE )
        !=
        0 )
        && ( _SpecialBits & SPECIAL_BITS_ICE ) == 0;
    }

    public
    bool
    isNotConnectable()
    {
        return
        !(
        ( _SpecialBits
        &
        SPECIAL_MASK_COLORLESS )
        ==
        0 );
    }

    /// <summary>
    /// False for the tile's own cell. Otherwise the eight neighbours are in range (squared distance
    /// 1 or 2 against 1.5 squared, 2.25), cells two steps straight away are not (4), and super adds
    /// the four cells two steps diagonally away.
    /// </summary>
    public
    bool
    inRange(
    int
    victX,
    int
    victY,
    int
    gridW,
    int
    gridH,
    bool
    super )
    {
        int
        difX =
        victX
        -
        getX();

        int
        difY =
        victY
        -
        getY();

        if (
        difX == 0
        && difY == 0 )
        {
            return
            false;
        }

        if(
        super
        && difX * difX
        ==
        4
        && difY * difY
        ==
        4 )
        {
            return
            true;
        }

        return
        isInRangePythagoras(
        victX,
        victY,
        1 );
    }

    public
    int
    manhattanDistance( Tile b )
    {
        return
        manhattanDistance(
        b.getX(),
        b.getY(),
        _PosX,
        _PosY );
    }

    /// <summary>
    /// Example: from (1, 2) to (4, 0) gives 3 + 2 = 5.
    /// </summary>
    public static
    int
    manhattanDistance(
    int x,
    int y,
    int ax,
    int ay )
    {
        return
        Mathf.Abs( x - ax )
        + Mathf.Abs( y - ay );
    }

    public
    float
    pythagorasDistance( Tile b )
    {
        return
        pythagorasDistance(
        b.getX(),
        b.getY() );
    }

    public
    float
    pythagorasDistance(
    float x,
    float y )
    {
        float
        difX =
        x
        -
        _PosX;

        float
        difY =
        y
        -
        _PosY;

        return
        Mathf.Sqrt(
        difY * difY
        + difX * difX );
    }

    /// <summary>
    /// Widens the range by half a cell and compares squared values, so no square root is needed;
    /// range 1 becomes 2.25.
    /// </summary>
    public
    bool
    isInRangePythagoras(
    int x,
    int y,
    float range )
    {
        range +=
        0.5f;

        range *=
        range;

        float
        difX =
        x
        -
        _PosX;

        float
        difY =
        y
        -
        _PosY;

        return
        difY * difY
        + difX * difX
        <=
        range;
    }

    /// <summary>
    /// 3.5 squared, 12.25, for comparison with squared distances.
    /// </summary>
    protected const float
    BLAST_3_RADIUS_SQ =
    3.5f * 3.5f;


    /// <summary>
    /// Needs at least one shared colour bit and no CANT_CHAIN bit on either tile. A happy tile,
    /// holding COLOR_ALL, matches any coloured tile without such bits; colourless tiles have zero
    /// colour and match nothing.
    /// </summary>
    public
    bool
    matches( TileBase other )
    {
        if (
        other
        ==
        null )
        {
            return
            false;
        }

        return
        (
        _ColorBits
        & other._ColorBits )
        !=
        0
        && ( ( _SpecialBits | other._SpecialBits ) & SPECIAL_MASK_CANT_CHAIN ) == 0;
    }

    /// <summary>
    /// True only when the two share no colour and neither has any special bit.
    /// </summary>
    public
    bool
    goodForForcingMatch( TileBase toWhom )
    {
        if ( toWhom == null )
        {
            return
            false;
        }

        return (
        ( _ColorBits & toWhom._ColorBits ) == 0 )
        && ( ( _SpecialBits | toWhom._SpecialBits ) == 0 );
    }

    /// <summary>
    /// Tests the segment from previous to this tile against the segments joining chain tiles a[i-1]
    /// and a[i] for i from 1 to count - 2; the final pair is not tested, and chains under three
    /// tiles give false.
    /// </summary>
    public
    bool
    connectionIntersects(
    Chain chain,
    TileBase previous )
    {
        int
        x2 =
        previous.
        getX();

        int
        y2 =
        previous.getY();

        List<Tile>
        a =
        chain.
        getTiles();

        int
        aC =
        a.Count;

        for (int
            i =
            1;
            i
            <
            aC
            -
            1;
            i++ )
        {
            TileBase
            hator =
            a[ i - 1 ];

            TileBase
            hatee =
            a[ i ];

            if (
            Tools2D.lineSegmentsIntersect(
            x2,
            y2,
            _PosX,
            _PosY,
            hator.getX(),
            hator.getY(),
            hatee.getX(),
            hatee.getY() ) )
            {
                return
                true;
            }
        }

        return
        false;
    }

    public virtual int getW() { return 1; }
    public virtual int getH() { return 1; }
    public virtual void destroy() { }
    public virtual void resetToStatic() { }

    

    public virtual void markDropStartPos(int i, int i2,int h) { }
    public virtual void resetDamageStatus() { }
    

    public virtual void setColliderStatus() { }
    public virtual void disableCollider() { }

    #region new grid BG
    public virtual void setDim( bool isDimmed ) { }

    public virtual void setCurrentBG(GridCellBG bg) { _CurrentCellBG = bg; }
    public GridCellBG getCurrentBG() { return _CurrentCellBG; }
    /// <summary>
    /// 0 when no background cell is set.
    /// </summary>
    public int getCurrentBGType()
    {
        return _CurrentCellBG == null ? 0 : _CurrentCellBG.type;
    }

    #endregion
}
