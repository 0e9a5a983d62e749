/*
 * Holds the shared state of a tile grid: flat tile and background arrays, sizes in cells and
 * pixels, and two root transforms. Index mapping, lookups and connection searches are left to
 * subclasses. Placement writes straight into _Tiles through the subclass's getIndex, so a subclass
 * must allocate _Tiles before any tile is placed. A multi-cell tile fills every cell of its
 * footprint with the same object. Removing it refills each of those cells with a fresh pooled
 * empty tile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Base class fo Grid stuff
public abstract class GridBase
{
    #region Public Members
    public  Transform _GridParent, _BGParent;
    #endregion

    #region Protected Members

    protected int _GridHeight, _GridWidth;
    protected int _GridScreenHeight, _GridScreenWidth;
    protected TileBase[] _Tiles;
    protected GridCellBG[] _CellBGs;

    #endregion

    #region Public Abstract Methods
    public abstract int getIndex(int x, int y);
    public abstract TileBase getTile(int x, int y);
    public abstract TileBase getTile(GridPos pos);
    public abstract GridCellBG getCellBG(int x, int y);
    #endregion

    #region Connected
    public abstract TileBase[] getConnected(Tile go);
    public abstract List<Tile> getConnectedTight(Tile go);
    #endregion
    #region Protected Methods

    public GridBase()
    {
        _GridParent = new GameObject().transform;
        _GridParent.name = "Grid";
        _BGParent = new GameObject().transform;
        _BGParent.name = "BG";
    }
    #endregion
    #region Public methods

    /// <summary>
    /// Sets the tile on its position;
    /// </summary>
    public void placeTile(int x, int y, TileBase item)
    {
        int index = getIndex(x, y);
        // Writing null clears the cell. Only a non-null item gets its coordinates updated, and
        // only Tile instances are flagged dirty.
        _Tiles[index] = item;
        
        if ( item != null )
        {
            item.setNewPos(x, y);
            
            if ( item is Tile )
            {
                (item as Tile)._TileDirty = true;
            }
        }
    }

    public void placeEmptyTile(TileBase item)
    {
        // Uses the coordinates already stored in the item, so the item's init must have run first.
        placeTile(item.getX(), item.getY(), item);
    }

    public void placeTile(Tile item)
    {
        placeTile(item.getX(), item.getY(), item);
    }
    
    public void placeTile( MultiTile item )
    {
        int x = item.getX();
        int y = item.getY();
        int w = item.getW();
        // The post-decrement visits offsets w-1 down to 0. For x=2, y=3, w=2, h=2 it fills (3,4),
        // (3,3), (2,4), (2,3). The item's own position is not updated here.
        while( w-- > 0 )
        {
            // h is read again for every column because the inner loop counts it down to -1.
            int h = item.getH();
            while( h-- > 0 )
            {
                int index = getIndex( x + w, y + h);
                _Tiles[index] = item;
            }
        }
    }
    
    public void removeMultiTile( MultiTile item )
    {
        int x = item.getX();
        int y = item.getY();
        int w = item.getW();
        while( w-- > 0 )
        {
            int h = item.getH();
            while( h-- > 0 )
            {
                TileBase tile = TilePool.Instance.getEmpty();
                // Each freed cell gets its own pooled tile, marked with purple color bits and the
                // out-of-bounds special bits, and placed at that cell's coordinates.
                tile.init(x + w, y + h, TileBase.COLOR_BITS_PURPLE, TileBase.SPECIAL_BITS_OUT_OF_BOUNDS, new int[] {0, 0, 0, 1});
                placeEmptyTile( tile );
            }
        }
    }

    public TileBase[] getTiles()
    {
        return _Tiles;
    }

    public GridCellBG[] getCells()
    {
        return _CellBGs;
    }

    public int getGridW()
    {
        return _GridWidth;
    }

    public int getGridH()
    {
        return _GridHeight;
    }

    public int getGridPixelWidth()
    {
        return _GridScreenWidth;
    }

    public int getGridPixelHeight()
    {
        return _GridScreenHeight;
    }

    public void reset()
    {
        TilePool.Instance.setParent(null);
        UnityEngine.Object.Destroy(_GridParent.gameObject);
        UnityEngine.Object.Destroy(_BGParent.gameObject);
    }

    #endregion
}
