/*
 * Tutorial that masks the board, then highlights two fixed three-tile rows one after the other on
 * each turn change, and then saves completion. Finished chains only hide the finger hint, and
 * chains need at least three tiles.
 */
using UnityEngine;
internal class TutorialModuleHappee : TutorialModule
{
	private Vector2[] _FirstChain = new Vector2[]
	{
		new Vector2(3f, 5f),
		new Vector2(4f, 5f),
		new Vector2(5f, 5f)
	};
	private Vector2[] _SecondChain = new Vector2[]
	{
		new Vector2(4f, 1f),
		new Vector2(5f, 1f),
		new Vector2(6f, 1f)
	};
	public TutorialModuleHappee(int level, int location) : base(level, location)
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
			base.maskTiles(3, 5, 0f, 3, 1, 0f);
			base.highlightChain(this._FirstChain);
			return;
		case 3:
			base.maskTiles(4, 1, 0f, 3, 1, 0f);
			base.highlightChain(this._SecondChain);
			return;
		case 4:
			base.hideHighlights(0.1f);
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
		return 3;
	}
	public override string getMaskName()
	{
		return "Straight Three";
	}
}
