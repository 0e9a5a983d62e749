using UnityEngine;

public class TutorialModuleLevel8Maracas : TutorialModuleConsuBase
{
	public TutorialModuleLevel8Maracas(int level, int location)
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
			Vector3 pos = GameObject.Find("BoosterButton1").transform.position;
			maskPosition(pos.x, pos.y, 0, 300, 300);

			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CONSUMABLE_1_1"), 3, 0, false);
		break;
		
		case 3:
			hideHighlights(0.1f);
			hideInstructor(false);
			saveAsCompleted();
			break;
		}
	}
	
	public override void reportTurnChange(int changedTo)
	{
		int prev = _Step;
		advance();

		#if UNITY_EDITOR
			Debug.Log("reportTurnChange: "+changedTo+"   "+prev+"=="+_Step);
		#endif		
	}

	public override string getMaskName()
	{
		if (_Step == 3)
			return "Straight Five";
		return "One";
	}
	
	public override bool allowGrandFinale()
	{
		return true;
	}
	
	public override void reportConsuTileSelected()
	{
		if (_Step == 3)
		{
			advance();
		}
	}
	
	public override bool handleButton(string action)
	{
		if (_Step == 0 && action == "Play")
			return true;
		
		if (_Step == 2 && action == "maraca")
		{
			advance();
			return true;
		}
		
		if (_Step == 4 && action == "UseConsumable")
		{
			advance();
			return true;
		}

		return base.handleButton(action);
	}
	
	public override int getMinimumChainLength()
	{
		return _Step < 5 ? 100 : 0;
	}
	
	public override void useFakeConsumable()
	{
		base.useFakeConsumable();
		
		advance();
	}

	public override bool consumableAllowed(ConsumableItem item)
	{
		return item.getItemID() == "maraca";
	}
	
	public override int fakeConsumableAmount(string itemID)
	{
		if (_Step <= 5 && itemID == "maraca")
			return 1;
		
		return 0;
	}
}
