/*
 * Spotlight booster: makes the selected tile super if it is not already super and has no
 * SPECIAL_MASK_CANT_BE_SUPER bit. highlight paints only that same tile under the same test, so the
 * preview is empty exactly when apply would return false.
 */
using com.valnoza.config.generated;
using System.Collections.Generic;
using UnityEngine;

public class Spotlight : ConsumableItem
{
	private const float COLLECT_DELAY = 1f;
	
	public Spotlight(ConsumablesEntry e) :base(e)
	{
	}
	public override bool apply ()
	{
		base.apply ();
		// base.apply has already counted the use, even when the tile fails this test and false is
		// returned.
		if(_SelectedTile != null && !_SelectedTile.super && (_SelectedTile.getSpecialBits() & TileBase.SPECIAL_MASK_CANT_BE_SUPER) == 0)
		{
            _SelectedTile.makeSuper(1.2f);
            _SelectedTile.highlightGonnaExplode(false);
            return true;
		}
		return false;
    }

	public override void highlight ()
	{
		List<Tile> okTiles = new List<Tile>();
		foreach(TileBase tile in _Grid.getTiles())
		{
			if(tile != null && tile is Tile)
			{
				Tile oTile = tile as Tile;
				if(tileQualifies(oTile))
				{
					okTiles.Add(oTile);
				}
			}
		}

		_Game.paintHighLight(okTiles, 2, ChorusHighlight.TileHighlight.TYPE_CHORUS);
	}

	private bool tileQualifies(Tile other)
	{
		return _SelectedTile != null && !_SelectedTile.super && (_SelectedTile.getSpecialBits() & TileBase.SPECIAL_MASK_CANT_BE_SUPER) == 0 && _SelectedTile == other;
	}
	public override void update ()
	{
	}
	public override void playEffect ()
	{
		AudioManager.sendSFXBoosterMaracas();
		GameObject obj = Resources.Load<GameObject>("Booster1");
		obj = GameObject.Instantiate(obj) as GameObject;
		obj.transform.parent = GameObject.Find("UI Root").transform;
		obj.transform.localScale = Vector3.one;
        // Unlike the other boosters, the effect is placed at the selected tile's position, so
        // _SelectedTile must be set first.
        obj.transform.localPosition = _SelectedTile.position;
    }
	public override bool canBeSource (GridPos pos)
	{
		TileBase tile = _Grid.getTile(pos);
		return tile != null && (tile is Tile) && ((Tile)tile).super && !tile.specialMatches(TileBase.SPECIAL_MASK_MULTITILE | TileBase.SPECIAL_MASK_NO_CONSU_TARGET);
	}
}
