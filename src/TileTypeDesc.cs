/*
 * Plain description of a tile type: colour and special bit masks, four health slots, a cell
 * background and a no-tile flag, with checks for a no-graphics special and a nonzero background.
 */
using UnityEngine;

public class TileTypeDesc
{  
    public int _ColorBits;
    public int _Special;
    public int[] _Healths;

    public int _CellBG;

    public bool _NoTile;

    public TileTypeDesc()
    {
        _NoTile = false;
        this._ColorBits = 0;
        this._Special = 0;
        this._Healths = new int[4];
    }

    public bool willBeEmpty()
    {
        return ((this._Special & Tile.SPECIAL_MASK_NO_GRAPHICS) != 0);
    }

    public bool hasBG()
    {
        return (_CellBG != 0);
    }
}
