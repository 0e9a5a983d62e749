using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using com.valnoza.services.account;
using com.valnoza.services;
using SimpleJSON;

/* Notes:
 * To send POST data to a server using WWW, simply pass the data as a byte[] in the postData parameter of the WWW constructor. 
 * This method is designed to send FORM data to a PHP script - the postData byte[] can be created using a WWWForm object.
 */

public class HandleServerRequestsHTTP : MonoBehaviour
{
    /// ----------------------------- Networking Constants -------------------------------

	private const bool	CHECK_HEADERS	=	true;
	private const bool 	CHECK_SIGNATURE = 	false;
	
    private const string KEY_MESSAGE_TYPE_ID 	= "msg_type_id";
    private const string KEY_DEVICE_VERSION 	= "device_version";		//still exists on server
    private const string KEY_JSON_PAYLOAD 		= "json_payload";
    private const string KEY_SIG 				= "sig";
	private const string KEY_VERSION			= "version";

	private const string HEADER_KEY_STATUS		= "HTTPSTATUSCODE";	
	private const string HEADER_KEY_MESSAGE_TYPE_ID = "MSG_TYPE_ID";
	private const string HEADER_KEY_VERSION			= "VERSION";
	private const string HEADER_KEY_SIG				= "SIG";
	private const string HEADER_CONTENT_ENCODING	= "CONTENT-ENCODING";
    //------------------------------------------------------------------------------------
    //--------------------------- Networking Config --------------------------------------
	
	/// <summary>
	/// The Network Object HandleServerRequestsHTTP in the MainMenu. Only reason it exisits is to use Unitys Coroutines
	/// </summary>
    private static HandleServerRequestsHTTP _Instance;

	/// <summary>
	/// Server endpoint. Initialized from build server vars.
	/// </summary>
	public	static string 		_ServerURL 	= String.Empty;
    private static string 		_Url 		= String.Empty;
    private static string 		_Password 	= String.Empty;
    public static int 			_Port 		= 0;
	
	/// <summary>
	/// HTTP Corutines send count.
	/// </summary>
	private static int _CorutineCounter = 0;

    /// <summary>
    /// The static sendRequest starts coroutines through _Instance, so this object must have run
    /// Awake before the first request. If several exist, the last one to wake is used.
    /// </summary>
    void Awake ()
    {
        _Instance = this;
    }

    //	/* Testcase!*/
	[ContextMenu("Send Test Call")]
 	public void sendTestCall()
    {
        TestTakesTimeRequest testCall = new TestTakesTimeRequest();
        // Sends without the player password, so the signature is computed with an empty password.
        sendRequest(testCall, null, null, false);
    }
	
	/// <summary>
	/// A client request to the server. An optional Callback object is needed when the return value has to be processed by the client.
	/// </summary>
	/// <param name="request">Some request.</param>
	/// <param name="successCallback">The response "callback" object. May be null</param>
	/// <param name="errorCallback">The error "callback" object. May be null</param>
	/// <param name="usePassword">If set to <c>true</c> use password.</param>
    public static void sendRequest(ServiceRequest request, Callback successCallback, Callback errorCallback, bool usePassword = true)
    {
        // A null request gets the error callback with a null response, and no network check is
        // made.
        if (request == null)
        {
			Debug.LogError("HandleServerRequestsHTTP: ERROR, Given request is NULL");
            InvokeErrorCallback(request, errorCallback, null);
            return;
        }

        // The password is a static shared by all requests. It is set here right before signing.
        if (usePassword)
        {
            _Password = GeneralManager.getPlayerPassword();
        }
        else
        {
            _Password = String.Empty;
        }


        // When offline, the error callback runs synchronously, before sendRequest returns.
        if (!NetworkAccess)
        {
			Debug.Log("HandleServerRequestsHTTP: No network connection, could not send request with type: " + request);
            InvokeErrorCallback(request, errorCallback, null);
        }
        else
        {
			_ServerURL = ServerConfig.SERVER_HOST;
			_Port      = ServerConfig.SERVER_PORT;
			_Instance.handleRequest(request, successCallback, errorCallback);
        }
    }
	
	/// <summary>
	/// Sends the actual request. Builds and constructes the form, signs, etc
	/// </summary>
	/// <param name="request">ServiceRequest.</param>
	/// <param name="successCallback">Success callback.</param>
	/// <param name="errorCallback">Error callback.</param>
    private void handleRequest(ServiceRequest request, Callback successCallback, Callback errorCallback)
    {
		/*Build request and json payload*/

        JSONClass json = new JSONClass();
        request.WriteTo(json);
        string jsonPayload = json.ToString();
        // The signature covers the message type, password and this exact payload string,
        // lowercased. The payload field must carry the same string unchanged.
        string sig = request.CalculateSignatureString(request.MessageType, _Password, jsonPayload).ToLower();

		/*Build full URL endpoint for request*/
		_Url = _ServerURL;
		
		/*Build HTTP-Form*/
        WWWForm form	= new WWWForm();
        form.AddField(KEY_MESSAGE_TYPE_ID, request.MessageType.ToString());
        form.AddField(KEY_JSON_PAYLOAD, jsonPayload);
        form.AddField(KEY_SIG, sig);
		form.AddField(KEY_VERSION, GeneralManager.getVersionString());

        Debug.Log("HandleServerRequestsHTTP: Trying To Send Request: " + request.Name + " Type:  " + request.MessageType  + " To URL: " + _Url + " with payload: " + jsonPayload + " sig: " + sig+ " version: " + GeneralManager.getVersionString());
        // StartCoroutine runs the coroutine up to its first yield before returning. The WWW is
        // therefore built from _Url while it still holds this request's value.
        StartCoroutine(sendHTTPRequest(request, form, successCallback, errorCallback));
    }
	
	/// <summary>
	/// The Corutine that invokes the WWW call and keeps the callbacks.
	/// </summary>
	/// <param name="request">ServiceRequest.</param>
	/// <param name="form">contructed WWWForm</param>
	/// <param name="successCallback">Success callback.</param>
	/// <param name="errorCallback">Error callback.</param>
    private IEnumerator sendHTTPRequest(ServiceRequest request, WWWForm form, Callback successCallback, Callback errorCallback)
    {
		// isBusy reads this counter. It is decremented on both the timeout path and the response
		// path.
		_CorutineCounter ++; 
		
		/*variable declarations*/
		float timer = 0;
		// No extra request headers are added, so the WWW is sent with an empty header dictionary.
		Dictionary<string, string> headers = new Dictionary<string, string>();
		WWW www;
		
		/* Setup request*/
		if (form == null)
			www = new WWW(_Url, null, headers);
		else
			www= new WWW(_Url, form.data, headers);
		
		/*send request*/
		if (Debug.isDebugBuild)
		{
			foreach (KeyValuePair<string, string> entry in headers)
			   Debug.Log("HandleServerRequestsHTTP: Send Headers, Key: " + entry.Key + " Value: " + entry.Value);
		}
		
		timer = 0;
		// The timer advances by Time.fixedDeltaTime per yielded frame, not by real time. With
		// 0.02, the 10-second limit is about 500 frames: roughly 8.3 seconds at 60 fps or 16.7 at
		// 30 fps.
		while(timer <= 10f)
		{
			if (!www.isDone)
				yield return 0;
			else
				break;
			
			timer += Time.fixedDeltaTime;
		}
		
		// On timeout, the URL and password are reset and the error callback gets a null response.
		if (!www.isDone)
		{
			Debug.LogError("HandleServerRequestsHTTP: ERROR HTTP Timeout " + 10f + " to URL: " + www.url);
			resetState();
			InvokeErrorCallback(request, errorCallback, null);
			www = null;
		} else
		{
			/*Success general status code*/
			string headerStatusString = string.Empty;
			// If the header is absent, 200 stays. If it is present but not a number, TryParse sets
			// 0, which still passes isRequestStatusOk because 0 is below 300.
			int    statusCode = 200; //Default ok
			
			if (!www.responseHeaders.TryGetValue(HEADER_KEY_STATUS, out headerStatusString) || !int.TryParse(headerStatusString, out statusCode))
			{
				Debug.LogWarning("HandleServerRequestsHTTP: Response Header Missing: HTTPSTATUSCODE");
			}
			
			if (!isRequestStatusOk(request.MessageType, statusCode))
            {
				InvokeErrorCallback(request, errorCallback, null);
            }
			/*Failure check*/
			else if (!String.IsNullOrEmpty(www.error))
			{
				if (request != null)
				{
					Debug.Log("HandleServerRequestsHTTP: ERROR " + www.error + " for request: " + request.Name);
					Debug.Log("HandleServerRequestsHTTP: Time in seconds: " + timer);
				} else{
					Debug.LogWarning("_REQUEST IS NULL @ REQUEST 187");
				}
	            InvokeErrorCallback(request, errorCallback, null);
			}
            else
            {
				if (Debug.isDebugBuild)
				{
					foreach (KeyValuePair<string, string> entry in www.responseHeaders)
					   Debug.Log("HandleServerRequestsHTTP: Headers Key: " + entry.Key + " Value: " + entry.Value);

					Debug.Log("HandleServerRequestsHTTP: Json: " + www.text);
					Debug.Log("HandleServerRequestsHTTP: Bytes: " + www.bytesDownloaded);
					Debug.Log("HandleServerRequestsHTTP: Time in seconds: " + timer);
				}
                // Reached only when the status is accepted and WWW reports no error.
                handleResponse(www, request, successCallback, errorCallback);   
            }
		}

		// Shared state is cleared on every path so that isBusy and the next request start fresh.
		request = null;
		_Url 	= String.Empty;
		form	= null;
		www 	= null;
		_CorutineCounter--;
		yield break;
    }
	
	/// <summary>
	/// Codes below 300 are accepted, including 0. A code of 300 or above is rejected, except 418. A
	/// 418 marks the client old and shows the popup, yet the response is still parsed.
	/// </summary>
	private bool isRequestStatusOk(int messageType, int code)
	{
		if(code == 200)
		{
			return true;
		}
		else if(code == 418) // Client old HTTP Code
		{
			GeneralManager.markClientOld();
			GeneralManager.showOldClientPopup();
			return true;
		}
		else if(messageType == 3 && code == 204) //Force retrieve Level statuses
		{
			return true;
		}

		return code < 300;
	}

    /// ------------------------------------------------------------------------------------
    /// ------------------------ Networking Responses --------------------------------------
    //Callback handling for server communication
    private void handleResponse(WWW www, ServiceRequest request, Callback successCallback, Callback errorCallback)
	{
		bool   headerInvalid 	= false;
		string text		   		= String.Empty;
		string utilityString   	= String.Empty;
		int msgInt				= 0;
		
        if (www == null)
        {
			Debug.LogError("HandleServerRequestsHTTP: ERROR www null !!");
            InvokeErrorCallback(request, errorCallback, null);
            return;
        }
		
		/// Extract and check HEADER CONTENT
			
		//msg_type_id
		if (www.responseHeaders.TryGetValue(HEADER_KEY_MESSAGE_TYPE_ID, out utilityString))
		{
			msgInt   = Int32.Parse(utilityString);
		}
		else
		{
			Debug.LogError("HandleServerRequestsHTTP: Response Header Missing: msg_type_id");
			headerInvalid = true;
		}
		
		//device_version
		utilityString = String.Empty;
		// Only the presence of the version and signature headers is required. Their values are not
		// read, but a missing one blocks parsing.
		if (www.responseHeaders.TryGetValue(HEADER_KEY_VERSION, out utilityString))
		{}
		else
		{
			Debug.LogError("HandleServerRequestsHTTP: Response Header Missing: device_version");
			headerInvalid = true;
		}
		
        //sig
		utilityString = String.Empty;
		if (www.responseHeaders.TryGetValue(HEADER_KEY_SIG, out utilityString))
	    { }
		else
		{
			Debug.LogError("HandleServerRequestsHTTP: Response Header Missing: sig");
			headerInvalid = true;
		}
		
		//content encoding
		utilityString = String.Empty;
		if (www.responseHeaders.TryGetValue(HEADER_CONTENT_ENCODING, out utilityString))
		{
			Debug.Log("CONTENT-ENCODING : " + utilityString);
			if(utilityString == "gzip")
			{
				Debug.LogError("Data from server is comressed. Currently client cant accept compressed data on Android");
				text = www.text;
			}
			else
			{
				text = www.text;
			}
		}
		
		text = www.text;
		ServiceResponse rspn = null;
		
		//only parse the response when all required headers are present
		if(!headerInvalid)
		{
			if (request != null)
			{
				String statusHeader ;
				if (!www.responseHeaders.TryGetValue(HEADER_KEY_STATUS, out statusHeader)) statusHeader = string.Empty;
				
				// An empty body is expected only with status 204. Otherwise it is logged, but
				// parsing still proceeds.
				if ((www.text == null || www.text == string.Empty) && statusHeader != "204")
                {
                    Debug.LogError("HandleServerRequestsHTTP: ERROR in Response or Still Compressed: www.text for request: " + request.Name);
                }
				else
				{
					Debug.Log("HandleServerRequestsHTTP: Handling Response: " + text + " for request: " + request.Name);
				}
			}

			JSONNode jsonObj = JSON.Parse(text);
            // The parser is chosen by the response's message type header, not by the request's
            // type.
            switch (msgInt)
			{
			    case 4:
			        rspn = GetConfigResponse.ParseJson(jsonObj);
			        break;
			    case 2:
                    rspn = FacebookConnectResponse.ParseJson(jsonObj);
			        break;
			    case 8:
                    rspn = GetFriendsOnMapResponse.ParseJson(jsonObj);
			        break;
			    case 12:
                    rspn = GetTopScoresAtLevelResponse.ParseJson(jsonObj);
			        break;
			    case 6:
                    rspn = SetLevelInfoResponse.ParseJson(jsonObj);
			        break;
			    case 16:
                    rspn = GetInboxReponse.ParseJson(jsonObj);
			        break;
			    case 10:
                    rspn = SendItemReponse.ParseJson(jsonObj);
			        break;

			    case 14:
			        rspn = UpdateAndGetAccountInfoResponse.ParseJson(jsonObj);
			        break;

			    case 20:
                    rspn = GetInboxSizeReponse.ParseJson(jsonObj);
			        break;
			    case 18:
                    rspn = UsedItemReponse.ParseJson(jsonObj);
			        break;

			    case 102:
                    rspn = TestTakesTimeReponse.ParseJson(jsonObj);
			        break;
                case 104:
                    rspn = GetServerTimeResponse.ParseJson(jsonObj);
                    break;
			    case 24:
                    rspn = ValidateAndTrackPaymentResponse.ParseJson(jsonObj);
			        break;

				// Type 105 returns without calling either callback.
				case 105:
			        return;
			    case 0:
			        // Type 0 leaves rspn null, so the error callback runs.
			        Debug.LogError("ERROR FROM SERVER: RECEIVED ERROR MSG 0");
			        break;
			    default:
			        // An unknown type throws here. The message names request.MessageType, not the
			        // received type.
			        throw new NotImplementedException("Unrecognized response message: " + request.MessageType);
			}
		}
		
		
        //package
		if (rspn != null)
		{
            InvokeSuccessCallback(request, successCallback, rspn);
		}
        else
        {
            // Only reached when rspn is null, so the error callback always receives null here.
            InvokeErrorCallback(request, errorCallback, rspn);
        }

	}
    /// ------------------------------------------------------------------------------------


    /// --------------------------- Auxilary Methods ---------------------------------------------
    public static void resetState()
    {
        _Url = string.Empty;
        _Password = string.Empty;
    }
    
    /// <summary>
    /// Exceptions thrown by callbacks are logged as warnings and swallowed. A throwing callback
    /// therefore cannot stop the coroutine's cleanup.
    /// </summary>
    private static void InvokeErrorCallback(ServiceRequest request, Callback errorCallback, ServiceResponse response)
    {
        try
        {
            if (errorCallback != null)
            {
                errorCallback(response);
                errorCallback = null;
            }
            else if (request != null)
            {
                Debug.Log("Request Error Callback Call Dismissed For Request Id: " + request.MessageType);
            }
        }
            
        catch (Exception e)
        {
            Debug.LogWarning("Catched Exception in InvokeErrorCallBack: " + e);
        }
    }

    private static void InvokeSuccessCallback(ServiceRequest request, Callback successCallback, ServiceResponse response)
    {

        try
        {
            if (successCallback != null)
            {
                successCallback(response);
            }
            else if (request != null)
            {
                Debug.Log("Request Success Callback Call Dismissed For Request Id: " + request.MessageType);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Catched Exception in InvokeSuccessCallback " + e);
        }
    }
	
	/// <summary>
	/// Remove a client callback for the case that a process should not be assigned to a client. Not used atm!
	/// </summary>
	/// <returns><c>true</c>, if remove callback was far as we know, <c>false</c> otherwise.</returns>
	/// <param name="call">Call.</param>
	public static bool tryRemoveCallback(Callback call)
	{
		// Always returns true. No callback is held here to remove.
		return true;
	}

	/// <summary>
	/// deprecated @ wont use
	/// </summary>
	/// <returns><c>true</c>, if busy was ised, <c>false</c> otherwise.</returns>
	public static bool isBusy()
	{
		// True while any send coroutine has started and not yet finished.
		return _CorutineCounter > 0;
	}
	
	/// <summary>
	/// Is a network connection available?
	/// 
	/// Did experiment on iOS - when Network turned off, gets "Reachable Via Carrier Data Network", on Android gets "Reachable Via Wifi"(incl. at least some 
	/// data meassurements, maybe mobile network also counts as Wifi on Android)
	/// 
	/// Apparently, reachability is really really really slow on Android (like minutes) while it takes seconds on iOS
	/// </summary>
    public static bool NetworkAccess
    {
        get
        {
            NetworkReachability reach = Application.internetReachability;
			// Only NotReachable counts as offline. Carrier or local network reachability counts as
			// access even if the server cannot be reached.
			if (reach != NetworkReachability.NotReachable) return true;
			
            return false;
        }
    }
	
	// Callback referenced by ServiceResponse and usage for outgoing requests
	public delegate void Callback(ServiceResponse response=null);
    /// ------------------------------------------------------------------------------------

}
