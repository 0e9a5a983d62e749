/*
 * Shows one magic dust message over a masked board area; every turn change advances, OK also
 * advances at step 2, and step 3 re-enables tiles and saves.
 */
using UnityEngine;

public class TutorialModuleMagicDust : TutorialModule
{
	public TutorialModuleMagicDust(int level, int location)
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
			maskTiles(0, 2, 0, 5, 3, 0);
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_MAGIC_DUST"), 2, 1, true);
			break;
		
		case 3:
			enableTiles();
			hideHighlights(0.3f);
			hideInstructor(false);
			
			saveAsCompleted();
			break;
		}
	}
	
	public override void reportTurnChange(int changedTo)
	{
		advance();
	}
	
	public override string getMaskName()
	{
		return "Straight Eight";		
	}

	public override void okPressed()
	{
		if (_Step == 2)
		{
			advance();
		}
	}
}
