// Stands in for the SinoMoGo Countly analytics SDK: events are counted and printed.
using System.Collections.Generic;
using UnityEngine;

public static class SinoMoGoCountly
{
    static readonly Dictionary<string, int> _Counts = new Dictionary<string, int>();

    public static void recordEvent(string key)
    {
        int n;
        _Counts.TryGetValue(key, out n);
        _Counts[key] = ++n;
        Debug.Log("SinoMoGoCountly: event " + key + " (#" + n + ")");
    }
}
