/*
 * Boss battle tutorial that highlights a three-tile row, then a board area, then a four-tile bent
 * chain, and finally masks the boss health display before saving completion. Turn changes advance
 * at every step. Chain reports advance only for an exact length at the two chain steps.
 */
using UnityEngine;
public class TutorialModuleGrumpyBattle : TutorialModule
{
	private Vector2[] _FirstChain = new Vector2[]
	{
		new Vector2(2f, 6f),
		new Vector2(3f, 6f),
		new Vector2(4f, 6f)
	};
	private Vector2[] _SecondChain = new Vector2[]
	{
		new Vector2(3f, 1f),
		new Vector2(4f, 2f),
		new Vector2(5f, 2f),
		new Vector2(6f, 1f)
	};
	public TutorialModuleGrumpyBattle(int level, int location) : base(level, location)
	{
	}
	protected override void advance()
	{
		base.advance();
		switch (this._Step)
		{
		case 1:
			base.maskTiles(2, 2, 0f, 0, 0, 1f);
			return;
		case 2:
			base.maskTiles(2, 6, 0f, 3, 1, 0f);
			base.highlightChain(this._FirstChain);
			return;
		case 3:
			base.hideHighlights(0f);
			base.maskTiles(3, 3, 0f, 2, 2, 0f);
			return;
		case 4:
			base.maskTiles(3, 1, 0f, 4, 2, 0f);
			base.highlightChain(this._SecondChain);
			return;
		case 5:
		{
			base.hideHighlights(0f);
			Vector3 position = GameObject.Find("BossHealthCharacter").transform.position;
			base.maskPosition(position.x, position.y, 0f, 200, 200, 0f);
			return;
		}
		case 6:
			base.hideHighlights(1f);
			base.hideInstructor(false);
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
		if (this._Step == 4)
		{
			return 4;
		}
		return 3;
	}
	public override void reportchainLength(int val)
	{
		// Exact negative lengths are required: -3 for the row at step 2 and -4 for the bent chain
		// at step 4. For example, a -5 report at step 4 leaves the step unchanged.
		if (this._Step == 2)
		{
			if (val == -3)
			{
				this.advance();
			}
		}
		else if (this._Step == 4 && val == -4)
		{
			this.advance();
		}
	}
	public override string getMaskName()
	{
		if (this._Step == 5)
		{
			return "One";
		}
		if (this._Step == 4)
		{
			return "Diagonal_corner_8tiles";
		}
		return "Straight Three";
	}
}
