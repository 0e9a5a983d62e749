/*
 * Goo tutorial that masks the board, points at the objective counter, then highlights a four-tile
 * bent chain and then a three-tile column. Turn changes advance every step. A tap at step 2 counts
 * only after 0.5 of step time, and the column step also advances on a finished chain. The minimum
 * chain length and the mask name follow the step.
 */
using UnityEngine;
public class TutorialModuleGoo : TutorialModule
{
	private Vector2[] _FirstChain = new Vector2[]
	{
		new Vector2(1f, 2f),
		new Vector2(2f, 2f),
		new Vector2(2f, 3f),
		new Vector2(3f, 3f)
	};
	private Vector2[] _SecondChain = new Vector2[]
	{
		new Vector2(1f, 3f),
		new Vector2(1f, 4f),
		new Vector2(1f, 5f)
	};
	public TutorialModuleGoo(int level, int location) : base(level, location)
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
			Vector3 position = GameObject.Find("ObjectiveCount1").transform.position;
			base.maskPosition(position.x, position.y, 0f, 230, 230, 0f);
			position.x += 0.07f;
			base.arrowHighlight(position, 220f, true);
			return;
		}
		case 3:
			base.hideArrow();
			base.maskTiles(1, 2, 0f, 3, 2, 0f);
			base.highlightChain(this._FirstChain);
			return;
		case 4:
			base.hideArrow();
			base.maskTiles(1, 3, 90f, 3, 1, 0f);
			base.highlightChain(this._SecondChain);
			return;
		case 5:
			base.hideHighlights(0.3f);
			base.saveAsCompleted();
			base.clean();
			return;
		default:
			return;
		}
	}
	public override void screenTapped()
	{
		if (this._Step == 2 && this._StepTime > 0.5f)
		{
			this.advance();
		}
	}
	public override void reportTurnChange(int changedTo)
	{
		this.advance();
	}
	public override int getMinimumChainLength()
	{
		// Step 4's column has three tiles; other steps ask for four, matching step 3's bent chain.
		if (this._Step == 4)
		{
			return 3;
		}
		return 4;
	}
	public override void reportchainLength(int val)
	{
		if (this._Step == 4 && val < 0)
		{
			this.advance();
		}
	}
	public override string getMaskName()
	{
		// Step 3's bent chain uses its own mask shape.
		if (this._Step == 3)
		{
			return "tetris";
		}
		if (this._Step == 2)
		{
			return "One";
		}
		return "Straight Three";
	}
}
