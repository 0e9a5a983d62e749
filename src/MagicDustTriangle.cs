/*
 * Magic dust booster: lays the magic dust background on the 3x3 block around the target and
 * removes it after one turn. highlight and apply use the same cell filter, so the preview shows
 * the cells apply tries to mark. apply records only the cells it actually marked in _Positions, so
 * newTurn undoes exactly those. hasDuration returns true, and newTurn counts _TurnsToGo down and
 * returns true once the dust is removed.
 */
using UnityEngine;
using System.Collections.Generic;
using com.valnoza.config.generated;

public class MagicDustTriangle : ConsumableItem
{
	private const float COLLECT_DELAY = 2f;

	private List<GridPos> _Positions;
	private int _TurnsToGo;

	public MagicDustTriangle(ConsumablesEntry e)
		: base(e)
	{
	}

	/// <summary>
	/// Sources cannot be multi-tile, invisible-vacant or out-of-bounds; targets additionally
	/// exclude vacant cells.
	/// </summary>
	private static int _NoSourceBits =	TileBase.SPECIAL_MASK_MULTITILE | TileBase.SPECIAL_BITS_INVISIBLE_VACANT |
										TileBase.SPECIAL_BITS_OUT_OF_BOUNDS;
	private static int _NoTargetBits =	_NoSourceBits | TileBase.SPECIAL_BITS_VACANT;
	
	public override bool apply()
	{
		base.apply ();

		_Positions = new List<GridPos>();

		bool ok=false;
		// Scans the whole grid but acts only within one step of _Position on both axes, so edge
		// targets get fewer cells; for (0,0) only (0,0), (0,1), (1,0) and (1,1) are checked.
		for(int x=0; x<_Grid.getGridW(); x++) {
			for(int y=0; y<_Grid.getGridH(); y++) {
				if(Mathf.Abs(x-_Position.x)<=1 && Mathf.Abs(y-_Position.y)<=1) {
					TileBase target = _Grid.getTile (x, y);
					GridCellBG cellBG = _Grid.getCellBG(x, y);
					// Only cells with no background, or background type 0, can receive dust.
					if(cellBG == null || cellBG.type == 0) {
						// setBGType must report success for a cell to count; ok becomes true once
						// any cell is marked.
						if(target != null && !target.specialMatches(_NoTargetBits) && _Grid.setBGType(TileBase.BG_BITS_MAGIC_DUST, x, y, true)) {
							ok=true;

							_Positions.Add (new GridPos(x, y));

							if (target != null) 
							{
								target.setCurrentBG(_Grid.getCellBG(x, y));

								if (target is Tile)
								{
									((Tile) target).updateGraphics(true);
								}
							}
						}
					}
				}
			}
		}
		
		if(ok) {
			_TurnsToGo = 1;
		}

		return ok;
	}
	public override void highlight ()
	{
		List<GridPos> hiliTiles = new List<GridPos>();
		for(int x=0; x<_Grid.getGridW(); x++) {
			for(int y=0; y<_Grid.getGridH(); y++) {
				if(Mathf.Abs(x-_Position.x)<=1 && Mathf.Abs(y-_Position.y)<=1) {
					TileBase target = _Grid.getTile (x, y);
					GridCellBG cellBG = _Grid.getCellBG(x, y);
					if(cellBG == null || cellBG.type == 0) {
						if(target != null && !target.specialMatches(_NoTargetBits)) {
							hiliTiles.Add (new GridPos(x, y));
						}
					}
				}
			}
		}
		
		_Game.paintHighLightPos(hiliTiles, 2, ChorusHighlight.TileHighlight.TYPE_DUST);
	}
	public override bool canBeSource (GridPos pos)
	{
		// Positions outside the grid are rejected before getTile is called.
		if (_Grid.isInside (pos)) {
			TileBase tile = _Grid.getTile (pos);
			return tile != null && !tile.specialMatches (_NoSourceBits);
		}
		return false;
	}
	public override void update ()
	{
	}
	public override void playEffect ()
	{
		AudioManager.sendSFXBoosterTriangle();
		GameObject obj = Resources.Load<GameObject>("Booster4");
		obj = GameObject.Instantiate(obj) as GameObject;
		obj.transform.parent = GameObject.Find("UI Root").transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3(0, -200, 0);

    }
	public override bool hasDuration ()
	{
		return true;
	}
	public override bool newTurn()
	{
		// _TurnsToGo is 1 after a successful apply, so the first call removes the dust.
		if(--_TurnsToGo <= 0) {
			
			foreach(GridPos pos in _Positions) {
				GridCellBG cellbg = _Grid.getCellBG (pos.x, pos.y);
				if (cellbg != null) 
				{
					cellbg.removeType(TileBase.BG_BITS_MAGIC_DUST);
				}
				// Each tile re-reads its cell background and redraws, so its graphics drop the
				// dust.
				Tile t = _Grid.getNonEmptyTile(pos.x, pos.y);
				if(t!=null) {
					t.setCurrentBG(_Grid.getCellBG(pos.x, pos.y));
					t.updateGraphics(true);
				}
			}
			_Positions.Clear();
			return true;
		}
		return false;
	}
}
