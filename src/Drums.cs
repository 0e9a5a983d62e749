/*
 * Drums booster: collects every tile whose colour bits equal the selected tile's, except tiles
 * matching SPECIAL_MASK_NO_DRUM_VICTIMS. highlight and apply both filter through tileQualifies, so
 * the painted and predicted set is the set apply collects.
 */
using UnityEngine;
using System.Collections.Generic;
using com.valnoza.config.generated;

public class Drums : ConsumableItem
{
	private const float COLLECT_DELAY = 2f;

	public Drums(ConsumablesEntry e)
		: base(e)
	{

	}
	public override bool apply()
	{
		base.apply ();
		bool ok = false;
		// With no selected tile nothing is collected, but the flag reset below still runs and
		// false is returned.
		if(_SelectedTile != null)
		{
			List<Tile> okTiles = _Grid.getAllNonEmptyTiles();
			foreach(Tile oTile in okTiles)
			{
				if(tileQualifies(oTile))
				{
					oTile.highlightGonnaExplode(false);
					// If the tile's health reads 0 after collectTile, its damaged neighbours are
					// collected too, with 5 instead of 4 as the second argument; a null neighbour
					// list is skipped.
					_Game.collectTile(oTile, 4, COLLECT_DELAY);	
					if(oTile.getHealth() == 0)
					{
						List<Tile> adjTiles = _Grid.getAdjacentDamaged(oTile.getX(), oTile.getY(), false);
						if(adjTiles != null)
						{
							for(int i = 0 ; i < adjTiles.Count ; i++)	{
								_Game.collectTile(adjTiles[i], 5, COLLECT_DELAY);
							}
						}

					}
					ok = true;
				}
			}
		}
		// Clears tookAdjDamage on every grid tile after the pass, so the next action starts with
		// no tile marked.
		foreach(TileBase tmp in _Grid.getTiles())
		{
			if(tmp != null)
			{
				tmp.tookAdjDamage = false;
			}
		}
		return ok;
	}
	public override void highlight ()
	{
		List<Tile> hiliTiles = new List<Tile>();
		foreach(TileBase tile in _Grid.getTiles())
		{
			if(tile != null && tile is Tile)
			{
				Tile oTile = tile as Tile;
				if(tileQualifies(oTile))
				{
					hiliTiles.Add(oTile);
				}
			}
		}
		
		_Game.paintHighLight(hiliTiles, 2, ChorusHighlight.TileHighlight.TYPE_CHORUS);
		_Game.updatePrediction(hiliTiles);
	}
	public override bool canBeSource (GridPos pos)
	{
		TileBase tile = _Grid.getTile(pos);
		// Unlike the base check, happee tiles also cannot be picked as the colour source.
		return tile != null && !tile.specialMatches(TileBase.SPECIAL_MASK_MULTITILE | TileBase.SPECIAL_MASK_NO_CONSU_TARGET | TileBase.SPECIAL_BITS_HAPPEE);
	}

	private bool tileQualifies(Tile other)
	{
        // Colours must be equal as whole bit values, not merely overlap.
        return _SelectedTile != null && other != null && _SelectedTile.getColorBits () == other.getColorBits () && !other.specialMatches(TileBase.SPECIAL_MASK_NO_DRUM_VICTIMS);
	}
	public override void update ()
	{
		// nothing to do here
	}
	public override void playEffect ()
	{
		GameObject obj = Resources.Load<GameObject>("Booster2");
		obj = GameObject.Instantiate(obj) as GameObject;
		obj.transform.parent = GameObject.Find("UI Root").transform;
		obj.transform.localScale = Vector3.one;
		// The effect prefab is parented under the UI Root object and placed 200 units below its
		// centre.
		obj.transform.localPosition = new Vector3(0, -200, 0);
    }
}
