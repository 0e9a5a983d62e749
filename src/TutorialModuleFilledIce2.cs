/*
 * Ice tutorial with three fixed three-tile rows. The first chain stays highlighted for two turns,
 * then the second and third chains follow, one per turn change. The next turn saves completion.
 * Chain reports only hide the finger hint, so turns drive every step.
 */
using UnityEngine;
public class TutorialModuleFilledIce2 : TutorialModule
{
	private Vector2[] _FirstChain = new Vector2[]
	{
		new Vector2(4f, 5f),
		new Vector2(5f, 5f),
		new Vector2(6f, 5f)
	};
	private Vector2[] _SecondChain = new Vector2[]
	{
		new Vector2(0f, 5f),
		new Vector2(1f, 5f),
		new Vector2(2f, 5f)
	};
	private Vector2[] _ThirdChain = new Vector2[]
	{
		new Vector2(0f, 3f),
		new Vector2(1f, 3f),
		new Vector2(2f, 3f)
	};
	public TutorialModuleFilledIce2(int level, int location) : base(level, location)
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
			base.maskTiles(4, 4, 0f, 3, 2, 0f);
			base.highlightChain(this._FirstChain);
			return;
		// Repeats step 2's mask and chain, so the first row stays shown for a second turn.
		case 3:
			base.maskTiles(4, 4, 0f, 3, 2, 0f);
			base.highlightChain(this._FirstChain);
			return;
		case 4:
			base.maskTiles(0, 4, 0f, 3, 2, 0f);
			base.highlightChain(this._SecondChain);
			return;
		case 5:
			base.maskTiles(0, 3, 0f, 3, 2, 0f);
			base.highlightChain(this._ThirdChain);
			return;
		case 6:
			base.hideInstructor(false);
			base.hideHighlights(0.1f);
			base.saveAsCompleted();
			return;
		default:
			return;
		}
	}
	public override void reportTurnChange(int changedTo)
	{
		this.advance();
	}
	public override int getMinimumChainLength()
	{
		// Equals the three tiles in each highlighted chain.
		return 3;
	}
	public override void reportchainLength(int val)
	{
		if (val >= 0)
		{
			return;
		}
		this.hideFinger();
	}
	public override string getMaskName()
	{
		return "Straight Five";
	}
}
