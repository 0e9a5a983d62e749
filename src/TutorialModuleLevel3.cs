using UnityEngine;

public class TutorialModuleLevel3 : TutorialModule
{
	private Vector2[] _FirstChain = new Vector2[]{new Vector2(2, 3), new Vector2(3, 3), new Vector2(4, 3), new Vector2(4, 4), new Vector2(4, 5), new Vector2(3, 5)};

	public TutorialModuleLevel3(int level, int location)
		: base(level, location)
	{
	}
	
	protected override void advance()
	{
		base.advance();
		
		switch(_Step)
		{
		case 1:
			maskTiles(2, 2, 0, 0, 0, 1);
		break;
		
		case 2:
			maskTiles(2, 3, 0, 3, 3, 0);
			highlightChain(_FirstChain);
			
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CHORUS_1"), 0, 1, false);
		break;
		
		case 3:
			hideHighlights(0.3f);
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CHORUS_2"), 0, 1, true);
			break;
			
		case 4:
			hideInstructor(false);
			saveAsCompleted();
			break;
		}
	}
	
	public override bool pauseGame(int state)
	{
		return _Step == 3 || _Step == 4;		
	}
	
	public override void okPressed()
	{
		if (_Step == 3)
		{
			advance();
		}
	}
	
	public override string getMaskName()
	{
		return "Connect 6_02";
	}
	
	public override void reportTurnChange(int changedTo)
	{
		int prev = _Step;
		advance();

		#if UNITY_EDITOR
			Debug.Log("reportTurnChange: "+changedTo+"   "+prev+"=="+_Step);
		#endif
	}
	
	public override void reportchainLength(int val)
	{
		if (_Step == 2 && val <= -6)
		{
			advance();
		}
	}

	public override int getMinimumChainLength()
	{
		return 6;
	}
}
