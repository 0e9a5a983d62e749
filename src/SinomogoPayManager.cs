using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Routes the SinoMoGo pay plug-in's answers for China builds. It sits on the persistent boot-scene
/// object "SinomogoPayManager", to which the plug-in sends PayResult with
/// {"PAY_FLAG":"SUCCESS"|"CANCEL"|"FAIL","PRODUCT_ID":id,"COUNT":n}, and dispatches the matching
/// event to Payments. The events carry the product id and count as data.
/// </summary>
public class SinomogoPayManager : EventDispatcher
{
	public const string PURCHASE_COMPLETE = "SinomogoPayManager_PurchaseComplete";
	public const string PURCHASE_CANCELLED = "SinomogoPayManager_PurchaseCancelled";
	public const string PURCHASE_FAILED = "SinomogoPayManager_PurchaseFailed";

	public static SinomogoPayManager instance;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Anything but SUCCESS or CANCEL, an unreadable answer included, counts as a failed purchase.
	/// </summary>
	void PayResult(string json)
	{
		Debug.Log("SinomogoPayManager: Result: " + json);

		IDictionary result = null;
		try
		{
			result = SinoMoGoJson.Deserialize(json) as IDictionary;
		}
		catch (Exception e)
		{
			Debug.LogError("SinomogoPayManager: unreadable result: " + e.Message);
		}

		string flag = string.Empty;
		List<string> data = new List<string>();
		if (result != null)
		{
			flag = Convert.ToString(result["PAY_FLAG"]);
			data.Add(Convert.ToString(result["PRODUCT_ID"]));
			data.Add(Convert.ToString(result["COUNT"]));
		}

		string type = PURCHASE_FAILED;
		if (flag == "SUCCESS")
			type = PURCHASE_COMPLETE;
		else if (flag == "CANCEL")
			type = PURCHASE_CANCELLED;

		dispatch(new BaseEvent(type, null, data));
	}
}
