// Stands in for the Facebook Unity SDK (FB, FBResult, FbDebug and the Facebook delegates): sign-in is not available, every call answers with an error.
using System.Collections.Generic;
using Facebook;
using UnityEngine;

namespace Facebook
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate(FBResult result);
    public enum HttpMethod { GET }
}

public static class FB
{
    const string NOT_AVAILABLE = "Facebook is not available in this build";

    /// The app id setting, readable without Init; ServerConfig picks the server by it.
    public static string AppId { get; set; } = "YOUR_FB_APP_ID_DEV";
    public static string UserId { get { return ""; } }
    public static string AccessToken { get { return ""; } }
    public static bool IsLoggedIn { get { return false; } }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
    {
        FbDebug.Log("FB.Init: app id " + AppId);
        if (onInitComplete != null) onInitComplete();
    }

    public static void Login(string scope, FacebookDelegate callback = null) { Answer("Login", callback); }

    public static void Logout() { }

    public static void API(string query, HttpMethod method, FacebookDelegate callback = null) { Answer("API " + query, callback); }

    public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients,
                                  string data, string title, FacebookDelegate callback = null)
    {
        Answer("AppRequest", callback);
    }

    static void Answer(string what, FacebookDelegate callback)
    {
        FbDebug.Log("FB." + what + ": " + NOT_AVAILABLE);
        if (callback != null) callback(new FBResult("{\"error\":{\"message\":\"" + NOT_AVAILABLE + "\"}}", NOT_AVAILABLE));
    }
}

public class FBResult
{
    internal FBResult(string text, string error) { Text = text; Error = error; }

    /// null on success.
    public string Error { get; private set; }
    public string Text { get; private set; }
}

public static class FbDebug
{
    public static void Log(string msg) { Debug.Log(msg); }
}
