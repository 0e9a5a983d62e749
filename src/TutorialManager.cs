/*
 * A lazily created singleton holds at most one current tutorial module. initTutorial builds that
 * module from a level or tutorial ID and a location flag, and skips any lesson whose completion
 * bit is already stored in PlayerPrefs. Most other static methods forward a game event or query to
 * the module only while it exists and is not complete. Otherwise they return a fixed default that
 * leaves normal play unchanged. update must be called every frame to tick the module and pass on
 * taps, and clean releases the module.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class TutorialManager 
{
	public const string BUTTON_FB_LOGIN 		= "FBLogin";
    public const string BUTTON_FB_FRIEND 		= "FBFriend";
    public const string BUTTON_SETTINGS 		= "Settings";
	public const string BUTTON_PLAY	 			= "Play";
	public const string BUTTON_CONFIRM_PURCHASE = "MiddleButton";
	public const string BUTTON_CONFIRM_BOOSTER 	= "UseConsumable";
	public const string BUTTON_BOOSTER_INFO 	= "BoosterInfo";
	public const string BUTTON_CANCEL_BOOSTER 	= "CancelConsumable";
	public const string BUTTON_CONNECT 			= "Connect";
	public const string BUTTON_BUY_LIFES	 	= "BuyLifes";
	public const string BUTTON_ADD_GOLD			= "AddGold";
	public const string BUTTON_ADD_SILVER		= "AddSilver";
	public const string BUTTON_CLOSE_POPUP		= "ClosePopup";
	
	public const int CHAIN_NULL = 0;
	
	/// <summary>
	/// These IDs are negative so tutorials not tied to a level can share the ID space of
	/// initTutorial and the PlayerPrefs completion key with level numbers.
	/// </summary>
	public const int TUTORIAL_SUPERIFY 	= -4;
	public const int TUTORIAL_CHORUS 	= -3;
	public const int TUTORIAL_GRANDE 	= -2;
	public const int TUTORIAL_HEARTS 	= -1;
	//VOID TH E 0 here because is the id of the first level
	
	public const int LOCATION_PREGAME_POPUP	 = 1;
	/// <summary>
	/// Each location is a separate bit, so one stored integer per ID can record completion at
	/// several locations, tested with AND in isModuleCompleted.
	/// </summary>
	public const int LOCATION_HEART_POPUP	 = 2;

	public const int LOCATION_LEVEL_INIT 	 = 4;
	public const int LOCATION_READY_TO_PLAY  = 8;
	
	public const int LOCATION_GRANDE_FINALE 	= 16;
	public const int LOCATION_CHORUS 			= 32;
	public const int LOCATION_SUPERIFY  		= 64;
	
	/// <summary>
	/// All bits OR-ed together; for example, 1|2|4|8|16|32|64 gives 127.
	/// </summary>
	// The world-map lesson is the hearts lesson that the map's heart popup shows.
	public enum TutorialModuleType { SEEN_WORLDMAP = LOCATION_HEART_POPUP }

	public const int LOCATION_ALL = LOCATION_PREGAME_POPUP | LOCATION_HEART_POPUP | LOCATION_LEVEL_INIT | LOCATION_READY_TO_PLAY | LOCATION_GRANDE_FINALE | LOCATION_CHORUS | LOCATION_SUPERIFY;
	 
	/// <summary>
	/// Created on first access through instance; every static method below reaches the module
	/// through that property.
	/// </summary>
	public static TutorialManager _Instance;
	
	
	/// <summary>
	/// The single current lesson, replaced by initTutorial and released by clean. A finished module
	/// stays here, flagged by moduleComplete, until it is replaced or cleaned.
	/// </summary>
	protected TutorialModule _Module;
	
	/// <summary>
	/// Maps a tutorial ID to one location; setGate overwrites it, so the last call for an ID wins.
	/// </summary>
	protected Dictionary<int, int> _ModuleGate;

	private static Vector2 _StartPos;
	private static float _StartTime;
	
	public TutorialManager()
	{
		_ModuleGate = new Dictionary<int, int>();
	}
	
	public static TutorialManager instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = new TutorialManager();
			}
			return _Instance;
		}	
	}
	
	/// <summary>
	/// For example, setGate(-2, 16) followed by setGate(-2, 32) leaves the entry at 32.
	/// </summary>
	public void setGate(int tutorialID, int location)
	{
		if (_ModuleGate.ContainsKey(tutorialID))
		{
			_ModuleGate[tutorialID] = location;
		}
		else
		{
			_ModuleGate.Add(tutorialID, location);
		}
	}	
	/// <summary>
	/// Removes the ID's entry whatever location is passed.
	/// </summary>
	public void clearGate(int tutorialID, int location)
	{
		if (_ModuleGate.ContainsKey(tutorialID))
		{
			_ModuleGate.Remove(tutorialID);
		}
	}	
	
	/// <summary>
	/// Only the key is tested; the location argument has no effect on the result.
	/// </summary>
	private bool isGateSet(int levelOrTutorialID, int location)
	{
		return  _ModuleGate.ContainsKey(levelOrTutorialID);
	}
	
	public static void initTutorial(int levelOrTutorialID, int location)
	{	
		// A lesson already recorded as complete for this ID and location is never rebuilt, and the
		// current module is left untouched.
		if (isModuleCompleted(levelOrTutorialID, location))
		{
			return;
		}

		if (location == TutorialManager.LOCATION_GRANDE_FINALE)
		{
			// The grand-finale, chorus and superify lessons keep an unfinished current module
			// instead of replacing it, and they ignore the passed ID in favour of their fixed
			// negative ID.
			if (instance._Module == null || instance._Module.moduleComplete)
			{
				instance._Module = new TutorialGrandeFinale(TutorialManager.TUTORIAL_GRANDE, location);
			}
		}
		else if (location == TutorialManager.LOCATION_CHORUS)
		{
			if (instance._Module == null || instance._Module.moduleComplete)
			{
				instance._Module = new TutorialModuleChorus(TutorialManager.TUTORIAL_CHORUS, location);
			}
		}
		else if (location == TutorialManager.LOCATION_SUPERIFY)
		{
			if (instance._Module == null || instance._Module.moduleComplete)
			{
				instance._Module = new TutorialModuleSuperify(TutorialManager.TUTORIAL_SUPERIFY, location);
			}
		}
		else if (location == LOCATION_HEART_POPUP)
		{
			// At the heart popup only TUTORIAL_HEARTS builds a module; any other ID leaves the
			// current module as it is.
			switch (levelOrTutorialID)
			{
			case TutorialManager.TUTORIAL_HEARTS:
				instance._Module = new TutorialModuleHearts(TutorialManager.TUTORIAL_HEARTS, location);
				break;
			}
		}
		
		else if (location == LOCATION_LEVEL_INIT)
		{
			switch (levelOrTutorialID)
			{
			// For example, initTutorial(5, LOCATION_LEVEL_INIT) builds TutorialModuleEmptyIce,
			// unless bit 4 of tutorial_completed_5 is set.
			case 0:
				instance._Module 	= new TutorialModuleLevel1(levelOrTutorialID, location);
				break;
			case 3:
				instance._Module	= new TutorialModuleGrumpyBattle(levelOrTutorialID, location);
				break;
			case 5:
				instance._Module	= new TutorialModuleEmptyIce(levelOrTutorialID, location);
				break;
			case 6:
				instance._Module	= new TutorialModuleMaraca(levelOrTutorialID, location);
				break;
			case 7:
				instance._Module	= new TutorialModuleBossBattleAndRemove(levelOrTutorialID, location);
				break;
			case 8:
				instance._Module	= new TutorialModuleGoo(levelOrTutorialID, location);
				break;
			case 15:
				instance._Module	= new TutorialModuleBossChangeColor(levelOrTutorialID, location);
				break;
			case 16:
				instance._Module	= new TutorialModuleFilledIce1(levelOrTutorialID, location);
				break;
			case 18:
				instance._Module	= new TutorialModuleHarp(levelOrTutorialID, location);
				break;
			case 24:
				instance._Module	= new TutorialModuleDelivery(levelOrTutorialID, location);
				break;
			case 30:
				instance._Module	= new TutorialModuleDrum(levelOrTutorialID, location);
				break;
			case 32:
				instance._Module	= new TutorialModuleHappee(levelOrTutorialID, location);
				break;
			case 39:
				instance._Module	= new TutorialModuleBossHeal(levelOrTutorialID, location);
				break;
			case 40:
				instance._Module	= new TutorialModuleGrumpee(levelOrTutorialID, location);
				break;
			case 50:
				instance._Module	= new TutorialModuleSleepee(levelOrTutorialID, location);
				break;
			case 59:
				instance._Module	= new TutorialModuleBossGrumpify(levelOrTutorialID, location);
				break;
			case 60:
				instance._Module	= new TutorialModuleFilledIce2(levelOrTutorialID, location);
				break;
			case 70:
				instance._Module	= new TutorialModuleMagicDust(levelOrTutorialID, location);
				break;
			case 78:
				instance._Module	= new TutorialModuleTriangle(levelOrTutorialID, location);
				break;
			case 90:
				instance._Module	= new TutorialModuleFleas(levelOrTutorialID, location);
				break;
			case 93:
				instance._Module	= new TutorialModuleDustFleas(levelOrTutorialID, location);
				break;
			case 98:
				instance._Module	= new TutorialModuleTrumpetCleanser(levelOrTutorialID, location);
				break;
			case 109:
				instance._Module	= new TutorialModuleBossFleas(levelOrTutorialID, location);
				break;
			default:
				// A level without a lesson clears the module, so no earlier lesson carries into
				// it; clean is not called on the old module here.
				instance._Module 	= null;
				break;
			}
		} else if (location == LOCATION_PREGAME_POPUP)
		{
			// Unlike level init, an unlisted level here leaves the current module unchanged, as
			// does any location not matched above.
			switch (levelOrTutorialID)
			{
			case 10:
                instance._Module = new TutorialModulePreBooster1(levelOrTutorialID, location);
				break;
            case 22:
                instance._Module = new TutorialModulePreBooster2(levelOrTutorialID, location);
				break;
            case 38:
                instance._Module = new TutorialModulePreBooster3(levelOrTutorialID, location);
				break;
			}
		}
	}
	
	public static bool dontReallyBuy(string id)
	{
		// With no active module this reports false, so the normal purchase path runs.
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			return instance._Module.buyForFree(id);
		}
		return false;
	}
	
	public static bool showFreePrice(string id)
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			return instance._Module.showFreePrice(id);
		}
		return false;
	}
	
	public static void reportPopupOpened(Type t)
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.reportPopupOpened(t);
		}
	}

	public static void reportPopupClosed(Type t)
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.reportPopupClosed(t);
		}
		
	}
	
	public static void reportPopupClosedOut(Type t)
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.reportPopupClosedOut(t);
		}
	}
	
	public static void reportTurnChange(int changedTo)
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.reportTurnChange(changedTo);
		}
	}
		
	public static void reportGrandFinale()
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.reportGrandFinale();
		}
	}
	
	public static void reportLevelEnd()
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.reportLevelEnd();
		}
	}
	
	public static void useFakeConsumable()
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.useFakeConsumable();
		}
	}
	
	/// <summary>
	/// With no active lesson there is no minimum, so 0 is returned.
	/// </summary>
	public static int getMinimumChainLength()
	{
		if (instance._Module == null || instance._Module.moduleComplete)
		{
			return 0;
		}
		return instance._Module.getMinimumChainLength();
	}

	/// <summary>
	/// The permission queries from here on return true when there is no active lesson, so the game
	/// is restricted only while a lesson runs.
	/// </summary>
	public static bool consumableAllowed(ConsumableItem item)
	{
		if (instance._Module == null || instance._Module.moduleComplete)
		{
			return true;
		}
		return instance._Module.consumableAllowed(item);
	}
	
	public static bool allowGrandFinale()
	{
		if (instance._Module == null || instance._Module.moduleComplete)
		{
			return true;
		}
		return instance._Module.allowGrandFinale();
	}
	
	public static bool startBannerAllowed()
	{
		if (instance._Module == null || instance._Module.moduleComplete)
		{
			return true;
		}
		return instance._Module.startBannerAllowed();
	}
	
	public static bool handleButton(string action = null)
	{
		// A true result lets the button act normally. The module is asked about the specific
		// action only when it exists, is unfinished and does not allow buttons by default.
		if (instance._Module == null || instance._Module.moduleComplete || instance._Module.allowButtonsDefault())
		{
			return true;
		}
		return instance._Module.handleButton(action);
	}
	
	public static bool isInstructorHidden()
	{
		if (instance._Module == null || instance._Module.moduleComplete || instance._Module.instructorHidden())
		{
			return true;
		}
		return false;
	}
	
	public static bool endBannerAllowed()
	{
		if (instance._Module == null || instance._Module.moduleComplete)
		{
			return true;
		}
		return instance._Module.endBannerAllowed();
	}
	
	/// <summary>
	/// The module's own update runs even after it is complete. Taps are forwarded only if the
	/// module is still unfinished once that update has run.
	/// </summary>
	public static void update()
    {
        if (instance._Module != null)
        {
	      instance._Module.update();
	
		    if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began))
		    {
			    if (instance._Module != null && !instance._Module.moduleComplete)
			    {
				    instance._Module.screenTapped();
			    }
		    }	
        }
	}
	
	public static int fakeConsumableAmount(string itemID)
	{
		if (instance._Module == null || instance._Module.moduleComplete)
		{
			return 0;
		}

		// Once the module has used its free consumable, every item reports 0.
		if (instance._Module.fakeConsuUsed)
		{
			return 0;
		}
		return instance._Module.fakeConsumableAmount(itemID);
	}

	public static void reportChainLength(int val)
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.reportchainLength(val);
		}
	}

	public static void reportConsuTileSelected()
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.reportConsuTileSelected();
		}
	}

	public static void reportBossAbilityStarting()
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.reportBossAbilityStarting();
		}
	}
	
	/// <summary>
	/// Reads the bit field stored under "tutorial_completed_" plus the ID, with 0 when the key is
	/// missing. For example, a stored 16 under tutorial_completed_-2 makes (16 &amp; 16) non-zero
	/// for the grand finale, while (16 &amp; 32) is 0 for the chorus.
	/// </summary>
	public static bool isModuleCompleted(int level, int location)
	{
		return (PlayerPrefs.GetInt("tutorial_completed_"+level, 0) & location) != 0;
	}
	
	/// <summary>
	/// After this call every forwarding method falls back to its default until initTutorial builds
	/// a new module.
	/// </summary>
	public static void clean()
	{
		if (instance._Module != null)
		{
			instance._Module.clean();
			instance._Module = null;
		}
	}
	
	public static void okPressed()
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.okPressed();
		}
	}

	public static void collectedWrongColour()
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.collectedWrongColour();
		}
	}
	
	/// <summary>
	/// This query, and pauseGame, hideObjectives, getSpecialCoordinates and preventTopBarInPopup
	/// below, ask the module even after it is complete.
	/// </summary>
	public static bool isMasking()
	{
		return instance._Module != null && instance._Module.isMasking();
	}  
	
	public static void loadTutorialProgress(int lastFinishedLevel)
	{
	}
	
	public static bool chorusAllowed()
	{
		// Only a missing module allows chorus outright; a completed module is still asked.
		if (instance._Module == null)
		{
			return true;
		}
		return instance._Module.chorusAllowed();
	}

	
	public static bool isPoupTutorial(int i)
	{
		// A check on the ID alone, true only for 4, 24 and 42; no module state is involved.
		return (i == 4 || i == 24 || i == 42);
	}

	public static bool pauseGame(int state = 0)
	{
		return instance._Module != null && instance._Module.pauseGame(state);
	} 

	public static bool hideObjectives()
	{
		return instance._Module != null && instance._Module.hideObjectives();
	}
	
	public static GridPos[] getSpecialCoordinates()
	{
		if (instance._Module != null)
		{
			return instance._Module.getSpecialCoordinates();
		}
		return null;
	}

	public static void reportBannerClosing(Type type)
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.reportBannerClosing(type);
		}
	}

	public static bool preventTopBarInPopup()
	{
		return instance._Module != null && instance._Module.preventTopBarInPopup();	
	}

	public static bool allowInfect()
	{
		// allowInfect and showScore below default to true when there is no active lesson.
		return (instance._Module == null || instance._Module.moduleComplete || instance._Module.allowInfect());
	}

	public static void objectivesFadedIn()
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.objectivesFadedIn();
		}
	}

	public static void reportTopBarDown()
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.reportTopBarDown();
		}
	}

	public static bool showScore()
	{
		return (instance._Module == null || instance._Module.moduleComplete || instance._Module.showScore());
	}

	public static void setCustomSpot(GridPos pos)
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.setCustomSpot(pos);
		}
	}
	
	public static void adjustOrientation()
	{
		if (instance._Module != null && !instance._Module.moduleComplete)
		{
			instance._Module.adjustOrientation();
		}
	}

	public static bool moduleActive()
	{
		// This is the same condition the forwarding methods use before they pass on an event.
		return (instance._Module != null && !instance._Module.moduleComplete);	
	}

	public static bool delayChorusSFX()
	{
		return (instance._Module != null && !instance._Module.moduleComplete && instance._Module.delayChorusSFX() );
	}
} 
