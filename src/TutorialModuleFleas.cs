/*
 * Flea tutorial. After an instructor over a three-tile row, a tap highlights that chain. A timed
 * step then shows a second text over one tile. Step 5 pauses play and makes sure the tile at (2,1)
 * has fleas, and an OK press or a finished chain then saves completion. Infection is disallowed
 * while this module runs, and setting a custom spot also advances.
 */
using UnityEngine;
public class TutorialModuleFleas : TutorialModule
{
	private Vector2[] _FirstChain = new Vector2[]
	{
		new Vector2(1f, 4f),
		new Vector2(2f, 4f),
		new Vector2(3f, 4f)
	};
	public TutorialModuleFleas(int level, int location) : base(level, location)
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
			base.hideHighlights(0f);
			base.maskTiles(1, 4, 0f, 3, 1, 0f);
			base.showInstructor(TextManager.Instance.getText("TID_TUTORIAL_FLEA_1", true, 0), 2, 1, false);
			return;
		case 3:
			base.hideHighlights(0f);
			base.maskTiles(1, 4, 0f, 3, 1, 0f);
			base.highlightChain(this._FirstChain);
			return;
		case 4:
			base.disableTilesExcept(default(Vector2[]));
			base.hideHighlights(0f);
			base.maskTiles(1, 1, 0f, 1, 1, 0f);
			base.showInstructor(TextManager.Instance.getText("TID_TUTORIAL_FLEA_2", true, 0), 2, 1, true);
			return;
		case 5:
		{
			base.enableTiles();
			// Checks the flea bit first so that fleas are only given to a tile without them.
			Tile nonEmptyTile = GameManager.instance.game.getGrid().getNonEmptyTile(2, 1);
			if (!nonEmptyTile.specialMatches(TileBase.SPECIAL_BITS_FLEA))
			{
				nonEmptyTile.giveFleas();
			}
			base.hideHighlights(0f);
			base.maskTiles(1, 1, 0f, 2, 1, 0f);
			return;
		}
		case 6:
			base.hideInstructor(false);
			base.saveAsCompleted();
			base.hideHighlights(1f);
			return;
		default:
			return;
		}
	}
	public override void update()
	{
		base.update();
		// Step 4 moves on by itself once its step time exceeds 2.
		if (this._Step == 4 && this._StepTime > 2f)
		{
			this.advance();
		}
	}
	public override bool allowInfect()
	{
		return false;
	}
	public override bool pauseGame(int state)
	{
		return this._Step == 5;
	}
	public override void screenTapped()
	{
		if (this._Step != 2)
		{
			return;
		}
		base.hideInstructor(true);
		this.advance();
	}
	public override void okPressed()
	{
		if (this._Step == 5)
		{
			this.advance();
		}
	}
	public override void reportTurnChange(int changedTo)
	{
		if (this._Step <= 2)
		{
			this.advance();
		}
	}
	public override int getMinimumChainLength()
	{
		return 3;
	}
	public override void reportchainLength(int val)
	{
		// Only steps 3 and 5 react, and only to negative values, which mark a finished chain.
		if (this._Step != 3 && this._Step != 5)
		{
			return;
		}
		if (val >= 0)
		{
			return;
		}
		this.advance();
	}
	public override string getMaskName()
	{
		if (this._Step == 4)
		{
			return "One";
		}
		return "Straight Three";
	}
	public override void setCustomSpot(GridPos pos)
	{
		// Every custom spot set advances the step, whatever the current step is.
		base.setCustomSpot(pos);
		this.advance();
	}
}
