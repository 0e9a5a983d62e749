// Stands in for the Java side of the SinoMoGo pay plug-in (com.smartions.sinomogo.pay.plugin.SinoMoGoPayPlugin), reached through the Android bridge.
using System;
using UnityEngine;

/// Every pay call is answered unpaid (PAY_FLAG FAIL) by the message a device sends:
/// GameObject "SinomogoPayManager" gets PayResult({"PAY_FLAG":..,"PRODUCT_ID":..,"COUNT":..}).
/// Only a test's own call to answerNextPayWith changes the answer, for the next pay call only.
[AndroidJavaStandIn("com.smartions.sinomogo.pay.plugin.SinoMoGoPayPlugin")]
public class SinoMoGoPayPlugin
{
    static SinoMoGoPayPlugin _Instance;
    static string _NextFlag;

    bool _Inited;

    public static SinoMoGoPayPlugin instance()
    {
        return _Instance ?? (_Instance = new SinoMoGoPayPlugin());
    }

    /// Test hook: the next pay call answers with flag (SUCCESS, CANCEL or FAIL).
    public static void answerNextPayWith(string flag)
    {
        if (flag != "SUCCESS" && flag != "CANCEL" && flag != "FAIL")
            throw new ArgumentException("PAY_FLAG must be SUCCESS, CANCEL or FAIL: " + flag);
        _NextFlag = flag;
    }

    public void init()
    {
        _Inited = true;
        Debug.Log("SinoMoGoPayPlugin: init");
    }

    public void pay(string productId, int count)
    {
        string flag = _NextFlag ?? "FAIL";
        _NextFlag = null;
        string json = "{\"PAY_FLAG\":\"" + flag + "\",\"PRODUCT_ID\":" + MiniJSON.JsonText.Quote(productId ?? "") + ",\"COUNT\":" + count + "}";
        Debug.Log("SinoMoGoPayPlugin: pay " + productId + " x" + count + (_Inited ? "" : " (not inited)") + " -> " + json);
        GameObject manager = GameObject.Find("SinomogoPayManager");
        if (manager == null)
            Debug.LogWarning("SinoMoGoPayPlugin: no SinomogoPayManager to answer");
        else
            manager.SendMessage("PayResult", json);
    }

    public void destroy()
    {
        _Inited = false;
        Debug.Log("SinoMoGoPayPlugin: destroy");
    }
}
