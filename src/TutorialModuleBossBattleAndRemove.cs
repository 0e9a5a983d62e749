/*
 * Guides a scripted boss level. It masks the board, points at the objective counter, highlights
 * two fixed three-tile chains, then masks the boss health display. Depending on the step, turn
 * changes, finished chains or screen taps move it on. Steps 11 and 12 belong to the inherited
 * boss-ability stage: step 11 shows its own instructor text, and taps or OK presses advance it.
 */
using UnityEngine;
public class TutorialModuleBossBattleAndRemove : TutorialModuleBossBase
{
	/// <summary>
	/// Grid coordinates traced at step 3; _SecondChain is traced at step 5.
	/// </summary>
	private Vector2[] _FirstChain = new Vector2[]
	{
		new Vector2(0f, 4f),
		new Vector2(0f, 3f),
		new Vector2(0f, 2f)
	};
	private Vector2[] _SecondChain = new Vector2[]
	{
		new Vector2(3f, 0f),
		new Vector2(4f, 0f),
		new Vector2(5f, 0f)
	};
	public TutorialModuleBossBattleAndRemove(int level, int location) : base(level, location)
	{
	}
	public override bool startBannerAllowed()
	{
		return false;
	}
	protected override void advance()
	{
		base.advance();
		// Checked before the switch because step 11 is part of the inherited boss-ability stage,
		// not the scripted board steps.
		if (this._Step == 11)
		{
			base.hideHighlights(0.1f);
			base.showInstructor(TextManager.Instance.getText("TID_TUTORIAL_BOSS_ABILITY_10_1", true, 0), 3, 0, true);
			return;
		}
		switch (this._Step)
		{
		case 1:
			base.disableTilesExcept(default(Vector2[]));
			base.maskTiles(0, 0, 0f, 0, 0, 1f);
			return;
		case 2:
		{
			base.disableTilesExcept(default(Vector2[]));
			Vector3 position = GameObject.Find("ObjectiveCount1").transform.position;
			base.maskPosition(position.x, position.y, 0f, 186, 186, 0f);
			position.x += 0.05f;
			base.arrowHighlight(position, 230f, true);
			return;
		}
		case 3:
			base.hideArrow();
			base.hideHighlights(0f);
			base.maskTiles(0, 2, 90f, 3, 1, 0f);
			base.highlightChain(this._FirstChain);
			return;
		case 4:
			base.hideHighlights(0f);
			base.maskTiles(3, 2, 0f, 2, 2, 0f);
			return;
		case 5:
			base.hideHighlights(0f);
			base.maskTiles(3, 0, 0f, 3, 1, 0f);
			base.highlightChain(this._SecondChain);
			return;
		case 6:
		{
			base.hideHighlights(0f);
			base.disableTilesExcept(default(Vector2[]));
			Vector3 position2 = GameObject.Find("BossHealthCharacter").transform.position;
			base.maskPosition(position2.x, position2.y, 0f, 200, 200, 0f);
			return;
		}
		case 7:
			base.enableTiles();
			base.hideHighlights(0.3f);
			return;
		default:
			return;
		}
	}
	public override void reportTurnChange(int changedTo)
	{
		// Any step below 5 advances on a turn change, as do steps 6 and 7; step 5 moves on only
		// through reportchainLength.
		if (this._Step < 5 || this._Step == 7 || this._Step == 6)
		{
			this.advance();
		}
	}
	public override void reportchainLength(int val)
	{
		// A negative value counts as a finished chain, and only while a chain is highlighted at
		// step 3 or 5.
		if ((this._Step == 5 || this._Step == 3) && val < 0)
		{
			this.advance();
		}
	}
	public override string getMaskName()
	{
		if (this._Step == 2 || this._Step == 6)
		{
			return "One";
		}
		return "Straight Three";
	}
	public override bool allowGrandFinale()
	{
		return true;
	}
	public override void screenTapped()
	{
		if (this._Step != 2 && this._Step != 4 && this._Step != 6 && this._Step != 11 && this._Step != 12)
		{
			return;
		}
		this.advance();
	}
}
