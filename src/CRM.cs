/*
 * Assembles analytics events. sendEvent builds a short-keyed dictionary from the category fields,
 * a value and a level number, then adds a JSON snapshot from collectData. The snapshot covers
 * session, currency, lives, settings and scene, and during a gameplay win or fail it adds the
 * per-turn details gathered by CRMGameData and CRMTurnData. trackPurchase maps a store item to its
 * configured name and price in cents and raises purchase events. On a completed purchase it also
 * starts server receipt validation and the revenue helpers. The session count is cached in a
 * static field after the first snapshot.
 */
using System.Collections.Generic;
using UnityEngine;
using com.valnoza.config.generated;
using com.valnoza.services;

public class CRM : MonoBehaviour {
	public const string APPSFLYER_PURCHASE_EVENT = "appsflyer_purchase";
	private const string PREFS_KEY_SESSION_NUMBER = "SessionCount";
	/// <summary>
	/// Names ending in an underscore are prefixes completed by appending an id; trackPurchase keeps
	/// a 0/1 flag under this one plus the product Id.
	/// </summary>
	public const string PREFS_KEY_FIRST_PURCHASE_ = "firstIAP_";
	public const string PREFS_KEY_PLAY_COUNT_ = "first_play_";
	public const string PREFS_KEY_FIRST_LEVEL = "first_level";

	public const string CATEGORY_GENERAL_INFO = "General_info";
	public const string TYPE_GI_SFX = "Fx_on";
	public const string TYPE_GI_MUSIC = "Music_on";
	public const string TYPE_GI_COINS = "Coins";
	public const string TYPE_GI_LIVES = "Lives";
	public const string TYPE_GI_STARS = "Stars";
	public const string TYPE_GI_FB_CONNECTED = "FB_Connected";

	public const string CATEGORY_IAP_PURCHASE = "iap_purchase";
	public const string CATEGORY_FIRST_IAP_PURCHASE = "first_iap_purchase";
	public const string CATEGORY_COINS_PURCHASE = "coins_purchase";
	public const string CATEGORY_SOFT_PURCHASE = "soft_purchase";
	public const string CATEGORY_CONSUMABLE = "consumable";
	public const string CATEGORY_BOOSTER = "booster";
	public const string CATEGORY_PLAYER = "player";
	public const string CATEGORY_GAMEPLAY = "gameplay";
	public const string CATEGORY_REWARD = "reward";
	public const string CATEGORY_ACHIEVEMENT = "achievement";

	public const string TYPE_PAYWALL = "paywall";
	public const string TYPE_LEVEL_ = "level_";
	public const string TYPE_FIRST_ATTEMPT_LEVEL_ = "first_attempt_level_";
	public const string TYPE_CONSUMABLES = "consumables";
	public const string TYPE_SOFT_CURRENCY = "soft_currency";
	public const string TYPE_CONSUMABLE_ = "consumable_";
	public const string TYPE_BOOSTERS = "boosters";
	public const string TYPE_BOOSTER_ = "booster_";
	public const string TYPE_LEVEL_COUNT = "level_count";
	public const string TYPE_LEVEL_FUNNEL = "level_funnel";
	public const string TYPE_TUTORIAL_ = "tutorial_";
	public const string TYPE_SEND_REQUEST = "send_request";
	public const string TYPE_SEND_GIFT = "send_gift";
	public const string TYPE_SEND_INVITE = "send_invite";
	public const string TYPE_REWARD_DAILY = "daily";
	public const string TYPE_REWARD_PROGRESS = "progress";
	public const string TYPE_EARNED = "earned";
	public const string TYPE_ATTEMPT = "attempt";
	public const string TYPE_CANCEL = "cancel";
	public const string TYPE_COMPLETED = "completed";
	public const string TYPE_FAILED = "failed";
	public const string TYPE_MAIN_MENU = "main_menu";
	public const string TYPE_MAP_MENU = "map_menu";
	public const string TYPE_IN_GAME = "in_game";

	public const string NAME_START = "start";
	public const string NAME_WIN = "win";
	public const string NAME_FAIL = "fail";
	public const string NAME_RESTART = "restart";
	public const string NAME_REPLAY = "replay";
	public const string NAME_QUIT = "quit";
	public const string NAME_USED = "used";
	public const string NAME_PLAY_PRESSED = "play_pressed";
	public const string NAME_CONNECT_PRESSED = "connect_pressed";
	public const string NAME_DISCONNECT_PRESSED = "disconnect_pressed";
	public const string NAME_LEVEL_PRESSED = "level_pressed";
	public const string NAME_SETTINGS_PRESSED = "settings_pressed";
	public const string NAME_MAIN_MENU_PRESSED = "main_menu_pressed";
	public const string NAME_MAP_PRESSED = "map_pressed";
	public const string NAME_PAYWALL_APPEARED = "paywall_appeared";
	public const string NAME_PAYWALL_DISPLAYED = "paywall_displayed";
	public const string NAME_PAYWALL_PAID = "paywall_paid";
	public const string NAME_PAYWALL_INVITED = "paywall_invited";
	public const string NAME_PAYWALL_INVITE_ACCPT = "paywall_invite_accepted";
	public const string NAME_PAYWALL_EXPIRED = "paywall_expired";
	public const string NAME_PAYWALL_FRIEND_UNLOCK = "paywall_friends_unlocked";
	public const string NAME_BUNDLE_ = "bundle_";
	public const string NAME_INVITE = "invite";
	public const string NAME_GIFT_LIVES = "gift_lives";
	public const string NAME_REQUEST_LIVES = "request_lives";
	public const string NAME_LEVEL_UP = "level_up";
	public const string NAME_LEVEL_ = "level_";
	public const string NAME_STEP_ = "step_";
	public const string NAME_DAY_ = "day_";
	public const string NAME_10_STARS = "stars_10";
	public const string NAME_25_STARS = "stars_25";
	public const string NAME_BOSS = "boss";
	public const string NAME_HEARTSLOT_PRESSED = "heartSlot_pressed";

	public const string ITEM_5_LIVES = "consumable_5_lives";
	public const string ITEM_MORE_MOVES = "consumable_more_moves";

	/// <summary>
	/// Short keys of the event dictionary built by sendEvent; st1 is always present, the others
	/// only when a value is given.
	/// </summary>
	private const string KONTAGENT_KEY_ST1 = "st1";
	private const string KONTAGENT_KEY_ST2 = "st2";
	private const string KONTAGENT_KEY_ST3 = "st3";
	private const string KONTAGENT_KEY_NAME = "n";
	private const string KONTAGENT_KEY_LEVEL = "l";
	private const string KONTAGENT_KEY_VALUE = "v";
	private const string KONTAGENT_KEY_DATA = "data";

	/// <summary>
	/// Keys of the JSON object returned by collectData; Collected_ and Turn_data_ are prefixes
	/// completed with a color Id or a turn index.
	/// </summary>
	private const string DATA_KEY_SESSIONNUMBER = "SessionNumber";
	private const string DATA_KEY_SESSIONTIME = "SessionTime";
	private const string DATA_KEY_COINS = "Coins";
	private const string DATA_KEY_LIVES = "Lives";
	private const string DATA_KEY_MOVESLEFT = "MovesLeft";
	private const string DATA_KEY_STARS = "Stars";
	private const string DATA_KEY_ALREADYWON = "AlreadyWon";
	private const string DATA_KEY_SFX = "FX";
	private const string DATA_KEY_MUSIC = "Music";
	private const string DATA_KEY_FBCONNECTED = "FBconnect";
	private const string DATA_KEY_LOCATION = "Location";
	private const string DATA_KEY_POPUP = "Popup";
	private const string DATA_KEY_SECS_TO_LIFE = "TimeToNextLife";
	private const string DATA_KEY_SECS_TO_WALL_UNLOCK = "TimeToWallUnlock";
	private const string DATA_KEY_WALL_FRIENDS_INVITED = "FriendsInvited";
	private const string DATA_KEY_COLLECTED_ = "Collected_";
	private const string DATA_KEY_TURN_DATA_ = "Turn_data_";
	private const string DATA_KEY_CURRENT_LEVEL = "CurrentLevel";
	private const string DATA_KEY_PROGRESSION_LEVEL = "ProgressionLevel";
	public const string DATA_KEY_ATTEMPT = "AttemptNumber";
	public const string DATA_LEVEL_SCORE = "LevelScore";
	public const string DATA_LEVEL_STARS = "LevelStars";
	public const string DATA_INVITE_COUNT = "InviteCount";

	/// <summary>
	/// -1 means not yet read from PlayerPrefs; collectData fills it on its first call and keeps it
	/// for the rest of the process.
	/// </summary>
	private static int _SessionCount = -1;
	private static List<ReceiptPrice> _ValidationList = new List<ReceiptPrice> ();

	/// <summary>
	/// Adds st1 always, and st2, st3 and value only when non-null, then a level and the data
	/// snapshot. name gets no key of its own; it only reaches collectData, where it selects the
	/// win/fail detail.
	/// </summary>
	public static void sendEvent (string st1, string st2, string st3, string name, string value = null, string level = null, string[] extraData = null) {
		// On Android China builds nothing is built or collected.
		if (GeneralManager.isBuildAndroidChina ()) {
			return;
		}
		Dictionary<string, string> eventData = new Dictionary<string, string> ();
		eventData.Add (KONTAGENT_KEY_ST1, st1);
		if (st2 != null) {
			eventData.Add (KONTAGENT_KEY_ST2, st2);
		}
		if (st3 != null) {
			eventData.Add (KONTAGENT_KEY_ST3, st3);
		}
		if (value != null) {
			eventData.Add (KONTAGENT_KEY_VALUE, value);
		}
		if (level != null) {
			eventData.Add (KONTAGENT_KEY_LEVEL, level);
		} else {
			// Without an explicit level, a 1-based level is derived. It is the running level's
			// zero-based levelId plus one. With no level running and none queued (levelIDToStart
			// below 0), it is the level after the last completed one: lastCompletedLevelID 4,
			// which is level 5, gives 6. Otherwise it is the queued levelIDToStart plus one.
			int levelNumber;
			if (GameManager.instance != null && GameManager.instance.game != null && GameManager.instance.currentLevel != null) {
				levelNumber = GameManager.instance.currentLevel.levelId + 1;
			} else if (GeneralManager.instance.levelIDToStart < 0) {
				levelNumber = GeneralManager.lastCompletedLevelID + 2;
			} else {
				levelNumber = GeneralManager.instance.levelIDToStart + 1;
			}
			eventData.Add (KONTAGENT_KEY_LEVEL, levelNumber.ToString ());
		}
		eventData.Add (KONTAGENT_KEY_DATA, collectData (st1, st2, st3, name, extraData));
	}

	/// <summary>
	/// st2 is the outcome type; only TYPE_COMPLETED triggers validation, the revenue helpers and
	/// the first-purchase flag.
	/// </summary>
	public static void trackPurchase (string st2, PurchasableItem p) {
		// Fallback price is the local price times 100, cast to int, which truncates toward zero,
		// e.g. 1.50 becomes 150.
		int iAPPriceCents = (int)(p.localizedPrice * 100);
		string iAPName = p.Id;
		// The first IAP config entry whose Id equals the item's Id supplies the reported name and
		// price; without one, the raw product Id and local price stay.
		foreach (IAPEntry entry in Config.Instance.IAPManager.All) {
			if (entry.Id == p.Id) {
				iAPName = entry.CrmName;
				iAPPriceCents = entry.PriceCents;
				break;
			}
		}
		sendEvent (CATEGORY_IAP_PURCHASE, st2, null, iAPName, iAPPriceCents.ToString(), null, null);
		// The per-product flag stays 0 until a completed purchase sets it. Attempts reported
		// before that also raise the first-purchase event. So does the completed one, because the
		// flag is written afterwards.
		if (UnityEngine.PlayerPrefs.GetInt (PREFS_KEY_FIRST_PURCHASE_ + p.Id, 0) == 0) {
			sendEvent (CATEGORY_FIRST_IAP_PURCHASE, st2, null, iAPName, iAPPriceCents.ToString(), null, null);
		}
		if (st2 == TYPE_COMPLETED) { 
			// Validation is sent with the raw receipt and product Id; both callbacks only log, so
			// the result changes nothing that follows.
			ValidateAndTrackPaymentRequest request = new ValidateAndTrackPaymentRequest (p.receipt, p.Id);
			HandleServerRequestsHTTP.sendRequest (request, 
				new HandleServerRequestsHTTP.Callback(validatonSuccess), 
				new HandleServerRequestsHTTP.Callback(validationError), false);
			sendRevenueEvents (p, iAPPriceCents);
			UnityEngine.PlayerPrefs.SetInt (PREFS_KEY_FIRST_PURCHASE_ + p.Id, 1);
		}
	}

	private static void validatonSuccess (ServiceResponse response) { 
		UnityEngine.Debug.Log (" ValidateAndTrackPaymentRequest validatonSuccess");
	}
	
	private static void validationError (ServiceResponse response) {
		UnityEngine.Debug.Log(" ValidateAndTrackPaymentRequest validationError");
	}
	
	public static void sendRevenueEvents (PurchasableItem item, int priceCents) {

		//Fiksu tracking
		doFiksuPurchaseEvent (item);

		//Appsflyer tracking
		doAppsflyerPurchaseEvent (item);
	}

	public static void trackUnityCloudPurchase(string st2, PurchasableItem p, string receipt = null) {
		UnityEngine.Debug.Log("Uni Cloud transaction: " + p.Id + " " + p.priceInLocalCurrency + " " + p.isoCurrencySymbol + "  " + receipt);
	}
	
	private static void doFiksuPurchaseEvent (PurchasableItem item) {
	}
	
	private static void doAppsflyerPurchaseEvent (PurchasableItem item) {
		if (item != null) {
			
			UnityEngine.Debug.Log ("Sending IAP tracking to AppsFlyer  " + 
			                       item.priceInLocalCurrency.ToString () + " and " + item.isoCurrencySymbol);
		}
	}

	/// <summary>
	/// Keys that can be missing are TimeToNextLife (hearts full), Popup (none open),
	/// TimeToWallUnlock (null remaining time) and the in-level keys outside a running GameMode
	/// level. Entries go in with Dictionary.Add, so an extraData key that repeats one already added
	/// throws ArgumentException.
	/// </summary>
	public static string collectData (string st1, string st2, string st3, string name, string[] extraData) {

		// Read once per process: the stored count plus one counts the running session, e.g. a
		// stored 3 reports 4; this method never writes it back.
		if (_SessionCount < 0) {
			_SessionCount = UnityEngine.PlayerPrefs.GetInt (PREFS_KEY_SESSION_NUMBER, 0);
			_SessionCount++;
		}

		Dictionary<string, string> datastruct = new Dictionary<string, string> ();

		datastruct.Add (DATA_KEY_SESSIONNUMBER, _SessionCount.ToString ());
		datastruct.Add (DATA_KEY_SESSIONTIME, UnityEngine.Time.realtimeSinceStartup.ToString ());

		datastruct.Add(DATA_KEY_COINS, Payments.GetGoldBalance().ToString());

		// Lives come straight from PlayerPrefs, defaulting to 0 when the key was never written.
		datastruct.Add(DATA_KEY_LIVES, UnityEngine.PlayerPrefs.GetInt("player_heart_amount").ToString());
		if (!HeartManager.instance.isHeartsFull ()) {
			datastruct.Add (DATA_KEY_SECS_TO_LIFE, HeartManager.instance.getTimeUntilNextHeart ().TotalSeconds.ToString());
		}

		// Same formula as sendEvent's fallback: the last completed zero-based id plus 2 is the
		// 1-based level to play next.
		datastruct.Add(DATA_KEY_PROGRESSION_LEVEL, (GeneralManager.lastCompletedLevelID + 2).ToString ());

		datastruct.Add(DATA_KEY_STARS, GeneralManager.instance.getTotalStarsAmount().ToString());

		// Uses the GameSettings getters, which report off while the external mute flag is set,
		// whatever the saved choice.
		datastruct.Add(DATA_KEY_MUSIC, GameSettings.MusicOn ? "1" : "0");
		datastruct.Add(DATA_KEY_SFX, GameSettings.SFXOn ? "1" : "0");

		// Null for scenes other than GameMode and Map; the key is still added, with a null value.
		datastruct.Add (DATA_KEY_LOCATION, scneneNameForData ());

		if (getOpenPopupName() != null) {
			datastruct.Add(DATA_KEY_POPUP, getOpenPopupName());
		}

		string unlockSecondsLeft = GeneralManager.getTimeRemainingCurrentRoadblock ();
		if (unlockSecondsLeft != null) {
			datastruct.Add (DATA_KEY_SECS_TO_WALL_UNLOCK, unlockSecondsLeft);
		}

		bool playerConnected = GeneralManager.getPlayerFBId() != null && 
			GeneralManager.getPlayerFBId() != string.Empty;
		datastruct.Add (DATA_KEY_FBCONNECTED, playerConnected ? "1" : "0");
		
		if (Application.loadedLevelName == "GameMode" && GameManager.instance != null && 
		    GameManager.instance.game != null) {
						
			datastruct.Add(DATA_KEY_MOVESLEFT, GameManager.instance.game.turnsLeftOriginal.ToString());
			datastruct.Add(DATA_KEY_ALREADYWON, (GameScoreManager.previousStarCount > 0) ? "1" : "0");
			datastruct.Add(DATA_KEY_ATTEMPT, GeneralManager.currentPlayCountForThisLevel.ToString());
			datastruct.Add(DATA_KEY_CURRENT_LEVEL, (GameManager.instance.currentLevel.levelId+1).ToString());

			// Only gameplay win and fail events carry per-color totals and per-turn data. Counts
			// are looked up by each config color's Bits and written under Collected_ plus its Id,
			// skipping zeros.
			if (st1 == CATEGORY_GAMEPLAY) {
				if (name == NAME_WIN || name == NAME_FAIL) {
					TileColorsManager tcm = Config.Instance.TileColorsManager;
					foreach (TileColorsEntry color in tcm.All) {
						int collected = 0;
						if (GameScoreManager.crmCollected.TryGetValue (color.Bits, out collected) && collected > 0) {
							datastruct.Add (DATA_KEY_COLLECTED_ + color.Id, collected.ToString ());
						}
					}

					List<CRMTurnData> turns = GameScoreManager.collectData.turns;
					for (int i = 0; i < turns.Count; i++) {
						// Each turn is already a JSON string from CRMTurnData.ToString, so
						// Turn_data_0, Turn_data_1 and so on hold nested JSON as text.
						datastruct.Add (DATA_KEY_TURN_DATA_ + i, turns[i].ToString());
					}
				}
			} 
		}
		
		// extraData is a flat key/value list: an even index holds a key and the next index its
		// value, e.g. {"InviteCount", "3"} adds InviteCount = 3. With an odd length, the last
		// value index runs past the array and throws.
		if (extraData != null) {
			for (int i = 0; i < extraData.Length; i+=2) {
				datastruct.Add(extraData[i], extraData[i+1]);
			}
		}
		return UnityEngine.Cloud.Analytics.Json.Serialize (datastruct);
	}

	private static string scneneNameForData() {
		if (Application.loadedLevelName == "GameMode") {
			return CRM.TYPE_IN_GAME;
		} else if (Application.loadedLevelName == "Map") {
			return CRM.TYPE_MAP_MENU;
		} 
		return null;
	}

	/// <summary>
	/// Reports the open popup by its runtime type's full name, or null when PopupManager has none.
	/// </summary>
	private static string getOpenPopupName() {
		PopupBase current = PopupManager.instance.getCurrent ();
		if (current == null) {
			return null;
		} 
		return current.GetType ().ToString ();
	}

	private struct ReceiptPrice {
		public PurchasableItem _Item;
		public int _CentPrice;
	}
}

/// <summary>
/// Collects per-turn data for one game; turns are stored relative to the lowest turn seen, so a
/// turn's index is turn minus _StartTurn.
/// </summary>
public class CRMGameData {
	private List<CRMTurnData> _Turns;
	/// <summary>
	/// int.MaxValue, so the first reported turn always becomes the start.
	/// </summary>
	private int _StartTurn = int.MaxValue;

	public CRMGameData () {
		_Turns = new List<CRMTurnData> ();
	}

	public List<CRMTurnData> turns {
		get {
			return _Turns;
		}
	}

	public void collected (int turn, int tileType) {
		if (_StartTurn > turn) {
			_StartTurn = turn;
		}
		// Pads with empty turns up to the needed index. A first call with turn 5 sets the start to
		// 5 and uses index 0; a later turn 7 grows the list to 3 and writes index 2. Lowering
		// _StartTurn later does not move entries already stored.
		while (_Turns.Count <= turn - _StartTurn) {
			_Turns.Add( new CRMTurnData());
		}

		_Turns [turn - _StartTurn].add (tileType);
	}

	public void reportChain (int turn, Chain chain) {
		if (_StartTurn > turn) {
			_StartTurn = turn;
		}
		while (_Turns.Count <= turn - _StartTurn) {
			_Turns.Add( new CRMTurnData());
		}
		_Turns [turn - _StartTurn].chain (chain);
	}
}

/// <summary>
/// One turn's collected counts per tile type, plus the length and color of its chain, serialized by
/// ToString for collectData.
/// </summary>
public class CRMTurnData {
	private int _ChainLength;
	private int _ChainColor;
	private Dictionary<int,int> _Colors;

	public CRMTurnData () {
		_Colors = new Dictionary<int, int> ();
	}

	public int chainLength {
		get {
			return _ChainLength;
		}
	}

	public int chainColor {
		get { 
			return _ChainColor;
		}
	}

	public Dictionary<int,int> collectedCategories {
		get {
			return _Colors;
		} 
	}

	/// <summary>
	/// Counts one collected tile of the given type: 1 on first sight, then incremented.
	/// </summary>
	public void add (int type) {
		int count = 0;
		if (!_Colors.TryGetValue (type, out count)) {
			_Colors.Add (type, 1);
		} else {
			_Colors [type] = ++count;
		}
	}

	/// <summary>
	/// Each call overwrites the stored chain, so the last chain reported for a turn is the one
	/// kept.
	/// </summary>
	public void chain (Chain chain) {
		_ChainLength = chain.getCount ();
		_ChainColor = chain.getChainColor ();
	}

	/// <summary>
	/// Writes chain_color (the config color Id matching _ChainColor), chain_length and a count per
	/// config color above 0. When no color entry matches _ChainColor, the counts are dropped too
	/// and an empty JSON object is returned.
	/// </summary>
	public override string ToString () {
		Dictionary<string,string> struc = new Dictionary<string, string> ();
		TileColorsEntry color =  Config.Instance.TileColorsManager.FindByBits (_ChainColor);
		if (color != null) {
			struc.Add ("chain_color", color.Id);
			struc.Add ("chain_length", _ChainLength.ToString ());
			TileColorsManager tcm = Config.Instance.TileColorsManager;
			foreach (TileColorsEntry collectedColor in tcm.All) {
				int collected = 0;
				if (_Colors.TryGetValue (collectedColor.Bits, out collected) && collected > 0) {
					struc.Add (collectedColor.Id, collected.ToString ());
				}
			}
		}
		return MiniJSON.Json.Serialize (struc);
	}
}
