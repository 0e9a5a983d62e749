// Stands in for the Facebook SDK's bundled MiniJSON (Facebook.MiniJSON.Json).
namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json) { return global::MiniJSON.JsonText.Read(json); }
        public static string Serialize(object obj) { return global::MiniJSON.JsonText.Write(obj); }
    }
}
