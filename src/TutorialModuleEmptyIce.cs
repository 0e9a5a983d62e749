/*
 * Ice tutorial that masks the board and then highlights two fixed four-tile rows one after the
 * other, each until the next turn change. On the following turn it hides the highlights, saves
 * completion and cleans up. Finished chains only hide the finger hint.
 */
using UnityEngine;
public class TutorialModuleEmptyIce : TutorialModule
{
	private Vector2[] _FirstChain = new Vector2[]
	{
		new Vector2(1f, 4f),
		new Vector2(2f, 4f),
		new Vector2(3f, 4f),
		new Vector2(4f, 4f)
	};
	private Vector2[] _SecondChain = new Vector2[]
	{
		new Vector2(1f, 3f),
		new Vector2(2f, 3f),
		new Vector2(3f, 3f),
		new Vector2(4f, 3f)
	};
	public TutorialModuleEmptyIce(int level, int location) : base(level, location)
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
			base.maskTiles(1, 4, 0f, 4, 2, 0f);
			base.highlightChain(this._FirstChain);
			return;
		case 3:
			base.maskTiles(1, 2, 0f, 4, 2, 0f);
			base.highlightChain(this._SecondChain);
			return;
		case 4:
			base.hideHighlights(0.1f);
			base.saveAsCompleted();
			base.clean();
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
		// Matches the four tiles in each highlighted row.
		return 4;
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
