using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// A centralized class to handle routing of the SinomogoConnectPlugin for China builds. This 
/// class is required to be located on a persistent parent GameObject and also override and call
/// OnDestroy() as required.
/// </summary>
public class SinomogoConnectManager : MonoBehaviour
{
	public const string TEST_SHARE_MESSAGE = "Editor Test Share Success";
	public const int REWARD_AMOUNT = 50;
	
	public static SinomogoConnectManager instance;

	
	void Start()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	void OnDestroy()
	{
		SinoMoGoConnect.destroy();
	}
	
	void ShareResult(string result)
	{
		Debug.Log("SinomogoConnectManager: Result: " + result);
		
		// A test share skips the SHARE_FLAG check and can still be credited.
		bool isTestShare = (result == TEST_SHARE_MESSAGE);
		IDictionary jsonResult = (IDictionary)SinoMoGoJson.Deserialize(result);
		bool shareFlag = false;
		string shareType = string.Empty;
		if (jsonResult != null)
		{
			shareFlag = Convert.ToBoolean(jsonResult["SHARE_FLAG"]);
			// A missing SHARE_TYPE leaves shareType null, so a non-test result without it is
			// ignored entirely.
			shareType = (jsonResult["SHARE_TYPE"] != null) ? Convert.ToString(jsonResult["SHARE_TYPE"]) : null;
		}
		
		
		if (isTestShare || (shareType != null))
		{
			// Either we're testing, or we got back a normal share.
			
			if (!isTestShare && !shareFlag)
			{
				//we got back a poop share, don't do anything because it doesn't count.
				Debug.Log("SinomogoConnectManager: Not crediting, not successfull share.");
				return;
			}
			
			// This is read after getShareExpiredStatus, so a flag that call resets no longer counts
			// as used here.
			bool isShareLocked = getShareExpiredStatus();
			bool isSharedAlready = PlayerPrefs.GetInt("CHN_DAILY_SHARE_USED", 0) != 0 ? true : false;
			
			// Credits at most once per window: only when the used flag is clear and no unexpired
			// timestamp exists.
			if (!isShareLocked && !isSharedAlready)
			{
				//add bonus rewards	
				SoftCurrencyManager.creditBalance(REWARD_AMOUNT);
				// The next share is allowed 24 hours after crediting, stored as DateTime.ToBinary
				// text. A credit at 09:00 unlocks again after 09:00 the next day.
				PlayerPrefs.SetString("CHN_DAILY_SHARE_TIMESTAMP", System.DateTime.Now.AddDays(1).ToBinary().ToString());
				PlayerPrefs.SetInt("CHN_DAILY_SHARE_USED", 1);
			}
			
			// Hide the post game (it looks weird because the share dialog is native Android)
			PostGamePopup pgp = GameObject.Find("PostGamePopup").GetComponent<PostGamePopup>();
			pgp.hideChinaPostGame();
		}
	}
	
	/// <summary>
	/// Returns true only while a used share's timestamp has not yet passed. Once it has passed,
	/// this also clears the used flag as a side effect.
	/// </summary>
	public bool getShareExpiredStatus()
	{
		bool didExpire = false;
		
		int dailyShareUsed = PlayerPrefs.GetInt("CHN_DAILY_SHARE_USED", 0);
		DateTime dailyShareTimeStamp = getTimeStamp("CHN_DAILY_SHARE_TIMESTAMP");
		DateTime currentTime = System.DateTime.Now;
		
		if (dailyShareUsed == 0)
		{ 	 //  == not expired, can be shared
			Debug.Log("SINO: daily share not used return false");
			didExpire = false;
		}
		else if (currentTime.CompareTo(dailyShareTimeStamp) == 1)
		{
			didExpire = false;
			Debug.Log("SINO: daily share expired return false");
			PlayerPrefs.SetInt("CHN_DAILY_SHARE_USED", 0);
		}
		else
		{
			Debug.Log("SINO: daily share not expired return true");
			didExpire = true;
		}
		return didExpire;
	}
	
	/// <summary>
	/// An unset or non-numeric value yields the minimum DateTime, which any current time is later
	/// than.
	/// </summary>
	private System.DateTime getTimeStamp(string id)
	{
		var timestampString = string.Empty;
		try
		{
			timestampString = PlayerPrefs.GetString(id);
			
			if (timestampString == string.Empty)
			{
				return new System.DateTime();
			}
			return System.DateTime.FromBinary(Convert.ToInt64(timestampString));
		}
		catch (FormatException e)
		{
			Debug.LogError(e + "/n ID: " + id + " as String " + timestampString);		
		}
		return new System.DateTime();
	}
}
