/*
 * Tracks one configured achievement's progress counter and its reward tiers, stored in PlayerPrefs
 * under a key built from the achievement id. The constructor parses the comma-separated thresholds
 * and rewards, loads the saved counter and works out the current tier. accumulateBy and setValueTo
 * then raise the counter. Each threshold crossed instantiates the reward prefab, sends an event
 * and advances the tier.
 */
using System;
using UnityEngine;
using com.valnoza.config.generated;

class Achievement
{
	private const string PREFAB = "AchievementPopper";
	private const string SAVE_KEY = "achievement_";
	private const string SAVE_LAST_PAID_AMOUNT_KEY = "achievement_paid_";
	/// <summary>
	/// Amounts and Rewards are split on this, and every piece must parse as an int or the
	/// constructor throws.
	/// </summary>
	private static readonly char[] SEPARATOR = new char[] { ',' };

	private AchievementsEntry _Conf;

	private int     _Amount;
	/// <summary>
	/// Index of the next threshold not yet reached; equals _Amounts.Length once every tier is
	/// earned.
	/// </summary>
	private int     _Tier;
	private bool    _AmountDirty;
	private int[] _Amounts;
	/// <summary>
	/// Read with the same tier index as _Amounts, so it needs at least as many entries.
	/// </summary>
	private int[] _Rewards;

	public Achievement(AchievementsEntry a)
	{
		_Conf = a;
		
		var aStr = a.Amounts.Split(SEPARATOR);
		_Amounts = new int[aStr.Length];
		for (int x = 0; x < aStr.Length; x++)
		{
			_Amounts[x] = int.Parse(aStr[x]);
		}
		var rStr = a.Rewards.Split(SEPARATOR);
		_Rewards = new int[rStr.Length];
		for (int x = 0; x < rStr.Length; x++)
		{
			_Rewards[x] = int.Parse(rStr[x]);
		}
		_Amount = PlayerPrefs.GetInt(SAVE_KEY + _Conf.Id, 0);
		_Tier = 0;

		// Skips thresholds the saved amount already meets, e.g. Amounts 10,50,100 and a saved 60
		// stop at _Tier 2, so nothing is rewarded again on load.
		for (; _Tier < _Amounts.Length; _Tier++)
		{
			if (_Amounts[_Tier] <= _Amount)
			{
				//skip
			}
			else
				break;
		}
	}

	public void save()
	{
		if (_AmountDirty)
		{
			PlayerPrefs.SetInt(SAVE_KEY + _Conf.Id, _Amount);
			_AmountDirty = false;
		}
	}

	public void resetSave()
	{
		PlayerPrefs.SetInt(SAVE_KEY + _Conf.Id, 0);
		_Amount = 0;
		_Tier = 0;
		while (_Tier < _Amounts.Length && _Amounts[_Tier] <= _Amount)
			_Tier++;
		_AmountDirty = true;
	}

	public bool accumulateBy(int amount)
	{
		this._Amount += amount;
		bool save = false;

		// One increment can cross several thresholds, e.g. _Tier 1 and _Amount going from 40 to
		// 120 rewards tiers 1 and 2 and leaves _Tier at 3.
		while (_Tier < _Amounts.Length && _Amounts[_Tier] <= _Amount)
		{
			giveRewards(_Tier);
			CRM.sendEvent("achievement", "earned", null, _Conf.Id + "_" + _Tier, (GeneralManager.lastCompletedLevelID + 1).ToString(), null, null);
			_Tier++;
			save = true;
		}
		if (save)
		{
			this.save();
		}
		_AmountDirty = true;
		return save;
	}

	public bool setValueTo(int amount)
	{
		// A value not above the current counter changes nothing and returns false.
		if (_Amount < amount)
		{
			this._Amount = amount;
			bool save = false;
			while (_Tier < _Amounts.Length && _Amounts[_Tier] <= _Amount)
			{
				giveRewards(_Tier);
				CRM.sendEvent("achievement", "earned", null, _Conf.Id + "_" + _Tier, (GeneralManager.lastCompletedLevelID + 1).ToString(), null, null);
				_Tier++;
				save = true;
			} 
			if (save)
			{
				this.save();
			}
			_AmountDirty = true;
			return save;
		}
		return false;
	}

	private void giveRewards(int tier)
	{
		AchievementsPopper p = (AchievementsPopper)GameObject.Instantiate(Resources.Load<AchievementsPopper>(PREFAB));
		p.setReward(_Conf, _Amounts[tier], _Rewards[tier], _Tier);
	}

	public override string ToString()
	{
		// Past the last tier there is no next threshold, so only the amount is shown.
		if (_Tier < _Amounts.Length)
		{
			return _Conf.Id + ": tier-" + _Tier + " -  " + _Amount + "/" + _Amounts[_Tier];
		}
		else
		{
			return _Conf.Id + ": tier-" + _Tier + " -  " + _Amount;
		}
	}
}
