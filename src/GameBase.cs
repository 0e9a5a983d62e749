/*
 * Holds a level's grid, its boss tile and its turn counters; init stores the current level and
 * lateInit builds the grid from it, so init must come first.
 */
using UnityEngine;

public abstract class GameBase
{
	protected GridRectangular _Grid;
	bool _Initialized = false;
	Level _Level;
	protected MultiTile _BossTile;

	//turn changes:
	int _TurnsLeft;

	//turn change 2:
	int _TurnsLeftOfOriginals = 0;

	//Summary keeping track of use
	int _TurnsUsed = 0;
	int _TotalTurns = 0;

	public bool initialized
	{
		get { return _Initialized; }
	}

	public virtual void init(bool cameFromMap)
	{
		_Level = GameManager.instance.currentLevel;
	}

	/// <summary>
	/// The boss is the first MultiTile in the grid's tile order, or null if there is none.
	/// </summary>
	public virtual void lateInit()
	{
		_Grid = new GridRectangular();
		_Grid.init(_Level.width, _Level.height, _Level);


		//find the first boss tile
		foreach(TileBase t in _Grid.getTiles())
		{
			if(t is MultiTile)
			{
				_BossTile = (MultiTile)t;
				break;
			}
		}

		//first turn stuff.
		_TotalTurns = _TurnsLeft = _TurnsLeftOfOriginals = _Level.turnsAllowed;
		_TurnsUsed = 0;

		_Initialized = true;
	}

	public virtual void onFocus(bool focus)
	{
	}

	public virtual void handleTouchInput(Vector2 touchPos, TouchPhase phase)
	{
	}

	public GridRectangular getGrid()
	{
		return _Grid;
	}

	public GridDraw getGridDraw()
	{
		return _Grid._GridDraw;
	}

	/// <summary>
	/// On endless levels no counter changes; the original-turn count drops only outside finale mode
	/// and never below zero.
	/// </summary>
	public virtual void consumeTurn(bool inFinaleMode)
	{
		if(!_Level.endlessTurns)
		{
			if(!inFinaleMode && _TurnsLeftOfOriginals > 0)
			{
				_TurnsLeftOfOriginals--;
			}
			_TurnsLeft--;
			_TurnsUsed++;
		}
		Console.Log("_TurnsAllowInGame: " + _TurnsLeft);
	}


	/// <summary>
	/// Bonus turns raise turnsLeft and levelTurnLimit but not turnsLeftOriginal: with 20 allowed,
	/// adding 5 gives 25, 25 and 20.
	/// </summary>
	public void addTurns(int amount)
	{
		_TurnsLeft += amount;
		_TotalTurns += amount;
	}

	public int turnsLeft
	{
		get { return _TurnsLeft; }
	}

	public int turnsLeftOriginal
	{
		get { return _TurnsLeftOfOriginals; }
	}

	public int levelTurnLimit
	{
		get { return _TotalTurns; }
	}

	public int turnsUsed
	{
		get { return _TurnsUsed; }
	}

	public Level currentLevel
	{
		get{ return _Level; }
	}

	public MultiTile bossTile
	{
		get {return _BossTile; }
	}

	/// <summary>
	/// Turn counters are left as they are here; lateInit sets them again.
	/// </summary>
	public virtual void reset()
	{
		_Initialized = false;
		_BossTile = null;
	}
}
