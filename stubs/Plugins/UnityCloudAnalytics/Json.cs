// Stands in for Unity Cloud Analytics' bundled JSON serializer (UnityEngine.Cloud.Analytics.Json).
namespace UnityEngine.Cloud.Analytics
{
    public static class Json
    {
        public static string Serialize(object obj) { return global::MiniJSON.JsonText.Write(obj); }
    }
}
