// Stands in for the SinoMoGo SDK's JSON helpers: SinoMoGoJson (MiniJSON style) and SinoMoGoMiniJSON (Hashtable/ArrayList style).
public static class SinoMoGoJson
{
    /// Dictionary<string,object> / List<object> / string / long / double / bool, or null when malformed.
    public static object Deserialize(string json) { return MiniJSON.JsonText.Read(json); }
}

public static class SinoMoGoMiniJSON
{
    public static string jsonEncode(object json) { return MiniJSON.JsonText.Write(json); }

    /// Hashtable / ArrayList / string / double / bool, or null when malformed.
    public static object jsonDecode(string json) { return MiniJSON.JsonText.Read(json, true); }
}
