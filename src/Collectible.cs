/// <summary>
/// Text ids of the road block, progress reward and soft currency shop popups.
/// </summary>
public static class Collectible
{
	/// <summary>
	/// Each value is the constant's name without its ID_ prefix, and it must match a key written
	/// before '=' in the texts files; TextManager.getText gives an unknown id back unchanged, so a
	/// misspelt key shows on screen as the raw id instead of failing.
	/// </summary>
	public const string ID_TID_BUY_ERROR = "TID_BUY_ERROR";
	public const string ID_TID_BUY_FOR = "TID_BUY_FOR";
	public const string ID_TID_COLLECT = "TID_COLLECT";
	public const string ID_TID_FB_ASK = "TID_FB_ASK";
	public const string ID_TID_RB_DAYS = "TID_RB_DAYS";
	public const string ID_TID_RB_HOURS = "TID_RB_HOURS";
	public const string ID_TID_RB_INFO = "TID_RB_INFO";
	public const string ID_TID_RB_MINUTES = "TID_RB_MINUTES";
	public const string ID_TID_RB_TIMER_TITLE = "TID_RB_TIMER_TITLE";
	public const string ID_TID_RB_TITLE = "TID_RB_TITLE";
	public const string ID_TID_RB_UNLOCK_MORE_LEVELS = "TID_RB_UNLOCK_MORE_LEVELS";
	public const string ID_TID_REWARDS_BOSS = "TID_REWARDS_BOSS";
	/// <summary>
	/// These two are separate keys; TextManager puts arguments in place of "{0}", "{1}"... in
	/// either text only when getText is called with an args array.
	/// </summary>
	public const string ID_TID_REWARDS_STARS_LIMIT_1 = "TID_REWARDS_STARS_LIMIT_1";
	public const string ID_TID_REWARDS_STARS_LIMIT_2 = "TID_REWARDS_STARS_LIMIT_2";
	public const string ID_TID_REWARDS_TITLE = "TID_REWARDS_TITLE";
	public const string ID_TID_REWARDS_TOTAL = "TID_REWARDS_TOTAL";
	public const string ID_TID_SHOP_PURCHASE_DISCONNECTED = "TID_SHOP_PURCHASE_DISCONNECTED";
	public const string ID_TID_SHOP_PURCHASE_FAIL = "TID_SHOP_PURCHASE_FAIL";
	public const string ID_TID_SHOP_PURCHASE_ONGOING = "TID_SHOP_PURCHASE_ONGOING";
	public const string ID_TID_SHOP_PURCHASE_SUCCESS = "TID_SHOP_PURCHASE_SUCCESS";
	public const string ID_TID_TITLE_SC_SHOP = "TID_TITLE_SC_SHOP";
	public const string ID_TID_UNABLE_TO_PURCHASE = "TID_UNABLE_TO_PURCHASE";
	public const string ID_TID_UNLOCK_FOR = "TID_UNLOCK_FOR";
}
