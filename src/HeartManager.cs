/*
 * Tracks the player's hearts, saved in PlayerPrefs as a capacity, the count left and the time the
 * regeneration clock last started. A heart is regained for each whole recharge interval since that
 * time. compact applies those gains lazily whenever the count is queried, and the caller writes
 * the result back. The lazily built singleton loads the saved state, takes away a heart if the app
 * was closed while a game was running, and credits hearts earned while the app was closed;
 * playingStarted and playingEnded set the flag that this check reads.
 */
using System;
using UnityEngine;

public class HeartManager
{
    /// <summary>
    /// Tuning values come from the first TuningManager entry and are read once.
    /// </summary>
    private static readonly int HEART_SLOTS_BEGINNING = com.valnoza.config.generated.Config.Instance.TuningManager.All[0].HeartSlotsBeginning;
    private static readonly int MAX_HEART_SLOTS_ALLOWED = com.valnoza.config.generated.Config.Instance.TuningManager.All[0].HeartSlotsMax;
    private static readonly TimeSpan RECHARGE_INTERVAL = new TimeSpan(0, com.valnoza.config.generated.Config.Instance.TuningManager.All[0].HeartRechargeMins, 0);   

    private int _FullHeartsAmount;
    private static HeartManager _Instance;
    private System.DateTime _LastLost;
    private int _HeartsRemaining;
    public bool _InGame;
    private static int _HeartsGainedWhileAppClosed = 0;


    public HeartManager()
    {
        // A saved capacity above the allowed maximum is cut down to it.
        _FullHeartsAmount = PlayerPrefs.GetInt("player_heart_amount_full", HEART_SLOTS_BEGINNING);
        if (_FullHeartsAmount > MAX_HEART_SLOTS_ALLOWED)
        {
            _FullHeartsAmount = MAX_HEART_SLOTS_ALLOWED;
        }
        bool appClosedDuringGame = PlayerPrefs.GetInt("App_closed_during_game", 0) == 1;
        int hearts = PlayerPrefs.GetInt("player_heart_amount", _FullHeartsAmount);
        System.DateTime dt = getTimeStamp("player_heart_timeStamp");
        if (appClosedDuringGame) //heart would be removed, so it'd be one less until it's refilled.
        {
            // When hearts were full, no clock was running, so the lost heart's clock starts at the
            // time the game was last paused or started.
            if (hearts == _FullHeartsAmount)
            {
                dt = getTimeStamp("App_paused_timestamp");
            }

            hearts--;
            // Passing false writes nothing; the stale in-game flag is cleared below.
            applicationPaused(false);
            PlayerPrefs.SetInt("App_closed_during_game", 0);
        }

        // compact skips the achievement report while _Instance is still null. The count is
        // therefore kept here, and the instance getter reports it after construction.
        _HeartsGainedWhileAppClosed = compact(ref dt, ref hearts);

        _LastLost = dt;
        _HeartsRemaining = hearts;
        saveRemainingHearts(_HeartsRemaining);
        saveLastLost(_LastLost);

    }

    public static HeartManager instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new HeartManager();

                Achievements.instance.accumulateBy("GAIN_HEARTS", null, _HeartsGainedWhileAppClosed);
            }
            return _Instance;
        }
    }

    public int getHeartsRemaining()
    {
        // At capacity, returns the capacity without compacting or saving.
        if (_HeartsRemaining >= _FullHeartsAmount)
        {
            return _FullHeartsAmount;
        }

        if (compact(ref _LastLost, ref _HeartsRemaining) > 0)
        {
            saveRemainingHearts(_HeartsRemaining);
            saveLastLost(_LastLost);
        }

        return _HeartsRemaining;
    }

    public bool isHeartsFull()
    {
        if (compact(ref _LastLost, ref _HeartsRemaining) > 0)
        {
            saveRemainingHearts(_HeartsRemaining);
            saveLastLost(_LastLost);
        }

        return _HeartsRemaining >= _FullHeartsAmount;
    }

    public bool isUsingExtraHearts()
    {
        // True only when extra slots were bought and are in use. With 5 starting slots and
        // capacity 6, having 6 hearts gives true and having 5 gives false.
        return _FullHeartsAmount > HEART_SLOTS_BEGINNING && _HeartsRemaining > HEART_SLOTS_BEGINNING;
    }

    public void playingStarted()
    {
        // Writes the flag and timestamp once per game, and they stay set until playingEnded clears
        // them.
        if (!_InGame)
        {
            PlayerPrefs.SetInt("App_closed_during_game", 1);
            PlayerPrefs.SetString("App_paused_timestamp", System.DateTime.Now.ToBinary().ToString());
            _InGame = true;
        }
    }

    public void playingEnded()
    {
        PlayerPrefs.SetInt("App_closed_during_game", 0);
        _InGame = false;
    }

    public void applicationPaused(bool paused)
    {
        if (paused && _InGame)
        {
            PlayerPrefs.SetString("App_paused_timestamp", System.DateTime.Now.ToBinary().ToString());
        }
    }

    private System.DateTime getTimeStamp(string id)
    {
        // A missing key reads as an empty string and gives the default DateTime, far in the past,
        // so compact refills hearts up to capacity. A bad format is logged and gives the same
        // default.
        string str = string.Empty;
        try
        {
            str = PlayerPrefs.GetString(id);
            if (str == string.Empty)
            {
                return new System.DateTime();
            }
            return System.DateTime.FromBinary(Convert.ToInt64(str));
        }
        catch (FormatException e)
        {
            Debug.LogError(e + "/n ID: " + id + " as String " + str);
        }

        return new System.DateTime();

    }

    public void removeHeart()
    {
        // The clock starts only when the first heart is lost from full; otherwise it keeps running
        // from the earlier time. The count never goes below 0.
        bool first = getHeartsRemaining() == _FullHeartsAmount;
        if (first)
        {
            saveLastLost(System.DateTime.Now);
        }
        saveRemainingHearts(_HeartsRemaining - 1);
    }

    private void saveRemainingHearts(int newAmount)
    {
        // Every change to the count goes through this clamp to the range 0 to capacity and is
        // saved.
        _HeartsRemaining = Mathf.Clamp(newAmount, 0, _FullHeartsAmount);
        PlayerPrefs.SetInt("player_heart_amount", _HeartsRemaining);
    }

    /**
     * Completely refill hearts.  
     * No time is awarded.
     */
    public void fillHearts()
    {
        // Reports only the hearts actually added and leaves the clock as it is.
        Achievements.instance.accumulateBy("GAIN_HEARTS", null, _FullHeartsAmount - _HeartsRemaining);
        saveRemainingHearts(_FullHeartsAmount);
    }

    /**
     * Add a single heart. 
     * Hearts should really be added once a day, so no time is awarded.
     */
    public void addHeart()
    {
        Achievements.instance.accumulateBy("GAIN_HEARTS", null, 1);
        saveRemainingHearts(_HeartsRemaining + 1);
    }

    private void saveLastLost(DateTime when)
    {
        _LastLost = when;
        PlayerPrefs.SetString("player_heart_timeStamp", when.ToBinary().ToString());
    }

    public TimeSpan getTimeUntilNextHeart()
    {
        if (_HeartsRemaining >= _FullHeartsAmount)
        {
            return new TimeSpan();
        }

        if (compact(ref _LastLost, ref _HeartsRemaining) > 0)
        {
            saveRemainingHearts(_HeartsRemaining);
            saveLastLost(_LastLost);
        }

        // With a 30-minute interval and the clock started 10 minutes ago, this gives 20 minutes.
        // Returns zero when the stored count is at capacity.
        return _LastLost - System.DateTime.Now + RECHARGE_INTERVAL;
    }

    public TimeSpan getTimeUntilFullHearts()
    {
        int heartsMissing = _FullHeartsAmount - _HeartsRemaining;
        
        // Adds one interval per missing heart without compacting first. Three missing hearts at 30
        // minutes give the clock time plus 90 minutes, minus now.
        DateTime time = _LastLost;

        while ((heartsMissing = heartsMissing - 1) >= 0)
        {
            time += RECHARGE_INTERVAL;
        }

        return time - System.DateTime.Now;
    }

    public string getTimeRemainingString()
    {
        TimeSpan timeSpan = getTimeUntilNextHeart();
        string h = string.Empty + timeSpan.Hours;
        string m = string.Empty + timeSpan.Minutes;
        string s = string.Empty + timeSpan.Seconds;
        if (timeSpan.Minutes < 10) { m = "0" + m;}
        if (timeSpan.Seconds < 10) { s = "0" + s; }
        // Hours are unpadded and days are ignored: 1 h 5 m 3 s gives 1:05:03, 7 m 9 s gives 07:09,
        // and 9 s gives 00:09.
        if (timeSpan.Hours > 0)
        {
            return h + ":" + m + ":" + s;
        }
        else if (timeSpan.Minutes > 0)
        {
            return m + ":" + s;
        }
        else
        {
            return "00:" + s;
        }
    }

    public bool isRegenerating()
    {
        // True only when the compacted count is at capacity.
        return getHeartsRemaining() >= _FullHeartsAmount;
    }

    private int compact(ref DateTime lastLost, ref int heartsRemaining)
    {
        DateTime now = System.DateTime.Now;
        int heartsReceived = 0;
        // Grants one heart for each full interval that has strictly passed, moving the clock
        // forward by one interval each time and stopping at capacity. With a 30-minute interval, 2
        // of 5 hearts and the clock started 70 minutes ago, two hearts are added and the clock
        // ends 10 minutes ago, leaving 20 minutes until the next heart.
        while (lastLost + RECHARGE_INTERVAL < now && heartsRemaining < _FullHeartsAmount)
        {
            lastLost += RECHARGE_INTERVAL;
            heartsRemaining += 1;
            heartsReceived++;
        }

        if (heartsReceived > 0)
        {
            if (heartsReceived > _FullHeartsAmount)
            {
                heartsReceived = _FullHeartsAmount;
            }
            if (_Instance != null)
            {
                Achievements.instance.accumulateBy("GAIN_HEARTS", null, heartsReceived);
            }
        }

        return heartsReceived;
    }

    #region Cheat

    public void cheatHeartsFull()
    {
        saveRemainingHearts(_FullHeartsAmount);
    }

    public void cheatRoadBlock()
    {
        // Sets a road block for the last completed level that expires 1.5 minutes from now, then
        // opens its popup.
        System.DateTime now = System.DateTime.Now.AddMinutes(1.5);
        PlayerPrefs.SetString("roadBlock_Time_Remaining_" + GeneralManager.lastCompletedLevelID, now.ToBinary().ToString());
        PlayerPrefs.SetInt("roadBlock_Active_" + GeneralManager.lastCompletedLevelID, 1);
        PopupManager.instance.openPopup<RoadBlockPopup>("Popups/RoadBlockPopup");
    }

    public void cheatLostHeart()
    {
        // Backdates the clock by 10 seconds, so the next heart is due 10 seconds short of a full
        // interval.
        saveLastLost(System.DateTime.Now - new TimeSpan(0, 0, 10));
        saveRemainingHearts(_HeartsRemaining - 1);
    }

    #endregion Cheat

    public void addHeartSlot()
    {
        // The capacity stays at the maximum once reached, but addHeart still adds a heart if one
        // is missing.
        _FullHeartsAmount++;
        if (_FullHeartsAmount > MAX_HEART_SLOTS_ALLOWED)
        {
            _FullHeartsAmount = MAX_HEART_SLOTS_ALLOWED;
        }
        PlayerPrefs.SetInt("player_heart_amount_full", _FullHeartsAmount);

        addHeart();
    }

    public bool canBuyHeartSlot()
    {
        return _FullHeartsAmount < MAX_HEART_SLOTS_ALLOWED;
    }
}
