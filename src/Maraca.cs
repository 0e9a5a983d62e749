/*
 * Maraca booster: needs no pointer or source tile and, on apply, passes Power to the game's
 * makeRandomSupers.
 */
using UnityEngine;
using System.Collections.Generic;
using com.valnoza.config.generated;

class Maraca : ConsumableItem
{
	private int _Objectives;

	private List<Tile> _Tiles;

	private int _TurnsToLive = 1;

	public Maraca (ConsumablesEntry e) : base (e)
	{
	}
	
	public override bool apply()
	{
        // makeRandomSupers runs before the check, and the use is counted for achievements only
        // when setSuperifyTargets returns true.
        GameManager.instance.game.makeRandomSupers(_Conf.Power);
        if (GameManager.instance.game.setSuperifyTargets())
        {
            base.apply();
            return true;
        }
        return false;
    }

	public override void highlight ()
	{
	}

	private bool tileQualifies(Tile other)
	{
        // Qualifies only when not super, with no special bits, and sharing at least one colour bit
        // with _Objectives.
        return other != null && !other.super && other.getSpecialBits() == 0 && (_Objectives & other.getColorBits ()) > 0;
	}

	private void updateObjetives()
	{
		if(GameManager.instance != null && GameManager.instance.game != null && GameManager.instance.game.currentLevel != null)
		{
			// Objective bits come from the current level, plus the boss tile's colour bits when a
			// boss exists; if any link in the chain is null, _Objectives is left unchanged.
			_Objectives = GameManager.instance.game.currentLevel.objectiveBits;
			if(GameManager.instance.game.bossTile != null)
			{
				_Objectives |= GameManager.instance.game.bossTile.getColorBits();
			}
		}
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
        // Unlike Drums and Harp, the effect sits at the centre of UI Root.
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
