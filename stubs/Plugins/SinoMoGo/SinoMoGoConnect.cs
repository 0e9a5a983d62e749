// Stands in for the SinoMoGo share SDK (SinoMoGoConnect, SNSType): a share is answered like a device, by a ShareResult message.
using UnityEngine;

public enum SNSType { ALL }

public static class SinoMoGoConnect
{
    static bool _Inited;

    public static void init()
    {
        _Inited = true;
        Debug.Log("SinoMoGoConnect: init");
    }

    public static void destroy()
    {
        _Inited = false;
        Debug.Log("SinoMoGoConnect: destroy");
    }

    /// GameObject "SinomogoConnectManager" gets ShareResult({"SHARE_FLAG":true,"SHARE_TYPE":"<type>"}).
    public static void shareAction(string text, byte[] image, SNSType type, string url)
    {
        Debug.Log("SinoMoGoConnect: share to " + type + (_Inited ? "" : " (not inited)") + ": \"" + text + "\" " + url +
                  (image != null ? " with a " + image.Length + "-byte image" : ""));
        string json = "{\"SHARE_FLAG\":true,\"SHARE_TYPE\":" + MiniJSON.JsonText.Quote(type.ToString()) + "}";
        GameObject manager = GameObject.Find("SinomogoConnectManager");
        if (manager == null)
            Debug.LogWarning("SinoMoGoConnect: no SinomogoConnectManager to answer");
        else
            manager.SendMessage("ShareResult", json);
    }
}
