/*
 * Drives a harp booster tutorial step by step: each advance() runs the case for the new _Step,
 * masking the board or a named UI button and showing arrows or instructor text, while the
 * overrides below filter button presses and consumables by step.
 */
using UnityEngine;

public class TutorialModuleHarp : TutorialModuleConsuBase
{
	public TutorialModuleHarp(int level, int location)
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
			Vector3 pos = GameObject.Find("BoosterButton2").transform.position;
			maskPosition(pos.x, pos.y, 0, 300, 300);
			
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CONSUMABLE_2_1"), 3, 0, false);
		break;
		
		case 3:
			hideHighlights(0);
			
			pos = GameObject.Find("MiddleButton").transform.position;
			maskPosition(pos.x, pos.y, 0, 800, 300);
			
			arrowHighlight(pos, 0, true);
		break;
		
		case 4:
			disableTilesExcept(null);
			hideArrow();
			hideHighlights(0);
			
			maskTiles(0, 0, 0, 0, 0, 1);
		break;
		
		case 5:
			disableTilesExcept(null);
			
			pos = GameObject.Find("BoosterButton2").transform.position;
			maskPosition(pos.x, pos.y, 0, 300, 300);
			
			// Moves the arrow 0.05 left of the button centre, while the mask above stays on the
			// unshifted position.
			pos.x -= 0.05f;
			arrowHighlight(pos, 45, false);		
		break;
		
		case 6:			
			hideArrow();
			enableTiles();
			hideHighlights(0.1f);
			
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CONSUMABLE_2_2"), 2, 1, false);
		break;
		
		case 7:
			hideInstructor(false);
			saveAsCompleted();
		break;
		
		}
	}
	
	public override bool handleButton(string action)
	{
		if (_Step == 0 && action == "Play")
			return true;
		
		if (action == "harp")
		{
			// At step 2 a harp press only closes the instructor, and at step 5 it moves on to step
			// 6; in every step the press is consumed by returning true.
			if (_Step == 2)
			{
				hideInstructor(false);
			}
			else if (_Step == 5)
			{
				advance();
			}
			return true;
		}
			
		if (_Step == 6 && action == "UseConsumable")
			return true;
		
		return base.handleButton(action);
	}

	public override bool consumableAllowed(ConsumableItem item)
	{
		return item.getItemID() == "harp";
	}
	
	public override int fakeConsumableAmount(string itemID)
	{
		// Returns 1 for the harp in steps 4 to 7, and -1 for other steps and for any other item.
		if (_Step >= 4 && _Step <= 7 && itemID == "harp")
			return 1;
		
		return -1;
	}
}
