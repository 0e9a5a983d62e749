/*
 * Runs a six-step pre-game booster tutorial shared by three subclasses, which supply the
 * consumable id, the step-1 button and the step-1 message. The player taps the booster button,
 * then the middle button, then Play, while popup reports, OK and handleButton each advance only at
 * their own steps. The booster is bought free only at step 4, and closing the pre-game popup after
 * step 4 saves.
 */
using System;
using UnityEngine;

public class TutorialModulePreBase : TutorialModule
{
	/// <summary>
	/// Set at steps 1, 3 and 5 from a named button, and read again at steps 2 and 4 without a new
	/// lookup.
	/// </summary>
	protected Vector3 _Pos;
	
	public TutorialModulePreBase(int level, int location)
		: base(level, location)
	{
	}
	
	protected override void advance()
	{
		base.advance();
		
		switch(_Step)
		{
		case 1:
			_Pos = GameObject.Find(getButtonName()).transform.position;
			maskPosition(_Pos.x-0.005f, _Pos.y+0.005f, 0, 300, 300);
			
			showInstructor(getText(), 0, 3, false);
		break;
		
		case 2:
			// Reuses the step-1 position and small offset, but with a 0 by 2 size.
			maskPosition(_Pos.x-0.005f, _Pos.y+0.005f, 0, 0, 2);
		break;
		
		case 3:
			_Pos = GameObject.Find(getButtonName()).transform.position;
			// Centres the mask 0.15 above the middle button.
			maskPosition(_Pos.x, _Pos.y + 0.15f, 0, 1000, 700);

			showInstructor(getText(), 0, 3, false);
		break;
		
		case 4:
			maskPosition(_Pos.x-0.005f, _Pos.y+0.005f, 0, 0, 2);
		break;
		
		case 5:
			_Pos = GameObject.Find(getButtonName()).transform.position;
			maskPosition(_Pos.x, _Pos.y, 0, 600, 250);
			
			showInstructor(getText(), 0, 3, false);
		break;

		case 6:
			hideHighlights(0.3f);
			hideInstructor(false);
			break;
		}
	}
	
	public override string getMaskName()
	{
		return "One";		
	}
	
	public override void okPressed()
	{
		if (_Step == 2 || _Step == 4 || _Step == 5)
		{
			advance();
		}
	}
	
	public override void reportPopupOpened (Type t)
	{
		// Opening any of these three popups advances regardless of the current step.
		if (t == typeof(PreGamePopup) || t == typeof(ConfirmHCPopup) || t == typeof(ConfirmSCPopup))
			advance();
	}
	
	public override void reportPopupClosed (Type t)
	{
		if (t == typeof(PreGamePopup))
		{
			// Closing the pre-game popup after step 4 saves; at any step it then cleans up
			// TutorialManager.
			if (_Step > 4)
				saveAsCompleted();
			
			TutorialManager.clean();
		}
	}
	
	public override void reportPopupClosedOut (Type t)
	{
		if (t == typeof(ConfirmHCPopup) || t == typeof(ConfirmSCPopup))
		{
			if (_Step > 3)
				advance();
		}
	}

	public override bool handleButton(string action)
	{
		// Step 0 refuses every button, and steps 1, 3 and 5 each accept one action and refuse the
		// rest; other steps defer to the base.
		if (_Step == 0)
			return false;

		if (_Step == 1)
		{
			if (action == getConsuName()) 
			{ 
				advance();
				return true;
			}
			
			return false;
		}

		if (_Step == 3)
		{
			if (action == "MiddleButton") { advance(); return true; }
			
			return false;
		}

		if (_Step == 5)
		{
			if (action == "Play") { advance(); return true; }
			return false;
		}

		return base.handleButton(action);
	}
	
	public override int fakeConsumableAmount (string itemID)
	{
		// The tutorial's own booster reports -1 before step 4 and 1 from step 4 on; other items
		// report 0.
		if (itemID == getConsuName()) 
		{
			if (_Step < 4)
				return -1;
			else
				return 1;
		}
		
		return 0;
	}
	
	protected virtual string getText()
	{
		switch(_Step)
		{
			// Steps other than 3 and 5 yield null here; subclasses supply step 1.
			case 3: return TextManager.Instance.getText("TID_TUTORIAL_BOOSTER_BUY_INFO");
			case 5: return TextManager.Instance.getText("TID_TUTORIAL_BOOSTER_PRE_INFO");
		}
		
		return null;
	}
	
	public override bool showFreePrice(string id)
	{
		return id == getConsuName();
	}
	
	public override bool buyForFree(string id)
	{
		return (_Step == 4 && id == getConsuName());
	}

	protected virtual string getConsuName()
	{
		return null;
	}

	protected virtual string getButtonName()
	{
		switch(_Step)
		{
		case 3: return "MiddleButton";
		case 5: return "PlayButton";
		}
		
		return null;
	}
	
	public override bool preventTopBarInPopup()
	{
		return true;
	}

	protected override bool isRepeating()
	{
		return false;
	}
}

/// <summary>
/// Uses Button1 and the "grow" consumable, and allows the start banner.
/// </summary>
public class TutorialModulePreBooster1 : TutorialModulePreBase
{
	public TutorialModulePreBooster1(int level, int location)
		: base(level, location)
	{
	}

	protected override string getButtonName()
	{
		switch(_Step)
		{
			case 1: return "Button1";
		}
		
		return base.getButtonName();
	}

	protected override string getText()
	{
		switch(_Step)
		{
			case 1: return TextManager.Instance.getText("TID_TUTORIAL_BOOSTER_1");
		}
		
		return base.getText();
	}
	
	public override void saveAsCompleted()
	{
		base.saveAsCompleted();
	}

	protected override string getConsuName()
	{
		return "grow";
	}
	
	public override bool startBannerAllowed()
	{
		return true;
	}
}

/// <summary>
/// Uses Button3 and the "extraMoves" consumable.
/// </summary>
public class TutorialModulePreBooster2 : TutorialModulePreBase
{
	public TutorialModulePreBooster2(int level, int location)
		: base(level, location)
	{
	}
	
	protected override string getButtonName()
	{
		switch(_Step)
		{
			case 1: return "Button3";
		}
		
		return base.getButtonName();
	}
	
	protected override string getText()
	{
		switch(_Step)
		{
			case 1: return TextManager.Instance.getText("TID_TUTORIAL_BOOSTER_2");
		}
		
		return base.getText();
	}
	
	protected override string getConsuName()
	{
		return "extraMoves";
	}
}

/// <summary>
/// Uses Button5 and the "happees" consumable.
/// </summary>
public class TutorialModulePreBooster3 : TutorialModulePreBase
{
	public TutorialModulePreBooster3(int level, int location)
		: base(level, location)
	{
	}
	
	protected override string getButtonName()
	{
		switch(_Step)
		{
			case 1: return "Button5";
		}
		
		return base.getButtonName();
	}
	
	protected override string getText()
	{
		switch(_Step)
		{
			case 1: return TextManager.Instance.getText("TID_TUTORIAL_BOOSTER_3");
		}
		
		return base.getText();
	}
	
	protected override string getConsuName()
	{
		return "happees";
	}
}
