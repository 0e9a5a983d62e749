/*
 * Points at the TamburineObject with a mask, an arrow and one instructor message; the first turn
 * change starts it and one OK press at step 2 finishes it.
 */
using UnityEngine;

public class TutorialModuleLevel4 : TutorialModule
{
	public TutorialModuleLevel4(int level, int location)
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
			Vector3 pos = GameObject.Find("TamburineObject").transform.position;
			maskPosition(pos.x, pos.y, 0, 500, 500);

			// The arrow sits 0.06 right of the object centre.
			pos.x += 0.06f;
			arrowHighlight(pos, 230, true);

			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_REQUIRED_AND_MOVES"), 0, 1, true);
			break;
		
		case 3:
			hideArrow();
			hideHighlights(0.3f);
			hideInstructor(false);
			saveAsCompleted();
			break;
		}
	}
	
	public override string getMaskName()
	{
		return "One";		
	}

	public override void reportTurnChange(int changedTo)
	{
		// Later turn changes do nothing, so step 2 waits for OK.
		if (_Step == 0)
		{
			advance();
		}
	}
	
	public override void okPressed()
	{
		if (_Step == 2)
		{
			advance();
		}
	}
	
	public override int getMinimumChainLength()
	{
		return 0;
	}
}
