/*
 * Trumpet booster: needs no pointer or source tile, and removes fleas from every non-empty tile
 * carrying the flea bit, returning true if any tile had fleas.
 */
using UnityEngine;
using System.Collections.Generic;
using com.valnoza.config.generated;

class TrumpetCleanser : ConsumableItem
{
	private int _Objectives;

	private List<Tile> _Tiles;

	private int _TurnsToLive = 1;

	public TrumpetCleanser (ConsumablesEntry e) : base (e)
	{
	}
	
	public override bool apply()
	{
		// Unlike the other boosters' apply, this one does not call base.apply, so no
		// USE_CONSUMABLE achievement is counted.
		List<Tile> tiles = _Game.getGrid().getAllNonEmptyTiles();
		bool ok=false;
		for(var i=0; i<tiles.Count; i++) {
			Tile tmp=tiles[i];
			if(tmp!=null && tmp.specialMatches(TileBase.SPECIAL_BITS_FLEA)) {
				tmp.removeFleas(true);
				ok=true;
			}
		}
		return ok;
	}

	public override void highlight ()
	{
	}

	private bool tileQualifies(Tile other)
	{
		return other != null && other.specialMatches(TileBase.SPECIAL_BITS_FLEA) ;
	}

	public override void update ()
	{
	}
	public override void playEffect ()
	{
		AudioManager.sendSFXBoosterTrumpet();
		GameObject obj = Resources.Load<GameObject>("Booster5");
		obj = GameObject.Instantiate(obj) as GameObject;
		obj.transform.parent = GameObject.Find("UI Root").transform;
		obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
    }
	public override bool needsPointer()
	{
		return false;
	}
	public override bool canBeSource (GridPos pos)
	{
		return false;
	}
}
