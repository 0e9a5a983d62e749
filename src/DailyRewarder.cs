/*
 * Tracks a once-per-day reward and its streak against server time. setTime must get a parseable
 * time first; until then hasDailyReward returns false and markCollected does nothing. Days are
 * counted as whole days from DateTime.MinValue to the UTC server time. That count is compared with
 * the last awarded day and streak kept in PlayerPrefs, and a local timestamp one day ahead is
 * saved for getNextTime.
 */
using System;
using UnityEngine;
using com.valnoza.config.generated;
using com.valnoza.services.account;
using com.valnoza.services;

public class DailyRewarder {
	private const int NEVER = 0;
	private const string LAST_AWARDED_LOCAL = "daily_reward_last_awarded_in_local";
	private const string LAST_AWARDED = "daily_reward_last_awarded_day";
	private const string CONSECUTIVE = "consecutive_days";
	private static DailyRewarder _Instance;
	private bool _Enabled = false;
	private DateTime _ServerTime = DateTime.MaxValue;
	private DateTime _LocalTime = DateTime.MaxValue;
	
	public static DailyRewarder instance {
		get {
			if( _Instance == null) {
				_Instance = new DailyRewarder();
			}
			return _Instance;
		}
	}
	
	public bool enabled {
		get {
			return _Enabled;
		}
	}

	public void setTime (string serverTime) {
		if (Debug.isDebugBuild && DeveloperDebug.instance._DebugDailyRewardDate._Enabled) {
			serverTime = DeveloperDebug.instance._DebugDailyRewardDate.date;
		}
		DateTime nowDate;
		if (DateTime.TryParse (serverTime, out nowDate)) {
			_ServerTime = nowDate.ToUniversalTime ();
			_LocalTime = DateTime.Now;
			_Enabled = true;
			int consecutives = 0;
			// Runs the check once so first-run and missed-day bookkeeping is saved right away; the
			// returned streak is discarded.
			hasDailyReward(ref consecutives);
		} 
 	}
	
	/// <summary>
	/// Example with last awarded day 100 and stored streak 2. Day 101 returns true with
	/// consecutives 3, which is not saved, and day 100 returns false. Day 103, or no saved day,
	/// returns false and stores today with streak 0, so the reward comes the next day. A negative
	/// difference changes nothing.
	/// </summary>
	public bool hasDailyReward (ref int consecutives) {
		if (!_Enabled) {
			return false;
		}

		int today = (_ServerTime - DateTime.MinValue).Days;
		consecutives = PlayerPrefs.GetInt (CONSECUTIVE, 0);
		int lastAwarded = PlayerPrefs.GetInt (LAST_AWARDED, 0);
		int diff = today - lastAwarded;

		bool receive = diff > 0;

		if (receive) {
			setNextTime();
			if (diff == 1) {
				consecutives++;
			} else {
				consecutives = 0;
			}
		}

		if (lastAwarded == 0 || diff > 1) {
			consecutives = 0;
			receive = false;
			PlayerPrefs.SetInt (LAST_AWARDED, today);
			PlayerPrefs.SetInt (CONSECUTIVE, consecutives);
		} else if (diff == 0) {
			receive = false;
		}
		return receive;
	}

	public void markCollected () {
		if (!_Enabled) {
			return;
		}
		int today = (_ServerTime - DateTime.MinValue).Days;
		int consecutives = PlayerPrefs.GetInt (CONSECUTIVE, 0);
		int lastAwarded = PlayerPrefs.GetInt (LAST_AWARDED, 0);
		int diff = today - lastAwarded;
		
		bool receive = diff > 0;
		if (receive) {
			PlayerPrefs.SetInt (LAST_AWARDED, today);
			setNextTime();
			if (diff == 1) {
				consecutives++;
			}
			// The streak cycles from 0 to 6: a stored 6 collected the next day becomes 7 and wraps
			// to 0, as does any gap.
			if (diff != 1 || consecutives > 6) {
				consecutives = 0;
			}
			PlayerPrefs.SetInt (CONSECUTIVE, consecutives);
		}
	}

	public static int getReward (int consecutives) {
		DailyRewardsEntry entry = Config.Instance.DailyRewardsManager.All[0];
		// The count is reduced by one and floored at 0: 0 or 1 gives the base Daily only, and 7
		// gives six per-day bonuses plus the day-seven bonus.
		consecutives = Mathf.Max (consecutives - 1, 0);
		return entry.Daily + entry.ConsecutivePerDayBonus * consecutives + (consecutives == 6 ? entry.DaySevenBonus : 0);
	}
	public bool getNextTime (out DateTime t) {
		return loadDateTime (LAST_AWARDED_LOCAL, out t);
	}

	private void setNextTime () {
		saveDateTime (LAST_AWARDED_LOCAL, _LocalTime + new TimeSpan (1, 0, 0, 0));
	}

	private void saveDateTime (string prefID, DateTime when) {
		PlayerPrefs.SetString (prefID, when.ToBinary ().ToString ());
	}
	
	/// <summary>
	/// False when nothing was saved or the text is not a number; the latter is logged.
	/// </summary>
	private bool loadDateTime (string id, out DateTime time) {
		time = new DateTime ();
		string tempStr = string.Empty;
		try {
			tempStr = PlayerPrefs.GetString (id);
			if (tempStr == string.Empty) {
				return false;
			}
			time = DateTime.FromBinary (Convert.ToInt64 (tempStr));
			return true;
		} catch (System.FormatException ex) {
			Debug.LogError (ex + "/n ID: " + id + " as String " + tempStr);
		}
		return false;
	}
}
