/*
 * Keeps a single, lazily created pool of reusable playable tiles, empty tile placeholders and cell
 * backgrounds. setLevel counts how many of each the level needs, and grow fills the pools until
 * isReadyForLevel is satisfied. get, getEmpty and getBG take from the end of their lists, creating
 * one item on demand if a list is empty. The add and tryAdd methods give items back. clean
 * destroys everything and drops the singleton, so the next Instance access builds a new pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class TilePool
{
    private const int TILES_PER_UPDATE = 10;
    private const int EXTRA_TILES = 0;
    private List<Tile> _Tiles;
    private List<TileBase> _Empties;
    private List<GridCellBG> _CellBGs;
    private GameObject _Prefab;

    private int _NormalsNeeded;
    private int _EmptiesNeeded;
    private int _BGsNeeded;

    private static TilePool _Instance;

    public TilePool()
    {
        _CellBGs = new List<GridCellBG>();
        _Tiles = new List<Tile>();
        _Empties = new List<TileBase>();
    }

    // SINGLETON PATTERN
    public static TilePool Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = new TilePool();
            return _Instance;
        }
    }

    public bool isReadyForLevel()
    {
        // This reports not-ready until setLevel has counted at least one tile or empty.
        if (_EmptiesNeeded == 0 && _NormalsNeeded == 0)
            return false;
        return _Tiles.Count >= _NormalsNeeded && _Empties.Count >= _EmptiesNeeded && _CellBGs.Count >= _BGsNeeded;
    }

    public bool grow()
    {
        // Because the counter is pre-decremented, at most ten playable tiles are built per call;
        // empties and backgrounds are filled in full.
        int attempts = TILES_PER_UPDATE;
        while (_Tiles.Count < _NormalsNeeded && --attempts >= 0)
            createTileToPool();

        while (_Empties.Count < _EmptiesNeeded)
            createEmptyTileToPool();

        while (_CellBGs.Count < _BGsNeeded)
            createBGToPool();
        return this.isReadyForLevel();
    }

    private void createTileToPool()
    {
        Tile t = new Tile(TileBase.COLOR_BITS_BLUE);
        // The tile is named by the list count before it is added, which numbers tiles in creation
        // order.
        t.name = "Tile " + _Tiles.Count;
        addTile(t);
    }

    private void createBGToPool()
    {
        GridCellBG g = new GridCellBG();
        addBG(g);
    }

    private void createEmptyTileToPool()
    {
        TileBase t = new TileBase();
        addTile(t);
    }

    /// <summary>
    /// addTile does not check for duplicates, and a pooled tile is shown only if visible is true.
    /// tryAddTile is the variant that skips items already pooled.
    /// </summary>
    public void addTile(TileBase b, bool visible = false)
    {
        if (b is Tile)
        {
            ((Tile)b).setActive(visible);
            _Tiles.Add((Tile)b);

        }else
            _Empties.Add(b);
    }

    public void tryAddTile(TileBase b, bool visible = false)
    {
        // Multi-tiles are destroyed instead of pooled.
        if (b is MultiTile)
        {
            b.destroy();
            return;
        }

        if (b is Tile)
        {
            Tile tile = (Tile)b;
            if (!_Tiles.Contains(tile))
                _Tiles.Add(tile);
            tile.setActive(visible);
        }
        else if (!_Empties.Contains(b))
            _Empties.Add(b);
    }

    public void addBG(GridCellBG b, bool visible = false)
    {
        _CellBGs.Add(b);
    }

    public void tryAddBG(GridCellBG b, bool visible = false)
    {
        if (!_CellBGs.Contains(b))
            _CellBGs.Add(b);
    }

    public Tile get()
    {
        if (_Tiles.Count == 0)
            createTileToPool ();
        // Items are taken from the end of the list. The tile is revived before being shown, then
        // removed from the pool.
        Tile t = _Tiles [this._Tiles.Count - 1];
        t.revive();
        t.setActive(true);
        _Tiles.RemoveAt(_Tiles.Count - 1);
        return t;
    }

    public GridCellBG getBG()
    {
        if (_CellBGs.Count == 0)
            createBGToPool();
        GridCellBG g = _CellBGs[this._CellBGs.Count - 1];
        _CellBGs.RemoveAt(_CellBGs.Count - 1);
        return g;
    }

    public TileBase getEmpty()
    {
        if (_Empties.Count == 0)
            createEmptyTileToPool ();
        TileBase t = _Empties[_Empties.Count - 1];
        t.revive();
        _Empties.RemoveAt(_Empties.Count - 1);
        return t;
    }

    public void setParent(Transform parent)
    {
        // Only pooled playable tiles and backgrounds are reparented; empties are left where they
        // are.
        for (int i = 0; i < _Tiles.Count; i++)
        {
            _Tiles[i].setActive(false); // THIS IS SET TO INACTIVE BECAUSE UNITY DOESN'T LIKE CHANGING THE PARENT OF AN ACTIVE OBJECT.
            _Tiles[i].setParent(parent);
        }

        for (int i = 0; i < _CellBGs.Count; i++)
        {
            _CellBGs[i].setActive(false); // THIS IS SET TO INACTIVE BECAUSE UNITY DOESN'T LIKE CHANGING THE PARENT OF AN ACTIVE OBJECT.
            _CellBGs[i].setParent(parent);
        }
    }

    public void clean()
    {
        if (_Tiles != null)
            for (int i = 0; i < _Tiles.Count; i++)
            {
                _Tiles[i].destroy();
            }

        if (_Empties != null)
            for (int i = 0; i < _Empties.Count; i++)
            {
                _Empties[i].destroy();
            }
        
        if (_CellBGs != null)
            for (int i = 0; i < _CellBGs.Count; i++)
            {
                _CellBGs[i].destroy();
            }

        // After clean this instance has null lists and must not be reused; Instance creates a
        // fresh pool.
        _Empties = null;
        _Tiles = null;
        _CellBGs = null;

        _Instance = null;
        
        System.GC.Collect ();
    }

    public void setLevel(Level currentLevel)
    {
        _NormalsNeeded = 0;
        _EmptiesNeeded = 0;
        _BGsNeeded = 0;
        foreach (TileTypeDesc tileType in currentLevel.tiles)
		{
            // A cell needs a playable tile unless it will be empty; the _NoTile flag also counts
            // it as playable.
            if (!tileType.willBeEmpty() || tileType._NoTile)
                _NormalsNeeded++; // add a tile per occurrence
            else
                _EmptiesNeeded++; // add an empty per occurrence

            if (tileType.hasBG())
                _BGsNeeded++; // add a background per occurrence
        }
        // Four backgrounds are added beyond the level's count. For example, 55 cells with a
        // background need 59.
        _BGsNeeded += 4;
        _NormalsNeeded = _NormalsNeeded;
    }
}
