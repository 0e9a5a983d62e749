/*
 * Walks the player through the heart timer and the refill button in three steps, starting as soon
 * as the module is built. It moves past a step only after a GetHeartsPopup has been reported open
 * and OK is pressed.
 */
using System;
using UnityEngine;

public class TutorialModuleHearts : TutorialModule
{
	private const string TIME_PANEL = "HeartTime";
	private const string BUY_BUTTON = "BuyRefillButton";

	private bool _PopupOpen;
	
	public TutorialModuleHearts(int level, int location)
		: base(level, location)
	{
		// Calling advance() here shows step 1 at once, without waiting for any report.
		advance();
	}
	
	protected override void advance()
	{
		base.advance();
		
		switch(_Step)
		{
		case 1:
			Vector3 heartPos = GeneralManager.instance.topPanel.heartTimeLabel.transform.position;
			// Centres the mask 0.085 right of the heart timer label; reportTopBarDown repeats this
			// placement.
			maskPosition(heartPos.x + 0.085f, heartPos.y, 0, 350, 250);
			
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_HEARTS_1"), 0, 1, true);
			break;
		
		case 2:
			Vector3 pos = GameObject.Find(BUY_BUTTON).transform.position;
			maskPosition(pos.x, pos.y, 0, 250, 250);
			
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_HEARTS_2"), 0, 1, true);
			break;
		
		case 3:
			hideHighlights(0.3f);
			hideInstructor(false);
			
			saveAsCompleted();
			break;
		}
	}

	public override void reportPopupOpened(Type t)
	{
		if (t == typeof(GetHeartsPopup))
			_PopupOpen = true;
	}

	public override void reportTopBarDown()
	{
		Vector3 heartPos = GeneralManager.instance.topPanel.heartTimeLabel.transform.position;
		maskPosition(heartPos.x + 0.085f, heartPos.y, 0, 350, 250);
	}

	public override void okPressed()
	{
		// OK presses are ignored before a GetHeartsPopup has opened and during the first second of
		// a step.
		if (_PopupOpen && _StepTime > 1f)
		{
			advance();
		}
	}

	public override bool handleButton(string action)
	{
		return false;
	}

	public override string getMaskName()
	{
		return "One";
	}
	
	protected override bool isRepeating()
	{
		return false;
	}
}
