/*
 * Maraca booster tutorial: the booster button, then the middle button, then the booster again with
 * an arrow, ending at step 6 with tiles re-enabled and saved. Only maracas are allowed, and one is
 * faked as owned in steps 4 and 5.
 */
using UnityEngine;

internal class TutorialModuleMaraca : TutorialModuleConsuBase
{
	public TutorialModuleMaraca(int levelOrTutorialID, int location)
		: base(levelOrTutorialID, location)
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
			Vector3 pos = GameObject.Find("BoosterButton1").transform.position;
			maskPosition(pos.x, pos.y, 0, 300, 300);

			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CONSUMABLE_1_1"), 3, 0, false);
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
			
			pos = GameObject.Find("BoosterButton1").transform.position;
			maskPosition(pos.x, pos.y, 0, 300, 300);
			
			pos.x -= 0.05f;
			arrowHighlight(pos, 45, false);		
		break;
		
		case 6:			
			hideArrow();
			enableTiles();
			hideHighlights(0.1f);
			hideInstructor(false);
			
			saveAsCompleted();
			break;
		}
	}
	
	public override bool handleButton(string action)
	{
		if (_Step == 0 && action == "Play")
			return true;
		
		// At steps 2 and 5 a maraca press just hides the instructor and is consumed without
		// advancing.
		if (_Step == 2 || _Step == 5)
		{
			if (action == "maraca")
			{
				hideInstructor(false);
				return true;
			}
		}
		
		// This is the only action here that advances, taking step 3 to 4.
		if (_Step == 3 && action == "UseConsumable")
		{
			advance();
			return true;
		}
		
		return base.handleButton(action);
	}

	public override bool consumableAllowed(ConsumableItem item)
	{
		return item.getItemID() == "maraca";
	}
	
	public override int fakeConsumableAmount(string itemID)
	{
		// Other steps and other items report 0.
		if (_Step >= 4 && _Step <= 5 && itemID == "maraca")
			return 1;
		
		return 0;
	}
}
