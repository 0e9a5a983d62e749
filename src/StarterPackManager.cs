/*
 * Tracks a time-limited starter pack offer. On first construction with no stored start date and no
 * completed level, it records the current time as the start. The offer then stays available for
 * the configured number of hours. Expiry, purchase or a stored flag make it unavailable for good.
 * A separate flag records whether the offer popup has been shown, and both checks answer false on
 * the China build.
 */
using UnityEngine;
using System;
using com.valnoza.config.generated;

public class StarterPackManager
{
    #region Private Member

    private static StarterPackManager _Instance = null;
    private const int NEVER = 0;
	
	private const string PREFS_KEY_STARTER_PACK_UNAVAILABLE = "starter_pack_unavailable";
	private const string PREFS_KEY_STARTER_PACK_DATE = "starter_pack_date";
	private const string PREFS_KEY_STARTER_PACK_POPUP_SHOWN = "starter_pack_POPUP_SHOWN";

    private DateTime _StartDate;

    private bool _MadeUnavilable;
    private TimeSpan _Duration;

    #endregion

    #region Public Properties

    public static StarterPackManager instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new StarterPackManager();
            }
            return _Instance;
        }
    }

    #endregion

    public StarterPackManager()
    {
        // Only the hours of the first config entry are used.
        _Duration = new TimeSpan(Config.Instance.StarterPackManager.All[0].DurationHours, 0, 0);
        // The date is loaded first. When it is missing, a new start is recorded only if no level
        // has been completed, shown by lastCompletedLevelID being -1.
        if (!loadDateTime(PREFS_KEY_STARTER_PACK_DATE, out _StartDate) && GeneralManager.lastCompletedLevelID == -1)
        {
            //havent played any levels yet
            _StartDate = DateTime.Now;
            saveDateTime(PREFS_KEY_STARTER_PACK_DATE, _StartDate);
            _MadeUnavilable = false;
        }
        else
        {
            // A player with levels done but no stored date keeps the default DateTime. available()
            // then sees the duration as long past and marks the pack unavailable.
            if (!available() || PlayerPrefs.GetInt(PREFS_KEY_STARTER_PACK_UNAVAILABLE, 0) == 1)
            {
                _MadeUnavilable = true;
            }
        }
    }
	
	private void markUnavailable()
	{
		// The flag is saved so the pack stays unavailable after a restart.
		PlayerPrefs.SetInt(PREFS_KEY_STARTER_PACK_UNAVAILABLE, 1);
		_MadeUnavilable = true;
	}
	
	public bool shouldShowPopup()
	{
        if(GeneralManager.isBuildAndroidChina())
        {
            return false;
        }
		if(available() && PlayerPrefs.GetInt(PREFS_KEY_STARTER_PACK_POPUP_SHOWN, NEVER) == NEVER)
		{
			return true;
		}
		return false;
	}
	
	public void markPopupShown()
	{
		PlayerPrefs.SetInt(PREFS_KEY_STARTER_PACK_POPUP_SHOWN, 1);
	}
	
	/// <summary>
	/// Grants a heart slot, gold through Payments and silver, with amounts from the first config
	/// entry, then closes the offer.
	/// </summary>
	public void buyStarterPack()
	{
		HeartManager.instance.addHeartSlot();
		
		string currency = Payments.currencyGoldIdentifier;
		Payments.CreditBalance(currency, Config.Instance.StarterPackManager.All[0].HcPrize);
		SoftCurrencyManager.creditBalance(Config.Instance.StarterPackManager.All[0].ScPrize);
		
		markUnavailable();
	}

    public bool available()
    {
        if (GeneralManager.isBuildAndroidChina())
        {
            return false;
        }
        if (_MadeUnavilable)
        {
            return false;
        }
        // The first check past the deadline also saves expiry through markUnavailable.
        if ((DateTime.Now - _StartDate).TotalMilliseconds > _Duration.TotalMilliseconds)
        {
            markUnavailable();
            return false;
        }
        return true;
    }

    public string getRemainingTimeString()
    {
        if (available())
        {
            TimeSpan remainingTime = _Duration - (DateTime.Now - _StartDate);
            if (remainingTime.TotalHours >= 1.0)
            {
                // Adding one to the truncated value rounds the count up, so 2h10m left shows 3
                // hours and 45.5 minutes shows 46.
                return ((int)remainingTime.TotalHours + 1) + " " + TextManager.Instance.getText("TID_STARTER_PACK_HOURS");
            }
            else
            {
                return ((int)remainingTime.TotalMinutes + 1) + " " + TextManager.Instance.getText("TID_STARTER_PACK_MINUTES");
            }
        }
        else
            return "0";
    }

    private void saveDateTime(string prefID, DateTime when)
    {
        // Stored as the decimal text of DateTime.ToBinary so that it fits in a PlayerPrefs string.
        PlayerPrefs.SetString(prefID, when.ToBinary().ToString());
    }

    private bool loadDateTime(string id, out DateTime time)
    {
        time = new DateTime();
        string timeString = string.Empty;
        try
        {
            timeString = PlayerPrefs.GetString(id);
            // A missing key reads as an empty string, which counts as no saved date.
            if (timeString == string.Empty)
            {
                return false;
            }
            time = DateTime.FromBinary(Convert.ToInt64(timeString));
            return true;
        }
        catch (FormatException exp)
        {
            // Text that cannot be parsed is logged, and the method then reports no saved date.
            Debug.LogError(exp + "/n ID: " + id + " as String " + timeString);
        }
        return false;
    }
}
