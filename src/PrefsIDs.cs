using UnityEngine;

/// <summary>
/// Each value is a storage key, so changing a string loses anything already saved under the old
/// one.
/// </summary>
public class PrefsIDs {
	public const string PLAYER_UID = "PlayerUid"; 	// Player ID that is used to associate game player and server player
	public const string PLAYER_PASSWORD = "PlayerPassword";
	public const string FACEBOOK_ID = "FacebookId";
	public const string OLD_FACEBOOK_ID = "OldFacebookId";	// This was kept at least to re-enable the people who transitioned to the new system that was recognized as new player, but couldn't make changes
	public const string LOGOUT = "Logout"; // This is needed because FIRST LOGIN AFTER GAME HAS BEEN CLOSED IS SENDING OFFLINE playeruid, because was not left to null
	
	public const string PREFS_GAME_INITIALIZED = "game_initialized";
	public const string PREFS_CONFIG_VERSION_NUMBER = "game_config_version_number";
	public const string PREFS_HEART_AMOUNT = "player_heart_amount";
	public const string PREFS_HEART_AMOUNT_FULL = "player_heart_amount_full";		// Over max heart bonus
	public const string PREFS_HEART_LOST_TIMESTAMP = "player_heart_timeStamp";
	public const string PREFS_HEART_IS_REGENERATING = "player_heart_regenartion_state";
	
	/// <summary>
	/// The value ends in an underscore so that appended numbering stays separated from the base
	/// text.
	/// </summary>
	public const string PREFS_ROADBLOCK_STATUS_ = "roadBlock_Active_";			// Numbering info
	public const string PREFS_ROADBLOCK_RELEASE_TIMESTAMP_ = "roadBlock_Time_Remaining_";  // Release timer for server popup
		
	/// <summary>
	/// A single key, unlike the two prefix keys above.
	/// </summary>
	public const string PREFS_ROADBLOCK_HELPERS = "RoadBlockHelpers"; 	// How many helpers requires even within levels
	
	public const string LEVEL_PROGRESSION = "LevelProgression";
	public const string LEVEL_HIGHSCORE = "LevelHighScore";
	public const string LEVEL_SCORES_NOT_SAVED_TO_SERVER = "LevelNotSavedToServer";

	public const string FRIENDS_MAP_DATA = "FriendsMapData";
	
	public const string APPLICATION_CLOSED_DURING_GAME = "App_closed_during_game";
	public const string APPLICATION_PAUSED_TIMESTAMP = "App_paused_timestamp";
	
	public const string CHEATS_USED = "CHEATS_USED";							// Set when using cheats, so we know not report scores 
	public const string TIMES_ARRIVED_TO_MAP = "MapTimes";						// Has player been added gold on empty map for first time?
	public const string TIMES_CONNECT_REWARD_GIVEN = "ConnectRewardGiven";		// Has player has given reward for connecting?
	public const string START_GOLD_ADDED_AMOUNT = "StartGoldAddedAmount"; 		// Yonder event give specific amounts but what if svr messages come in?
	
	public const string LEVEL_FAIL_ = "LevelFailed";							// Used for showing helper counter on map (if feature is used)
	
	public const string CHN_DAILY_SHARE_USED = "CHN_DAILY_SHARE_USED";
	public const string CHN_DAILY_SHARE_TIMESTAMP = "CHN_DAILY_SHARE_TIMESTAMP";
	
	/// <summary>
	/// Ends with an underscore, like the roadblock prefixes above.
	/// </summary>
	public const string IAP_ITEMS_BOUGHT_PREFIX = "Iap_Items_";
}
