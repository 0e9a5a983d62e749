using UnityEngine;
using System.Collections;
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;


using SimpleJSON;

[ExecuteInEditMode]
public class httpTester : MonoBehaviour {
	
	public string _Url = string.Empty;
	private WWWForm form;
	
	[ContextMenu("SEND")]
	private void test()
	{
		load("https://dev.gameserver.example/match/base");	
	}
	
	public void load(string url)
	{
		_Url = url;
		// The URL is unescaped before the empty check, so an escaped address is sent in decoded
		// form.
		_Url = WWW.UnEscapeURL(_Url);
		Debug.Log("Trying to load URL: " + _Url);
		if (!string.IsNullOrEmpty(_Url))
		{
			form = new WWWForm();
			SimpleJSON.JSONClass jsonNode= new JSONClass();
			jsonNode["fb_id"] = "testfb0" ;
			jsonNode["fb_first_name"] = "lalala";
			jsonNode["fb_profile_img_url"] = "lalalalalalala";
			
			form.AddField("type", 1.ToString());
			form.AddField("message", jsonNode.ToString());
			form.AddField("sig", "YOUR_REQUEST_SIGNATURE");
			
			
			Debug.Log("Node: " + jsonNode.ToString());
			Debug.Log("Form: " + form.ToString());
			
			// This replaces the callback for the whole process, not only for this request.
			System.Net.ServicePointManager.ServerCertificateValidationCallback = @ValidateServerCertificate;
			StartCoroutine(load());
		}
		else
		{
			Debug.LogError("ERROR: Cant Start Loading URL Empty");
		}
	}
	
	private IEnumerator load()
	{
   		WWW www = new WWW(_Url, form);
		yield return www;
	
		// check for errors
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("WWW ERROR: " + www.error);
		}
		else
		{
			Debug.Log("WWW Response: " + www.text);		
			Debug.Log("WWW Bytes: " + www.bytesDownloaded);		
		}
	}
	
	/// <summary>
	/// Accepts a certificate only when no SSL policy error is reported, and logs the public key of
	/// the accepted certificate.
	/// </summary>
	public static bool ValidateServerCertificate(System.Object sender,X509Certificate certificate, X509Chain chain,System.Net.Security.SslPolicyErrors sslPolicyErrors)
	{
		if (sslPolicyErrors != System.Net.Security.SslPolicyErrors.None)
		{
		    Debug.LogError("Certificate Error " + sslPolicyErrors);
			return false;
		}
		Debug.Log("Certificate FINE: " + certificate.GetPublicKeyString());
		    return true;
	}
}
