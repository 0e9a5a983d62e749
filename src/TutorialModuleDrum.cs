/*
 * Teaches the drums consumable on top of the consumable base. It first highlights the booster
 * button and then the middle button for a free purchase. It then points back at the booster button
 * while one fake drum is in stock. Pressing drums at step 5 advances, and using the fake
 * consumable leads to the last instructor text and completion. Only the drums item is allowed.
 */
using UnityEngine;
public class TutorialModuleDrum : TutorialModuleConsuBase
{
	public TutorialModuleDrum(int level, int location) : base(level, location)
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
		{
			Vector3 position = GameObject.Find("BoosterButton3").transform.position;
			base.maskPosition(position.x, position.y, 0f, 300, 300, 0f);
			base.showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CONSUMABLE_3_1", true, 0), 2, 1, false);
			return;
		}
		case 3:
		{
			base.hideHighlights(0f);
			Vector3 position2 = GameObject.Find("MiddleButton").transform.position;
			base.maskPosition(position2.x, position2.y, 0f, 800, 300, 0f);
			base.arrowHighlight(position2, 0f, true);
			return;
		}
		case 4:
			base.disableTilesExcept(default(Vector2[]));
			base.hideArrow();
			base.hideHighlights(0f);
			base.maskTiles(0, 0, 0f, 0, 0, 1f);
			return;
		case 5:
		{
			base.disableTilesExcept(default(Vector2[]));
			Vector3 position3 = GameObject.Find("BoosterButton3").transform.position;
			base.maskPosition(position3.x, position3.y, 0f, 300, 300, 0f);
			position3.x -= 0.05f;
			base.arrowHighlight(position3, 45f, false);
			return;
		}
		case 6:
			base.hideArrow();
			base.enableTiles();
			base.hideHighlights(0.1f);
			base.showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CONSUMABLE_3_2", true, 0), 2, 1, false);
			return;
		case 7:
			base.hideInstructor(false);
			base.saveAsCompleted();
			return;
		default:
			return;
		}
	}
	public override bool handleButton(string action)
	{
		// Play is claimed only before the first step.
		if (this._Step == 0 && action == "Play")
		{
			return true;
		}
		// Drums is claimed at every step. At step 2 it only hides the instructor and leaves
		// advancing to the popup report; at step 5 it advances directly.
		if (action == "drums")
		{
			if (this._Step == 2)
			{
				base.hideInstructor(false);
			}
			else if (this._Step == 5)
			{
				this.advance();
			}
			return true;
		}
		return (this._Step == 6 && action == "UseConsumable") || base.handleButton(action);
	}
	public override bool consumableAllowed(ConsumableItem item)
	{
		return item.getItemID() == "drums";
	}
	public override int fakeConsumableAmount(string itemID)
	{
		// Reports one drum for steps 4 through 7 and -1 otherwise; for example, step 3 gives -1
		// while the item is still bought for free.
		if (this._Step >= 4 && this._Step <= 7 && itemID == "drums")
		{
			return 1;
		}
		return -1;
	}
}
