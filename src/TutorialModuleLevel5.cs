/*
 * Introduces the super monster with one masked board area and message, started by the first turn
 * change and ended by OK at step 2, and does not repeat.
 */
using UnityEngine;

public class TutorialModuleLevel5 : TutorialModule
{
	public TutorialModuleLevel5(int level, int location)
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
			maskTiles(2, 2, 0, 3, 4, 0);
			
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_SUPER_MONSTER_1"), 0, 1, true);
			break;
		
		case 3:
			hideHighlights(0.3f);
			hideInstructor(false);
			
			saveAsCompleted();
			break;
		}
	}

	public override void saveAsCompleted()
	{
		base.saveAsCompleted();
		// Beyond the base save, stores 1 for _Level in prefs, then has TutorialManager clear the
		// gate at _Level and _Location.
		saveCompletedToPrefs(_Level, 1);
		TutorialManager.instance.clearGate(_Level, _Location);
	}
	
	public override string getMaskName()
	{
		return "tutorial_mask_01";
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
		if (_Step == 2)
		{
			advance();
		}
	}
	
	public override bool allowGrandFinale()
	{
		return true;
	}
	
	public override int getMinimumChainLength()
	{
		return 0;
	}
	
	public override GridPos[] getSpecialCoordinates()
	{
		return new GridPos[]{new GridPos(2, 3), new GridPos(4, 2), new GridPos(2, 5), new GridPos(4, 4)};
	}

	protected override bool isRepeating()
	{
		return false;
	}
}
