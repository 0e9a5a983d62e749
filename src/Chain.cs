using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A drag-built run of matching tiles mirrored by a ConnectLine; chorus length decides whether the
/// last tile becomes a new bomb.
/// </summary>
public class Chain
{
	public const int HIGHLIGHT_NONE = -1;
	public const int HIGHLIGHT_LOW  = 0;
	public const int HIGHLIGHT_MED  = 1;
	public const int HIGHLIGHT_HI   = 2;

	List<Tile> _Tiles;
	ConnectLine _Line;
	bool _AlwaysSuper;
	int _ChainColor;
	int _ChainColorDirty;

	//the effective chain length is an estimated score.
	//the raw length of the array of tiles is not enough
	//as certain types count double
	int _EffectiveLength;
	int _EffectiveChorusLength;

	public Chain(ConnectLine line)
	{
		_Tiles = new List<Tile>();
		_Line = line;
	}

	public Chain(Tile first, ConnectLine line, bool alwaysSuper) : this(line)
	{
		_AlwaysSuper = alwaysSuper;
		_Line.clear();
		addTile(first);
		first.setInChain(this);
	}

	public List<Tile> getTiles()
	{
		return _Tiles;
	}

	public Tile getTile(int i)
	{
		return _Tiles[i];
	}

	/// <summary>
	/// A chorus (bomb) needs an effective chorus length of at least 6; super needs 10.
	/// </summary>
	public bool resultsInChorus()
	{
		return _EffectiveChorusLength >= 6;
	}

	public bool isSuper()
	{
		return _AlwaysSuper || _EffectiveChorusLength >= 10;
	}

	public bool newTileOK(Tile newTile)
	{
		return matches(newTile) && !newTile.InChain;
	}

	/// <summary>
	/// At 6 or 7 this gives HIGHLIGHT_LOW, 8-9 MED, 10-11 HI; below 6 it can go negative or round
	/// toward zero.
	/// </summary>
	public int getHighlightStrength()
	{
		return (_EffectiveChorusLength - 6) / 2;
	}

	/// <summary>
	/// Walks back from the last tile and takes the first non-happee color, so happees take on their
	/// neighbours' color; an all-happee chain matches every color, an empty one gives 0.
	/// </summary>
	public int getChainColor()
	{
		int i = _Tiles.Count;
		bool hasHappee = false;
		while((--i) >= 0)
		{
			if(!_Tiles[i].specialMatches(TileBase.SPECIAL_BITS_HAPPEE))
			{
				return _Tiles[i].getColorBits();
			}
			else
			{
				hasHappee = true;
			}
		}

		//if we got this far, it's a full happee connection.
		if(hasHappee)
		{
			return TileBase.COLOR_ALL;
		}
		else
		{
			return 0;
		}

	}

	/// <summary>
	/// Needs i + 1 &lt; count, so the last valid i is count - 2.
	/// </summary>
	public Vector2 getMoveDir(int i)
	{
		return new Vector2(
				_Tiles[i + 1].getX() - _Tiles[i].getX(),
				_Tiles[i + 1].getY() - _Tiles[i].getY());
	}

	public int addTile(Tile newTile)
	{
		if(newTile == null) return 0;

		_Line.add(newTile.getLinePos());
		// Captured before the add so the previous last tile's bomb mark can be moved to the new
		// tile.
		bool wasChorus = resultsInChorus();
		//chirpies might need to be handled somehow differently
		//when populating chorus list because of their bonus behavior
		_Tiles.Add(newTile);

		int tileObjectiveWorth = newTile.getObjectiveWorth();

		_EffectiveLength += tileObjectiveWorth;
		_EffectiveChorusLength += newTile.getChorusWorth();

		newTile.setInChain(this);
		_Line.setColorByType(newTile.getActsAsColorBits());

		if(newTile.specialMatches(TileBase.SPECIAL_BITS_BOSS))
		{
			AudioManager.sendBossTrigger("selection");
		}
		else if(newTile.specialMatches(TileBase.SPECIAL_BITS_SLEEPEE) && getCount() == 1)
		{
			AudioManager.sendSFXSleepee();
		}
		else if(newTile.specialMatches(TileBase.SPECIAL_BITS_HAPPEE) && getCount() == 1)
		{
			AudioManager.sendSFXHappeeTap();
		}
		else if(newTile.specialMatches(TileBase.SPECIAL_BITS_GRUMPEE))
		{
			AudioManager.sendSFXGrumpeeTap();
		}
		else
		{
			AudioManager.sendSFXConnect(_Tiles.Count);
		}

		//if there was a previously marked tile, unmark since the bomb type
		//has changed.
		if(wasChorus)
		{
			_Tiles[_Tiles.Count - 2].unMarkAsNewBomb();
		}

		if(resultsInChorus())
		{
			_Tiles[_Tiles.Count - 1].markAsNewBomb();
			GameManager.instance.game.highlightNewBomb(true, newTile, isSuper());
		}
		else
		{
			GameManager.instance.game.highlightNewBomb(false, newTile, isSuper());
		}

		//we have to do that again because when the chain is traversed down next turn
		//we need access to the other tiles.  There's a logic bug in setting in chain, in that if you mark in chain,
		//add the tile to the chain, and then set everything again, the last tile gets unmarked
		for(int i = 0; i < _Tiles.Count; ++i)
		{
			Tile t = _Tiles[i];
			if(t != newTile)
				t.setInChain(this);
		}

		return getChainColor();
	}


	public void discard()
	{
		// Checked before the lengths are zeroed, so the last tile's bomb mark is cleared here.
		if(resultsInChorus())
		{
			_Tiles[_Tiles.Count - 1].unMarkAsNewBomb();
		}

		_EffectiveChorusLength = _EffectiveLength = 0;

		for(int i = 0; i < _Tiles.Count; ++i)
		{
			_Tiles[i].setInChain(null);
			_Tiles[i].setTouched(false);
		}
		// Throws on an empty chain.
		GameManager.instance.game.highlightNewBomb(false, _Tiles[_Tiles.Count - 1], isSuper());
	}

	public int removeLast()
	{
		// Read before the counts drop, since it decides whether the popped tile held the bomb
		// mark.
		bool wasMarkedNewBomb = resultsInChorus();

		Tile popped = _Tiles[_Tiles.Count - 1];

		if(wasMarkedNewBomb)
		{
			popped.unMarkAsNewBomb();
			GameManager.instance.game.highlightNewBomb(false, popped, isSuper());
		}

		_Tiles.RemoveAt(_Tiles.Count - 1);
		popped.resetToStatic();

		int tileObjectiveWorth = popped.getObjectiveWorth();

		_EffectiveLength -= tileObjectiveWorth;
		// The amount taken off here is the same chorus worth addTile added.
		_EffectiveChorusLength -= popped.getChorusWorth();

		//turn on that mark again, since all the tiles are unselected
		if(resultsInChorus())
		{
			_Tiles[_Tiles.Count - 1].markAsNewBomb();
			GameManager.instance.game.highlightNewBomb(true, _Tiles[_Tiles.Count - 1], isSuper());
		}

		//again for auto unselect
		for(int i = 0; i < _Tiles.Count; ++i)
		{
			_Tiles[i].setInChain(this);
		}

		// Uses effective length, while addTile passes the raw tile count.
		AudioManager.sendSFXConnect(_EffectiveLength);

		_Line.removeLast();

		return getChainColor();
	}

	public Tile getLastTile()
	{
		return _Tiles[_Tiles.Count - 1];
	}

	public Tile getFirstTile()
	{
		return _Tiles[0];
	}

	/// <summary>
	/// Null for a chain of one tile.
	/// </summary>
	public Tile getLasTileParent()
	{
		if(_Tiles.Count < 2) return null;

		return _Tiles[_Tiles.Count - 2];
	}

	public int getCount()
	{
		return _Tiles.Count;
	}

	public int getEffectiveCount()
	{
		return _EffectiveLength;
	}

	/// <summary>
	/// A chain of fewer than three tiles is not legal.
	/// </summary>
	public bool isLegalChain()
	{
		return _Tiles.Count >= 3;
	}

	/// <summary>
	/// The new tile has to match every tile already in the chain, not only the last one.
	/// </summary>
	public bool matches(Tile otherTile)
	{
		int i = _Tiles.Count;
		while((--i) >= 0)
		{
			if(!_Tiles[i].matches(otherTile)) return false;
		}

		return true;
	}

	public bool containsHappee()
	{
		bool containsHappee = false;
		foreach(Tile t in getTiles())
		{
			// Equality test, so a tile carrying other special bits along with the happee bit does
			// not count.
			if(t.getSpecialBits() == TileBase.SPECIAL_BITS_HAPPEE)
			{
				containsHappee = true;
				break;
			}
		}
		return containsHappee;
	}
}
