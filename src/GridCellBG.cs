using UnityEngine;
using System;


/// <summary>
/// Class to control the background of each position on the grid
/// </summary>
public class GridCellBG
{

    public GridCellBG()
    {
        // Every cell gets its own graphic instance from the game mode prefab.
        _Graphics = (UnityEngine.Object.Instantiate(GameModeAssets.get().bgPrefab) as GridCellBGGraphic);
    }
    #region Public Members
    
    private GridCellBGGraphic _Graphics;

    public int type
    {
        get
        {
            return _Type;
        }
    }

    public bool temporary
    {
        get
        {
            return _Temporary;
        }
    } 

    private int _Type;
    private bool _Temporary = false;
    private int _Y;
    private int _X;
    
    // Initializes the background with a type x and y of the grid
    public virtual void init(int x, int y, int type)
    {
    
    }

    // Sets the type as temporary if the param is true
	public void set( int type, int x, int y, bool temporary)
	{
		// Stored before set(type) so the graphic gets the right temporary flag.
		_Temporary = temporary;
        _X = x;
        _Y = y;
		set( type );
        setGraphicsPos();
	}

    // Uses the Tile base, to determine its graphics pos
    protected virtual void setGraphicsPos()
    {
        _Graphics.transform.localPosition =  Tile.getGraphicsPosStatic(_X, _Y);
    }

    // Sets the type
    private void set(int type)
    {
        _Type = type;
        _Graphics.setType(_Type, _Temporary);
    }

    /// <summary>
    /// Type is a bit mask; adding and removing only change the bits given.
    /// </summary>
    public void addType(int type)
    {
        set(_Type | type);
    }


    public int removeType(int type)
    {
        int original = _Type;
        set(_Type & ~type);
        // Returns the bits that were actually cleared. For example, type 0b101 with 0b100 removed
        // returns 0b100.
        return ~_Type & original;
    }

    /// <summary>
    /// Returns nonzero when purple goo was on this cell.
    /// </summary>
    public int collectedOver()
    {
        return removeType(TileBase.BG_BITS_PURPLE_GOO);
    }

    public void destroy()
    {
        //bg is disposed with whole scene loading
        _Graphics = null;
    }

    public void setActive(bool b)
    {
        if (_Graphics != null)
        {
            _Graphics.gameObject.SetActive(b);
        }
    }
    
    public void setParent(Transform parent)
    {
        _Graphics.transform.parent = parent;
    }
    
    public Vector3 position
    {
        get
        {
            return _Graphics.transform.position;
        }
        set
        {
            _Graphics.transform.position = value;
        }
    }

    #endregion
    
    /// <summary>
    /// Magic dust on the cell doubles collection.
    /// </summary>
    public int collectMultiplier
    {
        get
        {
            if ((_Type & TileBase.BG_BITS_MAGIC_DUST) > 0)
            {
                return 2;
            }
            return 1;
        }
    }

    public void reset()
    {
        _Graphics.transform.localScale = Vector3.one;
    }
}
