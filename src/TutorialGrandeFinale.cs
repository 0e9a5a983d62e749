/*
 * Runs the grand-finale lesson as steps keyed on _Step. At step 1, closing a BannerGrandeFinal
 * banner calls advance, and reportGrandFinale also calls advance. Step 2 calls
 * disableTilesExcept(null), pauses the game and shows the instructor until OK is pressed. Step 3
 * hides the highlights and the instructor and saves the lesson as completed.
 */
using UnityEngine;
using System;

public class TutorialGrandeFinale : TutorialModule 
{
	
	
	public TutorialGrandeFinale(int level, int location) : base (level, location)
	{}

	protected override void advance()
	{
		base.advance();
		
		switch (_Step) {
		case 2:
			disableTilesExcept(null);
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_GRAND_FINALE_2"), TutorialInstructor.INDENT_Y_SMALL, TutorialInstructor.TOP_RIGHT);
			break;
		case 3:
			hideHighlights(0.3f);
			hideInstructor();
			saveAsCompleted();
			break;
		};
	}

	
	public override bool pauseGame (int state)
	{
		return (_Step == 2);
	}
	
	public override void okPressed ()
	{
		if (_Step == 2) {
			advance();
		}
	}
	
	public override bool allowGrandFinale ()
	{
		return true;
	}
	
	public override int getMinimumChainLength ()
	{
		return 0;
	}

	public override void reportGrandFinale ()
	{
		advance ();
	}

	public override void reportBannerClosing (System.Type type)
	{
		if (_Step == 1 && type.Equals(typeof(BannerGrandeFinal))) {
			advance();
		}
	}

	protected override bool isRepeating ()
	{
		return false;
	}
	
}
