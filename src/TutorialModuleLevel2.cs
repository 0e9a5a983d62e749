/*
 * Shows the objectives tutorial: the first turn change starts it, OK moves on, and after saving, a
 * wrong-colour collection brings a second message before it ends.
 */
using UnityEngine;

public class TutorialModuleLevel2 : TutorialModule
{
	public TutorialModuleLevel2(int level, int location)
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
			Vector3 pos = GameObject.Find("ObjectiveCount2").transform.position;
			maskPosition(pos.x, pos.y, 0, 800, 300);

			pos.x += 0.06f;
			arrowHighlight(pos, 230, true);

			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_OBJECTIVES_1"), 0, 1, true);
			break;
			
		case 3:
			hideArrow();
			hideHighlights(0.3f);
			hideInstructor(false);
			saveAsCompleted();
			// Clearing _ModuleComplete right after saving keeps steps 4 and 5 reachable; step 5
			// sets it true again.
			_ModuleComplete = false;
			break;
			
		case 4:
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_OBJECTIVES_2"), 0, 1, true);
			break;
			
		case 5:
			hideInstructor(false);
			_ModuleComplete = true;
			break;
		}
	}
	
	public override string getMaskName()
	{
		return "Straight Three";
	}
	
	public override void reportTurnChange(int changedTo)
	{
		if (_Step == 0)
		{
			advance();
		}
	}

	public override void okPressed()
	{
		if (_Step == 2 || _Step == 4)
		{
			advance();
		}
	}
	
	public override void collectedWrongColour()
	{
		if (_Step == 3)
		{
			advance();
		}
	}
	
	public override bool allowGrandFinale()
	{
		return false;
	}
	
	public override int getMinimumChainLength()
	{
		return 0;
	}
}
