/*
 * Harp booster: hands the selected tile to the game's explode routine. highlight previews it as a
 * new bomb, then passes the chorus tiles plus the selected tile to updatePrediction.
 */
using UnityEngine;
using System.Collections.Generic;
using com.valnoza.config.generated;

public class Harp : ConsumableItem
{
	private const float COLLECT_DELAY = 2f;

	private List<Tile> _OkTiles;
	private List<Tile> _HilitedTiles;

	public Harp(ConsumablesEntry e)
		: base(e)
	{
	}

	public override bool apply()
	{
		base.apply ();
		// The victims list holds only the selected tile, and apply returns true whatever
		// explodeAndGetVictims does with it.
		List<Tile> victims = new List<Tile>();
		victims.Add (_SelectedTile);
		_Game.explodeAndGetVictims (victims, true, 4, COLLECT_DELAY);

		return true;
	}
	private bool tileQualifies(Tile other)
	{
		return other != null && !other.specialMatches(TileBase.SPECIAL_MASK_MULTITILE | TileBase.SPECIAL_MASK_NO_CONSU_TARGET);
	}
	public override void update ()
	{
	}

	public override void highlight ()
	{
        _Game.highlightNewBomb(true, _SelectedTile, true);
		List<Tile> chorus = _Game.getChorusTiles(_SelectedTile, true);
		chorus.Add(_SelectedTile);
		_Game.updatePrediction(chorus);
	}
	public override void playEffect ()
	{
		AudioManager.sendSFXBoosterHarp();
		GameObject obj = Resources.Load<GameObject>("Booster3");
		obj = GameObject.Instantiate(obj) as GameObject;
		obj.transform.parent = GameObject.Find("UI Root").transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3(0, -200, 0);
    }
}
