/*
 * Flea-dust tutorial. After masking the board it shows an instructor over a five-tile row, then
 * highlights that row, then saves completion. Turn changes advance at any step, and an OK press
 * also advances step 2. Chain reports only hide the finger hint.
 */
using UnityEngine;
public class TutorialModuleDustFleas : TutorialModule
{
	private Vector2[] _FirstChain = new Vector2[]
	{
		new Vector2(1f, 3f),
		new Vector2(2f, 3f),
		new Vector2(3f, 3f),
		new Vector2(4f, 3f),
		new Vector2(5f, 3f)
	};
	public TutorialModuleDustFleas(int level, int location) : base(level, location)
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
			base.showInstructor(TextManager.Instance.getText("TID_TUTORIAL_FLEA_DUST_1", true, 0), 2, 1, true);
			base.maskTiles(1, 3, 0f, 5, 3, 0f);
			return;
		case 3:
			base.hideInstructor(true);
			base.highlightChain(this._FirstChain);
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
	public override void okPressed()
	{
		if (this._Step == 2)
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
		// Allows chains of four even though the highlighted row holds five tiles.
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
