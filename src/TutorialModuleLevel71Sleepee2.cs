/*
 * Teaches the double sleepee with two guided three-tile chains sharing tile (3,6): turn changes
 * move through steps 1 to 3, and a negative chain report at step 3 completes it.
 */
using UnityEngine;

public class TutorialModuleLevel71Sleepee2 : TutorialModule
{
	private Vector2[] _FirstChain = new Vector2[]{new Vector2(2, 5), new Vector2(2, 6), new Vector2(3, 6)};
	private Vector2[] _SecondChain = new Vector2[]{new Vector2(3, 6), new Vector2(4, 6), new Vector2(4, 5)};

	public TutorialModuleLevel71Sleepee2(int level, int location)
		: base(level, location)
	{
	}
	
	protected override void advance()
	{
		base.advance();
		
		switch(_Step)
		{
		case 1:
			disableTilesExcept(null);
			maskTiles(0, 0, 0, 0, 0, 1);
		break;
		
		case 2:
			hideHighlights(0);
			// Rotates the single "Straight Corner" mask 180 degrees here and 90 at step 3 to fit
			// each chain's bend.
			maskTiles(3, 6, 180, 2, 2, 0);
			highlightChain(_FirstChain);
			
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_DOUBLE_SLEEPEE_1"), 2, 1, false);
		break;
		
		case 3:
			hideHighlights(0);
			maskTiles(4, 5, 90, 2, 2, 0);
			highlightChain(_SecondChain);
			
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_DOUBLE_SLEEPEE_2"), 2, 1, false);
		break;
		
		case 4:
			saveAsCompleted();
			hideInstructor(false);
			hideHighlights(0.1f);
			break;
		}
	}
	
	public override void reportTurnChange(int changedTo)
	{
		// Turn changes advance only from steps 0 to 2, so step 3 waits for a chain report.
		if (_Step == 0 || _Step == 1 || _Step == 2)
		{
			advance();
		}
	}
	
	public override int getMinimumChainLength()
	{
		return 3;
	}
	
	public override void reportchainLength(int val)
	{
		if (_Step == 3 && val < 0)
		{
			advance();
		}
	}

	public override string getMaskName()
	{
		return "Straight Corner";
	}
}
