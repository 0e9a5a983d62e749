/*
 * Delivery-objective tutorial. It masks the board and points an arrow at the objective counter
 * until a tap. Then it highlights two fixed five-tile columns in turn and saves completion. Turn
 * changes advance only up to step 3, and from step 4 only a finished chain moves on. The minimum
 * chain length stays at 5 through step 4.
 */
using UnityEngine;
public class TutorialModuleDelivery : TutorialModule
{
	private Vector2[] _FirstChain = new Vector2[]
	{
		new Vector2(4f, 4f),
		new Vector2(4f, 3f),
		new Vector2(4f, 2f),
		new Vector2(4f, 1f),
		new Vector2(4f, 0f)
	};
	private Vector2[] _SecondChain = new Vector2[]
	{
		new Vector2(0f, 4f),
		new Vector2(0f, 3f),
		new Vector2(0f, 2f),
		new Vector2(0f, 1f),
		new Vector2(0f, 0f)
	};
	public TutorialModuleDelivery(int level, int location) : base(level, location)
	{
	}
	protected override void advance()
	{
		base.advance();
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
			base.maskPosition(position.x, position.y, 0f, 220, 220, 0f);
			// Shifts the arrow 0.05 units right of the counter position; the mask keeps the
			// unshifted centre.
			position.x += 0.05f;
			base.arrowHighlight(position, 230f, true);
			return;
		}
		case 3:
			base.hideArrow();
			base.maskTiles(4, 0, 90f, 5, 1, 0f);
			base.highlightChain(this._FirstChain);
			return;
		case 4:
			base.maskTiles(0, 0, 90f, 5, 1, 0f);
			base.highlightChain(this._SecondChain);
			return;
		case 5:
			base.hideHighlights(0.1f);
			base.saveAsCompleted();
			return;
		default:
			return;
		}
	}
	public override void reportTurnChange(int changedTo)
	{
		if (this._Step < 4)
		{
			this.advance();
		}
	}
	public override void screenTapped()
	{
		if (this._Step != 2)
		{
			return;
		}
		this.advance();
	}
	public override int getMinimumChainLength()
	{
		if (this._Step <= 4)
		{
			return 5;
		}
		return 0;
	}
	public override void reportchainLength(int val)
	{
		// Non-negative values are ignored. Any negative report hides the finger hint, but only
		// step 4 advances, since turn changes cover step 3.
		if (val >= 0)
		{
			return;
		}
		this.hideFinger();
		if (this._Step == 4)
		{
			this.advance();
		}
	}
	public override string getMaskName()
	{
		switch (this._Step)
		{
		case 2:
			return "One";
		case 3:
			return "Straight Five";
		case 4:
			return "Straight Five";
		default:
			return base.getMaskName();
		}
	}
}
