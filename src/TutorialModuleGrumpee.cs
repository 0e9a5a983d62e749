/*
 * Tutorial that highlights two fixed six-tile columns in turn, one per turn change. On the next
 * turn it re-enables tiles and saves completion. Chain reports only hide the finger hint.
 */
using UnityEngine;
public class TutorialModuleGrumpee : TutorialModule
{
	private Vector2[] _FirstChain = new Vector2[]
	{
		new Vector2(5f, 1f),
		new Vector2(5f, 2f),
		new Vector2(5f, 3f),
		new Vector2(5f, 4f),
		new Vector2(5f, 5f),
		new Vector2(5f, 6f)
	};
	/// <summary>
	/// Listed from row 8 down to row 3, so this chain is traced in the opposite row order to
	/// _FirstChain.
	/// </summary>
	private Vector2[] _SecondChain = new Vector2[]
	{
		new Vector2(1f, 8f),
		new Vector2(1f, 7f),
		new Vector2(1f, 6f),
		new Vector2(1f, 5f),
		new Vector2(1f, 4f),
		new Vector2(1f, 3f)
	};
	public TutorialModuleGrumpee(int level, int location) : base(level, location)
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
			base.maskTiles(5, 1, 90f, 7, 1, 0f);
			base.highlightChain(this._FirstChain);
			return;
		case 3:
			base.maskTiles(1, 2, 90f, 7, 1, 0f);
			base.highlightChain(this._SecondChain);
			return;
		case 4:
			base.hideInstructor(false);
			base.hideHighlights(0.1f);
			// Tiles were disabled at step 1, so they are enabled again before completion.
			base.enableTiles();
			base.saveAsCompleted();
			return;
		default:
			return;
		}
	}
	public override void reportchainLength(int val)
	{
		if (val >= 0)
		{
			return;
		}
		this.hideFinger();
	}
	public override void reportTurnChange(int changedTo)
	{
		this.advance();
	}
	public override int getMinimumChainLength()
	{
		// Six is the length of both highlighted columns.
		return 6;
	}
	public override string getMaskName()
	{
		return "Straight Five";
	}
}
