/*
 * Ice tutorial that highlights two fixed inverted-V chains of four tiles, the second one row below
 * the first. Turn changes advance through step 2. Step 3 moves on only when a chain finishes, and
 * then completion is saved.
 */
using UnityEngine;
public class TutorialModuleFilledIce1 : TutorialModule
{
	private Vector2[] _FirstChain = new Vector2[]
	{
		new Vector2(2f, 5f),
		new Vector2(3f, 6f),
		new Vector2(4f, 6f),
		new Vector2(5f, 5f)
	};
	private Vector2[] _SecondChain = new Vector2[]
	{
		new Vector2(2f, 4f),
		new Vector2(3f, 5f),
		new Vector2(4f, 5f),
		new Vector2(5f, 4f)
	};
	public TutorialModuleFilledIce1(int level, int location) : base(level, location)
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
			base.maskTiles(2, 4, 0f, 4, 3, 0f);
			base.highlightChain(this._FirstChain);
			return;
		case 3:
			// Clears the first highlight before the second chain is drawn.
			base.hideHighlights(0f);
			base.maskTiles(2, 3, 0f, 4, 3, 0f);
			base.highlightChain(this._SecondChain);
			return;
		case 4:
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
		if (this._Step == 0 || this._Step == 1 || this._Step == 2)
		{
			this.advance();
		}
	}
	public override int getMinimumChainLength()
	{
		return 4;
	}
	public override void reportchainLength(int val)
	{
		if (val >= 0)
		{
			return;
		}
		this.hideFinger();
		if (this._Step == 3)
		{
			this.advance();
		}
	}
	public override string getMaskName()
	{
		return "Inverted_V";
	}
}
