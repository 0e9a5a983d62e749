/*
 * Holds every configured achievement behind a lazily created shared instance, grouped into lists
 * keyed by entry type joined to parameter. Progress calls look up that key and forward the amount
 * to each achievement in the list. If any of them earned a tier, saveAll writes every dirty
 * counter.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.valnoza.config.generated;

public class Achievements
{
	#region Statics
	private static Achievements _Instance;
	#endregion

	#region Fields
	/// <summary>
	/// Entries with the same Type and Parameter share one list and receive the same updates.
	/// </summary>
	private Dictionary<string, List<Achievement>> _Achievements;
	#endregion

	#region TypeConsts
	public const string TYPE_LEVEL_PROGRESS = "LEVEL_PROGRESS";
	public const string TYPE_COLLECT = "COLLECT";
	public const string TYPE_DO_CHORUS = "DO_CHORUS";
	public const string TYPE_GAIN_HEARTS = "GAIN_HEARTS";
	public const string TYPE_DEFEAT_BOSS = "DEFEAT_BOSS";
	public const string TYPE_STASH_COINS = "STASH_COINS";
	public const string TYPE_USE_CONSUMABLE = "USE_CONSUMABLE";
	public const string TYPE_CONNECT_FB = "CONNECT_FB";
	public const string TYPE_LEAD_FRIENDS = "LEAD_FRIENDS";
	#endregion

	#region Constructors
	public Achievements()
	{
		_Achievements = new Dictionary<string, List<Achievement>>();
		foreach (AchievementsEntry entry in Config.Instance.AchievementsManager.All)
		{
			List<Achievement> lst = null;
			// Type and parameter are joined with nothing between, so callers must pass the same
			// strings as the config to hit the key.
			if (!_Achievements.TryGetValue(entry.Type + entry.Parameter, out lst))
			{
				lst = new List<Achievement>();
				_Achievements.Add(entry.Type + entry.Parameter, lst);
			}
			Achievement a = new Achievement(entry);
			lst.Add(a);
		}
	}
	#endregion

	#region Instance
	public static Achievements instance
	{
		get
		{
			// First access builds every achievement from Config.Instance and PlayerPrefs, so
			// config must be available by then.
			if (_Instance == null)
			{
				_Instance = new Achievements();
			}

			return _Instance;
		}
	}
	#endregion

	public void accumulateBy(string type, string parameter, int amount)
	{
		// Zero or negative amounts are ignored, and a key with no achievements does nothing.
		if (amount > 0)
		{
			bool save = false;

			List<Achievement> v = null;
			if (_Achievements.TryGetValue(type + parameter, out v))
			{
				for (int x = 0; x < v.Count; x++)
				{
					// The call sits left of || so every achievement is updated even after one has
					// returned true.
					save = v[x].accumulateBy(amount) || save;
				}
			}
			if (save)
			{
				saveAll();
			}
		}
	}

	public void trySetToValue(string type, string parameter, int amount)
	{
		// Each achievement keeps the larger of its counter and amount, so this takes absolute
		// totals, not increments.
		if (amount > 0)
		{
			bool save = false;

			List<Achievement> v = null;
			if (_Achievements.TryGetValue(type + parameter, out v))
			{
				for (int x = 0; x < v.Count; x++)
				{
					save = v[x].setValueTo(amount) || save;
				}
			}
			if (save)
			{
				saveAll();
			}
		}
	}

	private void print()
	{
		foreach (KeyValuePair<string, List<Achievement>> kvp in _Achievements)
		{
			foreach (Achievement a in kvp.Value)
			{
				Debug.Log(a.ToString());
			}
		}
	}

	public void saveAll()
	{
		foreach (KeyValuePair<string, List<Achievement>> kvp in _Achievements)
		{
			foreach (Achievement a in kvp.Value)
			{
				a.save();
			}
		}
	}

	public void update()
	{
		AchievementsPopper.update();
	}
}
