using UnityEngine;

public class TutorialModuleLeaf : TutorialModule
{
	public TutorialModuleLeaf(int level, int location)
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
			maskTiles(3, 3, 0, 1, 1, 0.0f);
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_LEAVES_1"), 0, 1, true);
			break;

		case 3:
			hideHighlights(0.3f);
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
	
	public override void reportLevelEnd()
	{
		base.reportLevelEnd();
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
	
	public override string getMaskName()
	{
		switch (_Step)
		{
		case 2:
			return "One";
			
		case 3:
			return "Straight Three";
		}
		return base.getMaskName();		
	}
}
