/*
 * Coordinates the game's global state from one persistent component: level progression, star
 * totals, roadblocks, player identity, the inbox and scene-driven popups. Most state lives in
 * PlayerPrefs under string keys, and static fields cache some of it until a setter marks the cache
 * dirty. Awake registers the singleton and initialises services. Start routes the player to the
 * first level or to the map. levelLoaded runs after each scene fade and drives the top panel,
 * daily rewards and social popups. Server calls go through HandleServerRequestsHTTP with success
 * and error callbacks that update these fields or dispatch events to listeners.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using com.valnoza.services;
using com.valnoza.services.account;

using ObjectPool = SetupPooling.ObjectPool;
using SimpleJSON;

public class GeneralManager : EventDispatcher
{
	public UniRate _Rater;

	public bool _UseSimpleSprites = false;
	
	public const int INDEX_RESOLUTION_RETINA = 0;
	public const int INDEX_RESOLUTION_MED = 1;
	public const int INDEX_RESOLUTION_LOW = 2;

	private const string PREFS_KEY_HAS_BEEN_LAUNCHED = "no first launch flow";

	public const string VERSION_ASSET = "version";
	public const string VERSION_FILE = "version.txt";
	private static string _CurrentVersion = null;
	
	const float	CHECK_INBOX_INTERVAL = 10f;
	const float INBOX_UPDATE_INTERVALL = 1f;
	
	// anim of last scenes... for smooth transition
	public const int SCENE_HISTORY_LENGTH = 5;

	public const int NULL_PROGRESSION = -1;
	public const int NULL_SCORE = 0;
	const int HEART_MAX = 5;
	const int HEART_RESPAWN_TIME = 30;

	public static int HEART_REFILL_COST = 100;
	public static int BUY_MORE_MOVES_PRICE = 110;
	public static int BUY_MORE_MOVES_COUNT = 5;
	
	public const int START_GOLD_AMOUNT = 300;

	public const int ROADBLOCK_STATUS_PASSED = -1;
	public const int ROADBLOCK_STATUS_NOT_REACHED = 0;
	public const int ROADBLOCK_STATUS_ACTIVE = 1;

	/// <summary>
	/// Read once, when the type is first initialised, from the first tuning entry; later config
	/// changes do not reach it.
	/// </summary>
	private static readonly int ROADBLOCK_DEFAULT_MINUTES = com.valnoza.config.generated.Config.Instance.TuningManager.All[0].RoadBlockMinutes;

	private static bool _ShowLevelUnlock = false;
	private static bool _ShowNewHighScore = false;

	/// <summary>
	/// The level id the next GameMode session will load; Start sets it to 0 on a first launch.
	/// </summary>
	private int _LevelIDToStart = NULL_PROGRESSION;

	private static int _TotalStarsCount = 0;

	private TopPanel _TopPanel;
	private static GeneralManager _Instance;

	/// <summary>
	/// Rolling history of loaded scene names, capped at SCENE_HISTORY_LENGTH by levelLoaded, which
	/// drops the oldest entry.
	/// </summary>
	private static List<string> _LastScenes = new List<string>();
	
	
	public static bool showLevelUnlock { get { return _ShowLevelUnlock; } set { _ShowLevelUnlock = value; } }
	public static bool showNewHighScore { get { return _ShowNewHighScore; } set { _ShowNewHighScore = value; } }

	public TopPanel topPanel {get {return _TopPanel;}}
	public static GeneralManager instance { get { return _Instance; } }

	/// <summary>
	/// The roadblock config entry for the level after the last completed one, or null when that
	/// level has none.
	/// </summary>
	private static com.valnoza.config.generated.RoadBlocksEntry _CurrentRoadlockEntry;

	private static bool _CurrentlyRoadBlocked;
	private static bool _OldClientVersion = false;

	private static bool _DailyRewardFailShown;
	
	public static bool oldClientVersion{get{return _OldClientVersion;}}

	public int levelIDToStart { get { return _LevelIDToStart; } set { _LevelIDToStart = value; } }
	
	public static com.valnoza.config.generated.RoadBlocksEntry currentRoadlockEntry 
	{ 
		get
		{
			// A sentinel value means progress has not been read yet, so the first access loads
			// both the level id and the matching roadblock entry from PlayerPrefs.
			if(_LastCompletedLevelID == LAST_COMPLETED_UNSET)
				loadProgress();

			return _CurrentRoadlockEntry; 
		}
	} 
	private static int _LastCompletedLevelID = LAST_COMPLETED_UNSET;
	public static int lastCompletedLevelID
	{
		get
		{
			if(_LastCompletedLevelID == LAST_COMPLETED_UNSET)
				loadProgress();

			return _LastCompletedLevelID;
		}
		set
		{
			// Only a real change re-resolves the roadblock entry and marks both roadblock caches
			// dirty, so the next query rereads the per-level PlayerPrefs keys.
			if(value != _LastCompletedLevelID)
			{
				// Roadblocks are keyed by the level to be unlocked next: completing level 9 looks
				// up the entry for level 10.
				_CurrentRoadlockEntry = com.valnoza.config.generated.Config.Instance.RoadBlocksManager.FindByLevelId(value+1);

				_LastCompletedLevelID = value;
				PlayerPrefs.SetInt("LevelProgression", value);
				
				_CurrentlyRoadBlockedDirty = true;
				_RoadblockTimeDirty = true;
			}
		}
	}
	/// <summary>
	/// A value no real level id or NULL_PROGRESSION can take, used only to detect the
	/// not-yet-loaded state.
	/// </summary>
	const int LAST_COMPLETED_UNSET = -9933;

	static void loadProgress()
	{
		// With no saved progress this gives NULL_PROGRESSION, so the roadblock lookup uses level
		// 0.
		_LastCompletedLevelID = PlayerPrefs.GetInt("LevelProgression", NULL_PROGRESSION);
		_CurrentRoadlockEntry = com.valnoza.config.generated.Config.Instance.RoadBlocksManager.FindByLevelId(_LastCompletedLevelID+1);
	}
	
	/// <summary>
	/// True only when the next level has a roadblock entry and its PlayerPrefs status equals
	/// ROADBLOCK_STATUS_ACTIVE. The cached flag is reread from prefs on every call while the dirty
	/// flag is set; setupRoadBlock and removeCurrentRoadblock clear that flag when they write a
	/// known value.
	/// </summary>
	public static bool isCurrentlyRoadBlocked()
	{
		if(currentRoadlockEntry != null)
		{
			if(_CurrentlyRoadBlockedDirty)
				_CurrentlyRoadBlocked = prefsRoadblocked();

			return _CurrentlyRoadBlocked;
		}

		return false;
	}

	private static bool _CurrentlyRoadBlockedDirty = true;
	private static bool _RoadblockTimeDirty = true;
	private static string _RoadblockTime = string.Empty;

	public static string prefsUnlockTimeString 
	{
		get
		{
			if(_RoadblockTimeDirty)
				_RoadblockTime = PlayerPrefs.GetString("roadBlock_Time_Remaining_" + lastCompletedLevelID, System.DateTime.Now.ToBinary().ToString());
		
			return _RoadblockTime;
		}
	}

	/// <summary>
	/// Stores the unlock time as DateTime.ToBinary text under a key for the current last-completed
	/// level, and refreshes the cache so reads need no PlayerPrefs lookup.
	/// </summary>
	public static void setRoadblockTimestamp(System.DateTime dt)
	{
		PlayerPrefs.SetString("roadBlock_Time_Remaining_" + lastCompletedLevelID,  dt.ToBinary().ToString());
		_RoadblockTime = dt.ToBinary().ToString();
		_RoadblockTimeDirty = false;
	}

	private static bool prefsRoadblocked()
	{
		// A passed roadblock is stored as -1 and a level never blocked has no key (default 0), so
		// both read as not blocked.
		return PlayerPrefs.GetInt("roadBlock_Active_" + lastCompletedLevelID, 0) == 1;
	}

	private static void prefsDisableRoadblock()
	{
		// Marks the roadblock as passed rather than deleting the key, so getActiveRoadBlockLeveId
		// can tell passed (-1) from never reached (0).
		PlayerPrefs.SetInt("roadBlock_Active_" + lastCompletedLevelID, ROADBLOCK_STATUS_PASSED);
		System.DateTime dt = new System.DateTime( 2000, 1, 1, 1, 1, 0);
		// A fixed timestamp long in the past makes any remaining-time check see the unlock as
		// already reached.
		setRoadblockTimestamp(dt);
	}

	/// <summary>
	/// Does nothing unless a roadblock is active. Otherwise it clears the block in memory and in
	/// prefs, updates the map view if the map is loaded, and reports the unlock under the given
	/// label.
	/// </summary>
	public static void removeCurrentRoadblock(string CRMname)
	{
		if(isCurrentlyRoadBlocked())
		{
			_CurrentlyRoadBlocked = false;
			_CurrentlyRoadBlockedDirty = false;
			prefsDisableRoadblock();

			if(Application.loadedLevelName == "Map")
			{
				ProgressionView v = GameObject.Find("UI Root").GetComponent<ProgressionView>();
				v.removeCurrentRoadblock(CRMname);
			}

			CRM.sendEvent("gameplay", "paywall", null, CRMname, null, (instance.levelIDToStart - 1).ToString(), null);
		}
	}

	/// <summary>
	/// Starts a new timed roadblock for the level after the last completed one, unless that level
	/// has none or one is already active. It writes status ACTIVE and an unlock time
	/// ROADBLOCK_DEFAULT_MINUTES from now. It must run after lastCompletedLevelID is updated,
	/// because both keys use that id.
	/// </summary>
	public void setupRoadBlock()
	{
		if(currentRoadlockEntry != null && !isCurrentlyRoadBlocked() )
		{
			System.DateTime dt = System.DateTime.Now.AddMinutes(ROADBLOCK_DEFAULT_MINUTES);

			PlayerPrefs.SetInt("roadBlock_Active_" + lastCompletedLevelID, ROADBLOCK_STATUS_ACTIVE);
			setRoadblockTimestamp(dt);

			_CurrentlyRoadBlocked = true;
			_CurrentlyRoadBlockedDirty = false;
			Debug.Log("Setting NEW Roadblock: "+"roadBlock_Active_" + lastCompletedLevelID);
		}
	}

	/// <summary>
	/// Returns the last completed level id when its roadblock is active, otherwise the raw status:
	/// 0 for never reached or -1 for passed. For example, with last completed 7 and status 1 it
	/// returns 7; with status -1 it returns -1.
	/// </summary>
	public static int getActiveRoadBlockLeveId()
	{
		int id = lastCompletedLevelID;
		int val = PlayerPrefs.GetInt("roadBlock_Active_" + (id), ROADBLOCK_STATUS_NOT_REACHED);
		if(val > ROADBLOCK_STATUS_NOT_REACHED )
			return id;
		return val;
	}
		
	/// <summary>
	/// Appends a helper to the level's comma-separated list of base64-encoded users; a user whose
	/// facebookId is already listed is rejected and nothing is written. For example, stored "A,B"
	/// plus user C becomes "A,B,C".
	/// </summary>
	public static void setRoadBlockHelperForLevel(FacebookUser user, int level)
	{
		if(user != null)
		{
			FacebookUser[] users = getRoadBlockHelpersForLevel(level);
			string[] userStrings = new string[users.Length];
			string s = string.Empty;
			
			if(users.Length > 0)
			{
				for(int i = 0; i < users.Length; i++)
				{
					if(users[i].facebookId == user.facebookId)
					{
						Debug.LogError("ERROR Cant set twice the same user as road block helper: " + user.facebookId);
						return;
					}
					else
					{
						userStrings[i] = users[i].getUserAsBase64Format();
					}
				}
				
				// Rebuilds the list from the decoded users, re-encoding each one, then appends the
				// new user at the end.
				s = String.Join(",", userStrings);
				s = s + ',' + user.getUserAsBase64Format();
			}
			else
			{
				s = user.getUserAsBase64Format();
			}
			
			if(s != string.Empty)
			{
				Debug.Log("Saving Road Block Helpers: " + s + " for level: " + level);
				PlayerPrefs.SetString("RoadBlockHelpers_" + level, s);
			}
		}
		else
		{
			Debug.LogError("ERROR in setRoadBlockHelperForLevel, user FB id is NULL or Empty");
		}
	}
	
	public static FacebookUser[] getRoadBlockHelpersForLevel(int level)
	{
		string friends = PlayerPrefs.GetString("RoadBlockHelpers_" + level, string.Empty);
		// Splitting an empty string yields one empty element, so the check on arr[0] is what turns
		// "no saved helpers" into a zero-length array.
		string[] arr = friends.Split(',');
		FacebookUser[] users = new FacebookUser[0];
		
		if(arr[0] != string.Empty)
		{
			users = new FacebookUser[arr.Length];
		
			for(int i = 0; i < arr.Length; i++)
			{
				users[i] = new FacebookUser();
				users[i].setUserFromBase64Format(arr[i]);
			}
		}
		
		return users;
	}
	
	/// <summary>
	/// Returns the whole seconds still left, as text, only while a roadblock is active and its
	/// unlock time is in the future; otherwise null.
	/// </summary>
	public static string getTimeRemainingCurrentRoadblock()
	{
		if(isCurrentlyRoadBlocked())
		{
			System.DateTime storedtime = getRoadblockUnlockDateTime();
			
			if(storedtime.CompareTo(DateTime.Now) > 0 )
			{
				return (storedtime - DateTime.Now).TotalSeconds.ToString();
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Parses the stored binary timestamp. A string that is not a number is logged and the current
	/// time is returned, so the caller sees the roadblock as already unlockable.
	/// </summary>
	public static System.DateTime getRoadblockUnlockDateTime()
	{
		System.DateTime storedtime = DateTime.Now;
		string s = string.Empty;
		try
		{
			s = prefsUnlockTimeString;
			long temp = Convert.ToInt64(s);
			storedtime = DateTime.FromBinary(temp);
		}
		catch(System.FormatException)
		{
			Debug.LogError("error parsing roadblock unlock time "+ s);	
		}
		return storedtime;
	}

	/// <summary>
	/// Loads the "version" text resource on first use and caches its contents for the rest of the
	/// run.
	/// </summary>
	public static string getVersionString()
	{
		if(_CurrentVersion == null)
		{
			TextAsset resource = Resources.Load<TextAsset>(VERSION_ASSET); 
			
			_CurrentVersion = resource.ToString();
		}
		
		return _CurrentVersion; 
	}

	/// <summary>
	/// Registers the singleton before anything else, so services started here and later static
	/// helpers can reach instance. Asset settings are set up before game settings load, and the
	/// rate prompt labels come from TextManager, so TextManager must be usable this early.
	/// </summary>
	void Awake () 
	{
		_Instance = this;

		ScreenSizer.screenSizeChanged();
		// Caps rendering at 25 frames per second.
		Application.targetFrameRate = 25;

		Payments.init();
		NotificationManager.ApplicationInited();

		AssetSettings.Setup();
		GameSettings.load();

		_Rater.messageTitle = TextManager.Instance.getText("TID_RATE_PROMPT_MESSAGE_TITLE");
		_Rater.message = TextManager.Instance.getText("TID_RATE_PROMPT_MESSAGE");
		_Rater.cancelButtonLabel = TextManager.Instance.getText("TID_RATE_PROMPT_CANCEL");
		_Rater.remindButtonLabel = TextManager.Instance.getText("TID_RATE_PROMPT_REMIND");
		_Rater.rateButtonLabel = TextManager.Instance.getText("TID_RATE_PROMPT_RATE");
	}

	/// <summary>
	/// A first launch skips the map and starts level 0 in GameMode; the launched flag is saved only
	/// when GameMode finishes loading in levelLoaded. Later launches open the map with menu music.
	/// </summary>
	void Start()
	{
		FacebookConnectHandler.init();
		// if the player has never launched the game before
		// skip to level 1 in the game mode
		if(PlayerPrefs.GetInt(PREFS_KEY_HAS_BEEN_LAUNCHED, 0) == 0)
		{
			levelIDToStart = 0;
			SceneLoader.loadScene("GameMode", false);
		}
		else
		{
			SceneLoader.loadScene("Map", false);
			AudioManager.sendStartMenuMusic();
		}
		
		if(!isBuildAndroidChina())
		{
			getConfigPatch();
			requestServerTime(false);
		}

		// Clearing the star array forces countTotalStars to rebuild it from the saved high scores
		// before the total is reported.
		_StarRatingArray = null;
		countTotalStars();
		string tval = Payments.GetGoldBalance().ToString();
		string lval = HeartManager.instance.getHeartsRemaining().ToString();
		string starval = getTotalStarsAmount().ToString();
		string musicOn = GameSettings.MusicOn ? "1" : "0";
		string sfxOn = GameSettings.SFXOn ? "1" : "0";
		CRM.sendEvent("General_info", null, null, "Coins", tval, null, null);
		CRM.sendEvent("General_info", null, null, "Lives", lval, null, null);
		CRM.sendEvent("General_info", null, null, "Stars", starval, null, null);
		CRM.sendEvent("General_info", null, null, "Music_on", musicOn, null, null);
		CRM.sendEvent("General_info", null, null, "Fx_on", sfxOn, null, null);
		StarterPackManager.instance.available();
	}

	bool doCheat()
	{
		PlayerPrefs.DeleteAll();
		lastCompletedLevelID = 38;
		PlayerPrefs.SetInt(PREFS_KEY_HAS_BEEN_LAUNCHED, 1);
		return true && Debug.isDebugBuild;
	}

	/// <summary>
	/// Picks the success callback: the popup variant also tries to open daily rewards. Without
	/// network access the error path runs at once, as if the request had failed.
	/// </summary>
	void requestServerTime(bool tryOpenPopup)
	{
		if (HandleServerRequestsHTTP.NetworkAccess)
		{
			GetServerTimeRequest request = new GetServerTimeRequest();

			if (tryOpenPopup)
				HandleServerRequestsHTTP.sendRequest(request, serverTimeSuccessAndOpenPopup, serverTimeError , false);
			else
				HandleServerRequestsHTTP.sendRequest(request, serverTimeSuccess, serverTimeError, false);
		}
		else
		{
			serverTimeError();
		}
	}

	public static void markClientOld()
	{
		_OldClientVersion = true;
	}

	/// <summary>
	/// Feeds the server date into DailyRewarder, then retries daily rewards with retry disabled, so
	/// a reward service that is still disabled does not trigger another server request.
	/// </summary>
	void serverTimeSuccessAndOpenPopup(com.valnoza.services.ServiceResponse response)
	{
		GetServerTimeResponse timeResponse = response as GetServerTimeResponse;

		DailyRewarder.instance.setTime(timeResponse.dateString);

		tryOpenDailyRewards(false);
	}

	void serverTimeSuccess(com.valnoza.services.ServiceResponse response)
	{
		GetServerTimeResponse timeResponse = response as GetServerTimeResponse;
		
		DailyRewarder.instance.setTime(timeResponse.dateString);
	}

	/// <summary>
	/// Shows the cannot-reward popup at most once per app run, and only on the map; the static flag
	/// is never reset.
	/// </summary>
	void serverTimeError(com.valnoza.services.ServiceResponse response = null)
	{
		if(!_DailyRewardFailShown && Application.loadedLevelName == "Map")
		{
			PopupManager.instance.openPopup<CantDailyRewardPopup>("Popups/CantDailyRewardPopup");
			_DailyRewardFailShown = true;
		}
	}

	/// <summary>
	/// Opens the client-version error popup unless the popup class records it as already shown.
	/// </summary>
	public static void showOldClientPopup()
	{
		if(!ClientVersionErrorPopup.alreadyShown)
		{
			ClientVersionErrorPopup p = PopupManager.instance.openPopup<ClientVersionErrorPopup>("Popups/ClientVersionErrorPopup");
			p.setParams(
				TextManager.Instance.getText("TID_CLIENT_VERSION_ERROR_TITLE", true), 
			    TextManager.Instance.getText("TID_CLIENT_VERSION_ERROR_DESC", true),
			    "no_connection_01", null, null, null, null, null, null, false, null, true, null
			);
		}
	}

	public static void quitApplication(PopupBase p)
	{
		Debug.Log("Application.Quit");
		
		Application.Quit();
	}
	
	/// <summary>
	/// Re-applies screen sizing when the orientation changes, ticks achievements and tutorial, and
	/// routes the Escape (Android back) key to the current scene's view.
	/// </summary>
	void Update()
	{
		if (Screen.orientation != ScreenSizer.currentOrientation)
			ScreenSizer.screenSizeChanged();
		
		Achievements.instance.update();

		TutorialManager.update();

		bool isAndroidEscapePressed = false;
     	if (Input.GetKeyDown(KeyCode.Escape))
	   	{
     		isAndroidEscapePressed = true;
		}

		// Escape is ignored during scene loading and while the tutorial instructor is visible.
		if(isAndroidEscapePressed && !SceneLoader.loading && TutorialManager.isInstructorHidden())
		{
			Debug.Log("Escape Clicked");
			
			if(Application.loadedLevelName == "Map")
			{
				ProgressionView.escapeClicked();
			}
			else if(Application.loadedLevelName == "GameMode")
			{
				InGameView.escapeClicked();
			}
		}
		
	}

	/// <summary>
	/// Runs on each map visit and shows at most one popup. The starter pack comes first. After
	/// that, with an active Facebook session, the invite popup shows when the visit counter divides
	/// by SPAM_INTERVAL_INVITE; otherwise the connect popup shows when it divides by
	/// SPAM_INTERVAL_CONNECT. For example, with an invite interval of 3, counts 0, 3 and 6 show the
	/// invite popup.
	/// </summary>
	public static void tryOpenSocialPopup(bool force = false)
	{
		if (HandleServerRequestsHTTP.NetworkAccess && !PostGamePopup._BackToGameAfterProgression)
		{
			if(StarterPackManager.instance.shouldShowPopup())
			{
				PopupManager.instance.openPopup<StarterPackPopup>("Popups/StarterPackPopup");
			}
			else if (FacebookConnectHandler.isInit) 
			{	
				int mapTimes = PlayerPrefs.GetInt("MapTimes", 0);
				if(HandleServerRequestsHTTP.NetworkAccess || force)
				{
					if(FacebookConnectHandler.hasActiveSession && mapTimes % SPAM_INTERVAL_INVITE == 0)
					{
						PopupManager.instance.openPopup<InviteSpamPopup>("Popups/InviteSpamPopup");
					}
					else if(mapTimes % SPAM_INTERVAL_CONNECT == 0)
					{
						PopupManager.instance.openPopup<ConnectSpamPopup>("Popups/ConnectSpamPopup");
					}
				}
				
				// The counter rises on every visit that passes the outer checks, whether or not a
				// popup opened, so the interval counts visits.
				PlayerPrefs.SetInt("MapTimes", ++mapTimes);
			}
		}
	}

	/// <summary>
	/// Requests a server config patch. Both the success and the error callback start inbox polling.
	/// </summary>
	public static void getConfigPatch()
	{
		if(HandleServerRequestsHTTP.NetworkAccess)
		{
			GetConfigRequest request = new GetConfigRequest();
			HandleServerRequestsHTTP.sendRequest(request, instance.configPatchSuccess, instance.configPatchError, true);
		}
	}

	void configPatchSuccess(com.valnoza.services.ServiceResponse response)
	{
		ConfigPatch.handleConfigPatch(response);
		startInboxTimedCalls();
	}

	void configPatchError(com.valnoza.services.ServiceResponse response = null)
	{
		Debug.Log("configPatchError");
		startInboxTimedCalls();
	}

	/// <summary>
	/// CancelInvoke on the instance stops every pending Invoke on this component, not only the
	/// inbox one. Polling then fires after 1 second and every CHECK_INBOX_INTERVAL seconds, plus
	/// one immediate call.
	/// </summary>
	public static void startInboxTimedCalls()
	{		
		Debug.Log("Trying to update Inbox Size");
		
		stopInboxTimedCalls();
		instance.InvokeRepeating("updateInboxSize", 1f, CHECK_INBOX_INTERVAL);
		instance.updateInboxSize();
	}
	
	public static void stopInboxTimedCalls()
	{
		instance.CancelInvoke();
	}

	/// <summary>
	/// Saves achievements whenever the app loses focus.
	/// </summary>
	void OnApplicationFocus (bool focusStatus) 
	{
		if(!focusStatus)
		{
			Achievements.instance.saveAll();
		}
	}
	
	void reactToMusicPlayer()
	{
		if(OBJCPlugin.IsMusicPlaying())
		{
			Debug.Log("Music Playing");
		}
		else
		{
			Debug.Log("Music not Playing");
		}
	}

	
	
	private ScreenOrientation _PausedOrientation;
	
	/// <summary>
	/// Runs on both pause and resume. Hearts and achievements are saved either way, and audio is
	/// muted while paused or while external music plays.
	/// </summary>
	public void OnApplicationPause ( bool p )
	{
		HeartManager.instance.applicationPaused(p);
		Achievements.instance.saveAll();
		
		// this fixes ios bug, thats changing orientation to landscape
		GameSettings.muteExternalReasons =  OBJCPlugin.IsMusicPlaying() || p;
		
		if(p)
		{
			// Pins the current orientation while paused; the resume branch sets auto-rotation
			// again.
			_PausedOrientation = Screen.orientation;
			Screen.orientation = _PausedOrientation;
			
			NotificationManager.ScheduleTimedNotifications();
		}
		else
		{
			Screen.orientation = ScreenOrientation.AutoRotation;

			SettingsPopup popup = PopupManager.instance.getOpenPopupOfType<SettingsPopup>();

			if(popup != null)
			{
				popup.refresh();
			}

			// Re-initialises the Facebook handler on resume, as Start does.
			FacebookConnectHandler.init();
		}
	}
	
	/// <summary>
	/// Quitting during a game is treated as a pause for hearts, so heart state is handled as in
	/// OnApplicationPause.
	/// </summary>
	void OnApplicationQuit()
	{
		Achievements.instance.saveAll();
		if(Application.loadedLevelName == "GameMode")
		{
			Debug.LogWarning("APP QUIT :"+ DateTime.Now);
			HeartManager.instance.applicationPaused(true);
		}
	}

	/// <summary>
	/// Returns a level's star count from its saved high score, or NULL_PROGRESSION when the id is
	/// negative or the level has no score. When the star array exists it also writes the result
	/// there, so levelId must be below levelCount.
	/// </summary>
	public static int rateProgression(int levelId)
	{
		int stars = NULL_PROGRESSION;

		int hs = getLevelHighScore(levelId);

		if(levelId > NULL_PROGRESSION && hs > NULL_SCORE)
		{
			LevelInfo info = getLevelInfo(levelId);

			if(info != null)
			{
				stars = checkStarsForScore(info, hs);
			}

			if(_StarRatingArray != null && _StarRatingArray.Length>0)
				_StarRatingArray[levelId] = stars;
		}
		
		return stars;
	}

	/// <summary>
	/// Checks the thresholds in ascending order, so the highest one met wins. For example, with
	/// requirements 1000/2000/3000, a score of 2500 gives 2 and a score of 500 gives
	/// NULL_PROGRESSION.
	/// </summary>
	public static int checkStarsForScore(LevelInfo info, int currentHighScore)
	{
		int stars = NULL_PROGRESSION;

		if(currentHighScore >= info.ScoreRequirement1)
		{
			stars = 1;
		}

		if(currentHighScore >= info.ScoreRequirement2)
		{
			stars = 2;
		}

		if(currentHighScore >= info.ScoreRequirement3)
		{
			stars = 3;
		}

		// A completed level that meets no score threshold still gets one star. During a game it
		// needs a win; outside a game it gets the star unconditionally.
		if(stars < 1 && GeneralManager.lastCompletedLevelID >= info.Id)
		{
			if(GameManager.instance != null)
			{
				if(GameScoreManager.gameWon )
				{
					stars = 1;
				}
			}
			else
			{
				// quickhack for maps that have total score but no star requirements
				stars = 1;
			}
		}

		return stars;
	}

	/// <summary>
	/// Merges server progress into local prefs. Each entry in "synced_levels" maps level-id strings
	/// to score strings. A score is taken only if it beats the local one, and the last completed
	/// level rises to the highest improved id. For example, local 3 with server {"5":"900"} and no
	/// local score for 5 sets level 5 to 900 and progress to 5.
	/// </summary>
	public static void saveProgressionFromServer(SimpleJSON.JSONNode node)
	{
		SimpleJSON.JSONClass o = node.AsObject;
		int key = 0;
		for(int i = 0; i< o["synced_levels"].Count; i++)
		{
			foreach(KeyValuePair<string, SimpleJSON.JSONNode> n in o["synced_levels"][i].AsObject)
			{
				key = int.Parse(n.Key);
				if(getLevelHighScore(key) < int.Parse(n.Value.Value))
				{
					Debug.Log("Overide Level: " + key + " with score: " + n.Value.Value +" old score: " + getLevelHighScore(key));
					PlayerPrefs.SetInt("LevelHighScore" + n.Key, int.Parse(n.Value.Value));

					if(GeneralManager.lastCompletedLevelID < key)
						GeneralManager.lastCompletedLevelID = key;
				}
			}
		}

		// Stars are recounted from the merged scores before rewards, tutorial and map animation
		// state are reset to the new progress. The pending-upload list is then cleared, on the
		// basis that the server already holds these results.
		_StarRatingArray = null;

		countTotalStars();

		int currentStars = instance.getTotalStarsAmount();

		ProgressRewarder.instance.overrideProgress(lastCompletedLevelID, currentStars);

		TutorialManager.loadTutorialProgress(lastCompletedLevelID);

		ProgressionView.resetMapProgressAnimVars();

		clearLevelsNotSavedToServerString();
	}
	
	private static int _LevelCount = NULL_PROGRESSION;

	/// <summary>
	/// Runs after a scene loads, and does its work only once the loading fade has completed.
	/// </summary>
	public void levelLoaded ( bool loadingFadeComplete = false )
	{
		if(loadingFadeComplete)
		{
			_LastScenes.Add(Application.loadedLevelName);
			
			if(_LastScenes.Count > SCENE_HISTORY_LENGTH)
			{
				_LastScenes.RemoveAt(0);
			}
			
			if(Application.loadedLevelName == "Map" || Application.loadedLevelName == "GameMode")
			{
				// The top panel is created once and reparented under each new UI Root.
				// storeTopPanel detaches it first so it outlives scene changes.
				if(_TopPanel == null)
				{
					_TopPanel = Instantiate( Resources.Load<TopPanel>("Prefabs/TopPanel")) as TopPanel;
					_TopPanel.transform.parent = GameObject.Find("UI Root").transform;
				}
				
				_TopPanel.setParentAndActive();
			}
			
			ScreenSizer.screenSizeChanged();
			
			// Leaving gameplay ends heart consumption and checks daily rewards, allowing a
			// server-time retry. Reaching GameMode marks the first launch as done.
			if(Application.loadedLevelName != "GameMode")
			{
				HeartManager.instance.playingEnded();
				tryOpenDailyRewards(true);
			}
			else
			{
				// first play
				PlayerPrefs.SetInt(PREFS_KEY_HAS_BEEN_LAUNCHED, 1);
			}
			
			
			if(Application.loadedLevelName == "Map")
			{
				tryOpenSocialPopup();
			}
		}
	}

	/// <summary>
	/// Acts only on the map, when not returning to a game after progression. If the reward service
	/// is enabled, it shows a due daily reward or otherwise falls through to progress rewards. If
	/// it is not enabled, it may request server time once, and that callback calls back here with
	/// retry off.
	/// </summary>
	public void tryOpenDailyRewards(bool retryIfNotEnabled)
	{
		if(Application.loadedLevelName == "Map" && !PostGamePopup._BackToGameAfterProgression && !isBuildAndroidChina())
		{
			if(DailyRewarder.instance.enabled)
			{
				int day = 0;
				if(DailyRewarder.instance.hasDailyReward(ref day))
				{
					DailyRewardPopup popup = PopupManager.instance.openPopup<DailyRewardPopup>("Popups/DailyRewardPopup");
					popup.setReward(day);
				}
				else
				{
					tryOpenProgressRewards();
				}
			}
			else if(retryIfNotEnabled)
			{
				requestServerTime(true);
			}
		}
	}

	/// <summary>
	/// Opens the progress reward popup only when ProgressRewarder reports a milestone, passing on
	/// the values it filled in.
	/// </summary>
	public static void tryOpenProgressRewards()
	{
		int milestone = 0;
		int oldAndNewProgressStars = 0;
		int levelsClimbed = 0;

		if(ProgressRewarder.instance.getRewards(ref milestone, ref oldAndNewProgressStars, ref levelsClimbed))
		{
			ProgressRewardPopup progressPopup = PopupManager.instance.openPopup<ProgressRewardPopup>("Popups/ProgressRewardPopup");
			progressPopup.setReward(milestone, oldAndNewProgressStars, levelsClimbed);
		}
	}

	public static void openCheatDailyRewards()
	{
		DailyRewardPopup popup = PopupManager.instance.openPopup<DailyRewardPopup>("Popups/DailyRewardPopup");
		popup.setReward(3);
	}

	/// <summary>
	/// A first play is a level with no saved score, so only a better score on a replay sets the
	/// new-highscore flag. Any improvement is saved, queued for upload, and sent at once when the
	/// player has a uid and network access.
	/// </summary>
	public static void saveLevelProgression ( Level level )
	{
		bool firstplay = getLevelHighScore(level.levelId) == 0;
		if(GameScoreManager.totalScore > getLevelHighScore(level.levelId))
		{
			if(!firstplay)
			{
				Console.Log("new highscore: "+GameScoreManager.totalScore);
				_ShowNewHighScore = true;
			}
			PlayerPrefs.SetInt("LevelHighScore"+level.levelId,GameScoreManager.totalScore);

			flagLevelAsNotOnServer(level.levelId);
			
			if(getPlayerUid() != string.Empty && getLevelsNotSavedToServerString() != string.Empty && HandleServerRequestsHTTP.NetworkAccess)
			{
				SetLevelInfoRequest request = new SetLevelInfoRequest(getPlayerUid(), getLevelsNotSavedToServerDict());
				HandleServerRequestsHTTP.sendRequest(request, sendLevelRequestSuccess, sendLevelRequestError, true);
			}
			
		}
		
		// Only a win beyond the current progress advances it, and the roadblock is set up
		// afterwards so it keys off the new id.
		if(GameScoreManager.gameWon && lastCompletedLevelID < level.levelId)
		{
			lastCompletedLevelID = level.levelId;
			
			instance.setupRoadBlock();
			
			// initially levelcount := 0
			string prevLevel = (level.levelId+1).ToString() ;
			// Reports the level counter moving from the old count to the new one. For example,
			// winning level 4 gives prevLevel "5": +1 for "6" and -1 for "5".
			CRM.sendEvent("player", "level_count", null, "level_up", "1", (level.levelId + 2).ToString(), null);
			CRM.sendEvent("player", "level_count", null, "level_up", "-1", prevLevel, null);
			CRM.sendEvent("player", "level_funnel", null, "level_"+prevLevel, null, prevLevel, null);
			Achievements.instance.accumulateBy("LEVEL_PROGRESS", null, 1);
			if (level.objectives.ContainsKey(TileBase.SPECIAL_BITS_BOSS))
			{
				Achievements.instance.accumulateBy("DEFEAT_BOSS", null, 1);
			}
			Console.Log("saveLevelProgression id: "+level.levelId);
			_ShowLevelUnlock = true;
		}
	}

	public static void sendLevelRequestSuccess(com.valnoza.services.ServiceResponse response)
	{
		Debug.Log("sendLevelRequestSuccess Success");
	}
	
	public static void sendLevelRequestError(com.valnoza.services.ServiceResponse response)
	{
		Debug.Log("sendLevelRequestError Error");
	}

	/// <summary>
	/// The pending-upload list is one comma-separated string of level ids in prefs; empty means
	/// nothing is pending.
	/// </summary>
	public static bool hasLevelsNotSavedToServer()
	{
		return PlayerPrefs.GetString("LevelNotSavedToServer", string.Empty).Length > 0;
	}
	
	public static string getLevelsNotSavedToServerString()
	{
		return PlayerPrefs.GetString("LevelNotSavedToServer", string.Empty);
	}

	public static void clearLevelsNotSavedToServerString()
	{
		PlayerPrefs.SetString("LevelNotSavedToServer", string.Empty);
	}
	
	/// <summary>
	/// Turns the pending list into level id to current high score, merging repeated ids. For
	/// example, "3,5,3" yields keys "3" and "5". An empty list splits into one empty id that
	/// int.Parse rejects, so callers check the string first.
	/// </summary>
	public static Dictionary<string, int> getLevelsNotSavedToServerDict()
	{
		Dictionary<string, int> retVal = new Dictionary<string, int>();
		
		string s = getLevelsNotSavedToServerString();
		
		string[] arr = s.Split(',');
		
		for(int i = 0; i < arr.Length; i++)
		{
			if(!retVal.ContainsKey(arr[i]))
			{
				retVal.Add(arr[i], getLevelHighScore(int.Parse(arr[i])));
			}
			else
			{
				retVal[arr[i]] = getLevelHighScore(int.Parse(arr[i]));
			}
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Appends the id even when it is already listed; getLevelsNotSavedToServerDict removes the
	/// repeats.
	/// </summary>
	public static void flagLevelAsNotOnServer(int id)
	{
		string s = getLevelsNotSavedToServerString();
		
		if(s != string.Empty)
		{
			PlayerPrefs.SetString("LevelNotSavedToServer", s + "," + id);
		}
		else
		{
			PlayerPrefs.SetString("LevelNotSavedToServer", id.ToString());
		}
	}
	
	public static int getLevelHighScore ( int LevelId )
	{
		return PlayerPrefs.GetInt("LevelHighScore"+LevelId,NULL_SCORE);
	}
	
	/// <summary>
	/// Deletes the high scores of levels 0 through the current progress. Setting progress to
	/// NULL_PROGRESSION then goes through the setter, so the roadblock entry and its dirty flags
	/// update too.
	/// </summary>
	public static void resetPlayerProgression()
	{
		Console.Log("resetProgression");
		for ( int i = 0; i <= lastCompletedLevelID; ++i )
		{
			PlayerPrefs.DeleteKey("LevelHighScore"+i);
			PlayerPrefs.DeleteKey("LevelNotSavedToServer");
		}
		isMapFriendsUpdated = false;
		PlayerPrefs.DeleteKey("FriendsMapData");
		lastCompletedLevelID = NULL_PROGRESSION;
	}

	/// <summary>
	/// Star count per level index, with NULL_PROGRESSION for unrated levels; null means it must be
	/// rebuilt.
	/// </summary>
	public static int[] _StarRatingArray;

	public static int[] starRatingArray {get {return _StarRatingArray;}}

	/// <summary>
	/// Builds the per-level star array on first use by rating every level, then sums it. Unrated
	/// levels count as zero through Mathf.Max, so [3, -1, 2] totals 5.
	/// </summary>
	public static void countTotalStars()
	{
		if(_StarRatingArray == null)
		{
			_StarRatingArray = new int[levelCount];
			for(int i = 0; i < _StarRatingArray.Length; ++ i)
			{
				rateProgression(i);
			}
		}

		_TotalStarsCount = 0;
		for(int i = 0; i < _StarRatingArray.Length; ++ i)
			_TotalStarsCount += Mathf.Max(_StarRatingArray[i], 0);

	}
	
	public int getTotalStarsAmount()
	{
		return _TotalStarsCount;
	}
	
	//no caching for fb id since we need to check for null case in saveToServer progression
	public static string getPlayerFBId()
	{
		return PlayerPrefs.GetString("FacebookId", string.Empty);
	}
	
	/// <summary>
	/// Any non-empty id is also kept as the old id, so logoutReset clears the current id while the
	/// old one stays.
	/// </summary>
	public static void setPlayerFBId(string fbId)
	{
		PlayerPrefs.SetString("FacebookId", fbId);
		if(fbId != string.Empty)
		{
			setOldPlayerFBId(fbId);
		}
	}

	public static string getOldPlayerFBId()
	{
		return PlayerPrefs.GetString("OldFacebookId", string.Empty);
	}
	
	public static void setOldPlayerFBId(string fbId)
	{
		if(fbId != string.Empty)
		{
			PlayerPrefs.SetString("OldFacebookId", fbId);
		}
	}
	
	public static string getPlayerUid()
	{
		return PlayerPrefs.GetString("PlayerUid", string.Empty);
	}
	
	public static void setPlayerUid(string uid)
	{
		PlayerPrefs.SetString("PlayerUid", uid);
	}
	
	public static string getPlayerPassword()
	{
		return PlayerPrefs.GetString("PlayerPassword", string.Empty);
	}
	
	public static void setPlayerPassword(string password)
	{
		PlayerPrefs.SetString("PlayerPassword", password);
	}

	/// <summary>
	/// Clears the stored identity and the inbox count; the inbox message list itself is kept.
	/// </summary>
	public static void logoutReset()
	{
		setPlayerFBId(string.Empty);
		setPlayerUid(string.Empty);
		setPlayerPassword(string.Empty);
		_InboxSize = 0;
		Debug.Log("!!! USER DISCONNECT !!!!");
	}

	static Dictionary<string, InboxMessage> _InboxList = new Dictionary<string, InboxMessage>();

	static int _InboxSize = 0;

	public static System.Collections.Generic.Dictionary<string, InboxMessage> inboxList{get{return _InboxList;}}
	/// <summary>
	/// Assigning any value, true or false, sets the count to zero.
	/// </summary>
	public static bool hasInboxMessages{get{return _InboxSize > 0;} set{_InboxSize = 0;}}
	public static int inboxMessageCount{get{return _InboxSize;}}

	public static UnibillState UnibillerInitState
	{
		get
		{
			return Payments.initState;
		}
	}

	/// <summary>
	/// Returns whether a fetch was sent; it needs network access and a stored uid.
	/// </summary>
	public static bool updateInbox()
	{
		if (HandleServerRequestsHTTP.NetworkAccess && getPlayerUid() != string.Empty)
		{
			GetInboxRequest request = new GetInboxRequest(getPlayerUid());
			
			HandleServerRequestsHTTP.sendRequest(request, updateInboxSuccess, updateInboxtError, true);
			return true;
		}
		else
		{
			return false; 
		}
	}
	
	/// <summary>
	/// Responses of any other type are logged only and leave the count unchanged.
	/// </summary>
	public static void updateInboxSizeSuccess(com.valnoza.services.ServiceResponse incoming_reponse)
	{
		Debug.Log("updateInboxSizeSuccess: " + incoming_reponse.ToString());
		if(incoming_reponse is GetInboxSizeReponse)
		{
			GetInboxSizeReponse response = incoming_reponse as GetInboxSizeReponse;
			_InboxSize = response._Size;
		}

	}
	
	/// <summary>
	/// The message list is emptied before the type check, so an unexpected response type leaves it
	/// empty with no event dispatched. Each message takes its sender's name and picture from the
	/// first sender whose Facebook id matches. Message ids must be unique, because Dictionary.Add
	/// throws on a repeat.
	/// </summary>
	public static void updateInboxSuccess(com.valnoza.services.ServiceResponse incoming_reponse)
	{
		Debug.Log("updateInboxSuccess: " + incoming_reponse.ToString());
		_InboxList = new Dictionary<string, InboxMessage>();
		InboxMessage tempMessage = null;
		if(incoming_reponse is GetInboxReponse)
		{
			GetInboxReponse response = incoming_reponse as GetInboxReponse;
			for(int i = 0; i < response._Inbox.Count; i++)
			{
				Debug.Log("Value2: " + response._Inbox[i]["msg_id"].Value);
				tempMessage = new InboxMessage();
				tempMessage.messageId = response._Inbox[i]["msg_id"].Value;
				tempMessage.messageType = response._Inbox[i]["item_type"].AsInt;
				tempMessage.senderId = response._Inbox[i]["sender_fb_id"].Value;
				
				for(int j = 0; j < response._Senders.Count; j++)
				{
					if(response._Senders[j]["sender_fb_id"].Value == response._Inbox[i]["sender_fb_id"].Value)
					{
						tempMessage.senderName = response._Senders[j]["fb_first_name"].Value;
						tempMessage.senderPic = response._Senders[j]["fb_profile_img_url"].Value;
						break;
					}
				}
				
				_InboxList.Add(tempMessage.messageId, tempMessage);
				
				Debug.Log("InboxMessage-> " + tempMessage.logString());
			}
			
			instance.dispatch(new BaseEvent("InboxLoaded"));
		}
	}

	/// <summary>
	/// Listeners always receive InboxNotLoaded, whether the server answered with an error or not at
	/// all.
	/// </summary>
	public static void updateInboxtError(com.valnoza.services.ServiceResponse incoming_reponse)
	{
		if(incoming_reponse != null)
		{
			Debug.LogError("updateInboxError: " + incoming_reponse.ToString());
		}
		else
		{
			Debug.LogError("updateInboxError: Server Did Not Respond");
		}
		instance.dispatch(new BaseEvent("InboxNotLoaded"));
	}

	public static void sendRequestSuccess(com.valnoza.services.ServiceResponse reponse)
	{
		Debug.Log("sendRequestSuccess: " + reponse.ToString());
	}
	
	public static void sendRequestError(com.valnoza.services.ServiceResponse reponse)
	{
		if(reponse != null)
		{
			Debug.LogError("sendRequestError: " + reponse.ToString());
		}
		else
		{
			Debug.LogError("sendRequestError");
		}
	}

	public static bool isStartGoldAdded()
	{
		return PlayerPrefs.GetInt("StartGoldAddedAmount", 0) > 0;
	}

	/// <summary>
	/// Credits the starting gold once, and only after payments are initialised; the stored amount
	/// is the marker that blocks later credits.
	/// </summary>
	public static void checkAndAddStartGold()
	{
		if(!isStartGoldAdded() && Payments.Initialised)
		{
			string goldIdentifier = Payments.currencyGoldIdentifier;
			Payments.CreditBalance(goldIdentifier, START_GOLD_AMOUNT);
			PlayerPrefs.SetInt("StartGoldAddedAmount", START_GOLD_AMOUNT);
		}
	}
	
	/// <summary>
	/// Expects "objectName,methodName", sends that method to the named scene object with a
	/// BaseEvent, and returns quietly when the object is missing. For example, "UI Root,refresh"
	/// calls refresh on the UI Root object. Input without a comma throws when the second part is
	/// read.
	/// </summary>
	public void xCodeMonkeyCaller(string combined)
	{
		Debug.Log("RECEIVED: " + combined);
		
		string objectName = string.Empty;
		string functionName = string.Empty;
		
		// Objectname and Method
		objectName = combined.Split(',')[0];
		functionName = combined.Split(',')[1];
		
		Debug.Log("1: " + objectName);
		Debug.Log("2: " + functionName);
		
		GameObject objectToSendTo = GameObject.Find(objectName);
		
		if(objectToSendTo == null)
		{
			Debug.Log("Parsed Object Name Null");
			return;
		}
		
		
		objectToSendTo.SendMessage(functionName, new BaseEvent(functionName));
	}
	
	/// <summary>
	/// Tries an InteractiveObject on the named object, then the first one among its children, and
	/// finally falls back to its UIButton.
	/// </summary>
	public void xCodeSimulateButtonClick(string buttonName)
	{
		Debug.Log("Simulate Click: " + buttonName);
		
		GameObject go = GameObject.Find(buttonName);
		
		if(go != null)
		{
			Debug.Log("GameObject OK");
			
			InteractiveObject io = go.GetComponent< InteractiveObject >();
			
			if(io != null)
			{
				Debug.Log("IO OK, CLICK");
				
				io.OnClick();
			}
			else
			{
				InteractiveObject[] objs = go.GetComponentsInChildren< InteractiveObject >();
				
				if(objs.Length > 0)
				{
					io = objs[0];
					io.OnClick();
				}
				else
				{
					Debug.Log("IO NOT OK, UIButton Click");
					UIButton button = go.GetComponent<UIButton>();
					
					button.DoTheHackClick();
				}
			}
			
		}
	}
	
	public void closeCurrentPopup()
	{
		PopupManager.instance.getCurrent().closePopup();
	}

	/// <summary>
	/// Hides and detaches the top panel so it is not destroyed with the scene; levelLoaded
	/// reattaches it.
	/// </summary>
	public void storeTopPanel()
	{
		if(_TopPanel != null)
		{
			_TopPanel.gameObject.SetActive(false);
			_TopPanel.transform.parent = null;
		}
	}

	/// <summary>
	/// On the map, UI is parented under the Camera's Panel child; other scenes use UI Root
	/// directly.
	/// </summary>
	public static Transform getUIParent()
	{
		Transform root = GameObject.Find("UI Root").transform;
		if(Application.loadedLevelName == "Map")
		{
			return root.FindChild("Camera").FindChild("Panel").transform;
		}
		return root;
	}

	/// <summary>
	/// Both spam intervals are read when the type is initialised; tryOpenSocialPopup uses them as
	/// modulo divisors.
	/// </summary>
	public static readonly int SPAM_INTERVAL_CONNECT = com.valnoza.config.generated.Config.Instance.TuningManager.All[0].ConnectSpamInterval;
	public static readonly int SPAM_INTERVAL_INVITE = com.valnoza.config.generated.Config.Instance.TuningManager.All[0].InviteSpamInterval;
	
	/// <summary>
	/// Loads GameMode when no game is running; otherwise it tells the running game that its ready
	/// popup was shown.
	/// </summary>
	public static void startGameSession()
	{
		if(GameManager.instance == null)
		{
			SceneLoader.loadScene("GameMode", false);
		}
		else
		{
			GameManager.instance.game.gameReadyPopupShown();
		}
	}
	
	public static bool isBuildAndroidChina()
	{// android build for China market
		return true;
	}

	/// <summary>
	/// Creates LevelInfo objects lazily in an array sized by levelCount and reuses each one
	/// afterwards; ids must lie within 0 to levelCount-1.
	/// </summary>
	public static LevelInfo getLevelInfo(int id)
	{
		if(_LevelInfos == null)
		{
			_LevelInfos = new LevelInfo[levelCount];
		}
		
		if(_LevelInfos[id] == null)
		{
			_LevelInfos[id] = new LevelInfo(id);
		}
		
		return _LevelInfos[id];
	}

	private static LevelInfo[] _LevelInfos;
	
	public static Level loadTiledLevel ( int id )
	{
		LevelInfo info = getLevelInfo(id);
		
		Level level = new Level(info);
		
		return level;
	}
	
	public static int currentPlayCountForThisLevel
	{
		get
		{
			return getPlayCountForLevel(instance.levelIDToStart);
		}
	}

	/// <summary>
	/// Increments the play counter of the level set to start next; counts begin at zero.
	/// </summary>
	public static void addCurrentLevelPlaycount()
	{
		int count = currentPlayCountForThisLevel;
		PlayerPrefs.SetInt("first_play_" + instance.levelIDToStart , ++count);
	}
	
	public static int getPlayCountForLevel( int levelID )
	{
		string firstPlayKey = "first_play_" + levelID;
		
		int counter = PlayerPrefs.GetInt(firstPlayKey, 0);
		
		return counter;
	}

	public static void addLevelFailCount(int levelID)
	{
		int count = getFailCountForLevel(levelID);
		PlayerPrefs.SetInt("LevelFailed"+ levelID, ++count);
	}

	public static void resetLevelFailCount(int levelID)
	{
		PlayerPrefs.SetInt("LevelFailed"+ levelID, 0);
	}

	public static int getFailCountForLevel(int levelID)
	{
		string key = "LevelFailed"+ levelID;
		
		int counter = PlayerPrefs.GetInt(key, 0);
		
		return counter;
	}

	/// <summary>
	/// Opens nothing when the hearts popup is already open. With network access, a completed
	/// world-map tutorial and forceNormal unset, a one-time Facebook popup can replace it:
	/// connect-to-ask when there is no session, ask-for-hearts when there is one. Each is shown at
	/// most once per install, because a prefs flag records it.
	/// </summary>
	public static void openHeartShop(bool forceNormal = false)
	{
		if(PopupManager.instance.getOpenPopupOfType<GetHeartsPopup>() == null)
		{
			bool networkaccess = HandleServerRequestsHTTP.NetworkAccess;
			bool tutorialCompleted = TutorialManager.isModuleCompleted(NULL_PROGRESSION, (int)TutorialManager.TutorialModuleType.SEEN_WORLDMAP), 
			noAndroidChinaVersion = !isBuildAndroidChina();

			bool shownSpecialPopup = false;
			if(
				!forceNormal && 
			   	networkaccess && 
			   	tutorialCompleted &&
			   	noAndroidChinaVersion
			   )
			{
				if(!FacebookConnectHandler.hasActiveSession && PlayerPrefs.GetInt(PREFS_KEY_CONNECT_TO_ASK_HEARTS_SHOWN, 0) == 0)
				{
					PopupManager.instance.openPopup<FBConnectForHeartsSpamPopup>("Popups/FBConnectForHeartsSpamPopup");
					PlayerPrefs.SetInt(PREFS_KEY_CONNECT_TO_ASK_HEARTS_SHOWN, 1);
					shownSpecialPopup = true;
				}
				else if(FacebookConnectHandler.hasActiveSession && PlayerPrefs.GetInt(PREFS_KEY_ASK_HEARTS_SHOWN, 0) == 0)
				{
					PopupManager.instance.openPopup<FBRequestHeartsSpamPopup>("Popups/FBRequestHeartsSpamPopup");
					PlayerPrefs.SetInt(PREFS_KEY_ASK_HEARTS_SHOWN, 1);
					shownSpecialPopup = true;
				}
			}
			
			
			if(!shownSpecialPopup)
			{
				PopupManager.instance.openPopup<GetHeartsPopup>("Popups/GetHeartsPopup");
			}
		}
	}
	
	public const string PREFS_KEY_CONNECT_TO_ASK_HEARTS_SHOWN = "connect_to_ask_hearts_shown";
	public const string PREFS_KEY_ASK_HEARTS_SHOWN = "ask_hearts_shown";
	
	/// <summary>
	/// Inbox size is polled only outside gameplay, with no popup open, no request in flight, no
	/// scene loading and a stored uid and Facebook id.
	/// </summary>
	public void updateInboxSize()
	{
		if(				Application.loadedLevelName != "GameMode" && 
						!PopupManager.instance.isPopupOpen() && 
		                HandleServerRequestsHTTP.NetworkAccess && 
		                !HandleServerRequestsHTTP.isBusy() && 
		                getPlayerUid() != string.Empty && 
		                getPlayerFBId() != string.Empty && 
		                !PopupManager.instance.isPopupOpen() &&
		                !SceneLoader.loading)
		{
			GetInboxSizeRequest request = new GetInboxSizeRequest(getPlayerUid());
			HandleServerRequestsHTTP.sendRequest(request, updateInboxSizeSuccess, updateInboxtError, true);
		}
	}
	
	/// <summary>
	/// Computed once from the config's last level id, plus one because ids start at 0. For example,
	/// "99" gives 100 levels.
	/// </summary>
	public static int levelCount
	{
		get
		{
			if(_LevelCount < 0)
				_LevelCount = int.Parse(com.valnoza.config.generated.Config.Instance.TuningManager.All[0].LastLevelID) + 1;
			return _LevelCount;
		}
	}

	public static int totalStarsAmount{get{return _TotalStarsCount;}}

	public static void setFriendsOnMapData ( SimpleJSON.JSONNode value )
	{
		PlayerPrefs.SetString("FriendsMapData", value.SaveToBase64());
	}
	/// <summary>
	/// Decodes the base64 JSON saved by setFriendsOnMapData and returns its "map" child, or null
	/// when nothing is stored.
	/// </summary>
	public static SimpleJSON.JSONNode getFriendsOnMapData ()
	{
		SimpleJSON.JSONNode value = null;
		string data = PlayerPrefs.GetString("FriendsMapData", string.Empty);
		if ( data != string.Empty )
		{
			value = SimpleJSON.JSONNode.LoadFromBase64(data);
			if ( value != null )
				value = value["map"];
		}
		return value;
	}
	static bool _IsMapFriendsUpdated = false;
	public static bool isMapFriendsUpdated
	{
		get
		{
			return _IsMapFriendsUpdated;
		}
		set
		{
			_IsMapFriendsUpdated = value;
		}
	}
}
