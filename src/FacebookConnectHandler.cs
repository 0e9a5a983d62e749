/*
 * Wraps the Facebook SDK for the game: starting the SDK, logging in and out, opening app-request
 * dialogs for lives, invites and keys, loading friends, and linking the Facebook session to a
 * game-server account. Connection progress is kept in LastState, which init and login advance, and
 * which becomes SESSION_ACTIVE only after the game server answers successfully in
 * updateServerSuccess. Both paths end in contactGameServer, reached after a permissions check on
 * init or directly from the login callback. Each kind of pending callback has a single static slot
 * that its completion handler invokes and clears, so only one request of each kind is tracked at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Facebook;
using com.valnoza.services;
using com.valnoza.services.account;

public struct FacebookConnectHandler
{
	/// <summary>
	/// Signature for the parameterless completion callbacks kept in the static slots below.
	/// </summary>
	public delegate void CallBack();
	
	/// <summary>
	/// Permission scope asked for by login; the strings after it are Graph API paths passed to
	/// FB.API.
	/// </summary>
	private const string FACEBOOK_SCOPE = "public_profile,user_friends";
	private const string FACEBOOK_PERMISSIONS_REQUEST = "me?fields=permissions";
	private const string FACEBOOK_FRIENDS_REQUEST_2_0 = "v2.0/me?fields=friends.limit(50)";
	private const string FACEBOOK_FRIENDS_INVITABLE_REQUEST_2_0 = "v2.1/me?fields=invitable_friends";
	private const string FACEBOOK_FRIENDS_50_REQUEST_2_2 = "me/friends?fields=id,first_name&limit=50";
	
	/// <summary>
	/// NONE is idle or reset, SESSION_TEST is set by init, LOGIN_TEST by login, SESSION_ACTIVE only
	/// by a successful server update, and ERROR by a failed login or server call.
	/// </summary>
	public enum State : int
	{
		NONE = 0,
		LOGIN_TEST,
		SESSION_TEST,
		SESSION_ACTIVE,
		ERROR,
	};
	
	public static State LastState = State.NONE;
	public static bool isSending = false;
	
	/// <summary>
	/// A new call that sets one of these slots overwrites any callback still pending there.
	/// </summary>
	private static CallBack _InitCallback = null;
	private static CallBack _LoginCallback = null;	
	private static CallBack _FriendsLoadedCallback = null;		
	private static FacebookDelegate _50FriendsLoadedCallback = null;		
	
	private static FacebookDelegate _FacebookInviteDone = null;	
	private static FacebookDelegate _FacebookHeartRequestDone = null;	
	private static FacebookDelegate _FacebookKeyRequestDone = null;	
	
	private static string[] _FriendsList = null;
	private static string[] _InvitableFriendsList = null;
	/// <summary>
	/// Set once OnInitComplete runs; login, logout and every FB.API call here do nothing until
	/// then.
	/// </summary>
	private static bool _init = false;	
	
	public static string LAST_RESPONSE = string.Empty;
	
	/// <summary>
	/// Set just before each FB.AppRequest and cleared in that request's callback; while it is true
	/// the start*Request and startInvite methods return at once, so only one request dialog is open
	/// at a time.
	/// </summary>
	private static bool _NativeDialogOpen = false;
	public static void resetNativeDialogFlag()
	{
		_NativeDialogOpen = false;
	}
	
	/// <summary>
	/// Returns true only when it actually starts FB.Init. A call on the China Android build,
	/// without network, or while LastState is not NONE returns false and keeps any earlier
	/// callback.
	/// </summary>
	public static bool init(CallBack callback = null)
	{
		if(!GeneralManager.isBuildAndroidChina())
		{
			if(HandleServerRequestsHTTP.NetworkAccess == true)
			{
				if(LastState == State.NONE)
				{
					LastState = State.SESSION_TEST;
					_InitCallback = callback;
					FB.Init(OnInitComplete, OnHideUnity);
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// When not yet initialised or offline this returns silently and the callback is never invoked;
	/// otherwise the outcome arrives in FBLoginCallback.
	/// </summary>
	public static void login(CallBack callback = null)
	{
		if(_init == true && HandleServerRequestsHTTP.NetworkAccess == true)
		{
			
			LastState = State.LOGIN_TEST;
			_LoginCallback = callback;
			FB.Login(FACEBOOK_SCOPE,FBLoginCallback);
		}
	}
	
	public static void logout()
	{
		if(_init == true)
		{
			LastState = State.NONE;
			FB.Logout();
			Debug.Log("FB Log Out");
			if(GeneralManager.instance != null)
			{
				GeneralManager.instance.dispatch(new GameEvent("FacebookConnectLogout", null, null));
			}
		}
	}
	/// <summary>
	/// Clears the slot only when the same delegate is passed, so one caller cannot drop a callback
	/// registered by another.
	/// </summary>
	public static void cancelLoginCallback( FacebookConnectHandler.CallBack callback )
	{
		if( _LoginCallback != null && callback != null && _LoginCallback == callback )
		{
			_LoginCallback = null;
		}
	}
	
	/// <summary>
	/// If any guard fails the method returns without calling doneCallback. An empty ids array is
	/// turned into null, so the dialog offers recipients through the app_users filter instead of an
	/// empty list.
	/// </summary>
	public static void startHeartRequest(string[] ids, FacebookDelegate doneCallback)
	{
		Debug.Log("HeartsRequest Started");
		if(isInit == true && hasActiveSession == true && HandleServerRequestsHTTP.NetworkAccess == true && _NativeDialogOpen == false)
		{
			_FacebookHeartRequestDone = doneCallback;
			List<object> filters = new List<object>();
			filters.Add("app_users");
			if(ids != null && ids.Length < 1)
				ids = null;
			string requestTitle = TextManager.Instance.getText("TID_FB_HEART_REQUEST_TITLE");
			string requestMessage = TextManager.Instance.getText("TID_FB_HEART_REQUEST_MESSAGE");
			_NativeDialogOpen = true;
			// The heart request, the invite and the key request pass the data strings "1", "4" and
			// "3" respectively.
			FB.AppRequest(requestMessage,ids,filters,null,null,1+string.Empty,requestTitle,facebookHeartRequestCallback);	
		}	
	}
	
	/// <summary>
	/// The dialog flag is cleared first, whatever the outcome. On success the response JSON is
	/// checked for "cancelled"; otherwise, when the player has a uid and "to" lists recipients,
	/// that node goes to the game server. doneCallback receives the raw result in every case.
	/// </summary>
	private static void facebookHeartRequestCallback(FBResult result) 
	{
		_NativeDialogOpen = false;
		if (result.Error != null) 
		{
			CRM.sendEvent("gameplay", "send_request", "failed", "request_lives", (GeneralManager.lastCompletedLevelID+1).ToString());
			Debug.LogError ("Facebook HeartsRequest Error: " + result.Error);
		} 
		else 
		{
			Debug.Log ("Facebook HeartsRequest: " + result.Text);
			SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse(result.Text);
			
			if(node["cancelled"].AsBool)
			{
				CRM.sendEvent("gameplay", "send_request", "cancel", "request_lives", (GeneralManager.lastCompletedLevelID+1).ToString());
			}
			else
			{
				if(GeneralManager.getPlayerUid() != string.Empty)
				{
					if(node["to"].Count > 0)
					{
						node = node["to"];
						sendHeartRequestTo(node);
					}
				}
			}
		}
		if(_FacebookHeartRequestDone != null)
		{
			_FacebookHeartRequestDone(result);
			_FacebookHeartRequestDone = null;
		}
	}
	
	/// <summary>
	/// Builds an item request with type 1; sendHeartsTo uses type 0. The "attempt" event is logged
	/// right after dispatch, and the success or error handler logs the outcome.
	/// </summary>
	public static void sendHeartRequestTo(SimpleJSON.JSONNode data)
	{
		SendItemRequest request = new SendItemRequest( GeneralManager.getPlayerUid(), data, 1 );
		HandleServerRequestsHTTP.sendRequest(request, sendHeartRequestSuccess, sendHeartRequestError, true );
		
		CRM.sendEvent("gameplay", "send_request", "attempt", "request_lives", (GeneralManager.lastCompletedLevelID+1).ToString());
	}
	
	public static void sendHeartsTo(SimpleJSON.JSONNode data)
	{
		SendItemRequest request = new SendItemRequest( GeneralManager.getPlayerUid(), data, 0 );
		HandleServerRequestsHTTP.sendRequest(request, sendHeartSuccess, sendHeartError, true );
		
		CRM.sendEvent("gameplay", "send_gift", "attempt", "gift_lives", (GeneralManager.lastCompletedLevelID+1).ToString());
	}
	
	private static void sendHeartSuccess (ServiceResponse response)
	{
		CRM.sendEvent("gameplay", "send_gift", "completed", "gift_lives", (GeneralManager.lastCompletedLevelID+1).ToString());
	}
	
	private	static void sendHeartError(ServiceResponse response)
	{
		CRM.sendEvent("gameplay", "send_gift", "failed", "gift_lives", (GeneralManager.lastCompletedLevelID+1).ToString());
	}
	
	// Invite Code
	public static void startInvite(string[] ids, FacebookDelegate doneCallback)
	{
		// Same guards as startHeartRequest, but no filter list is passed. The "attempt" event is
		// logged before the dialog opens, not after the player sends.
		Debug.Log("Invite Started");
		if(isInit == true && hasActiveSession == true && HandleServerRequestsHTTP.NetworkAccess == true && _NativeDialogOpen == false)
		{
			_FacebookInviteDone = doneCallback;
			List<object> filters = new List<object>();
			
			if(ids != null && ids.Length < 1)
				ids = null;
			
			CRM.sendEvent("gameplay", "send_invite", "attempt", "invite", (GeneralManager.lastCompletedLevelID+1).ToString());
			
			string requestTitle = TextManager.Instance.getText("TID_FB_INVITE_TITLE");
			string requestMessage = TextManager.Instance.getText("TID_FB_INVITE_MESSAGE");
			_NativeDialogOpen = true;
			FB.AppRequest(requestMessage,ids,null,null,null,4+string.Empty, requestTitle, facebookInviteCallback);	
		}	
	}
	
	
	/// <summary>
	/// Same handling as facebookHeartRequestCallback, except that no server call is made; the
	/// "completed" event carries the number of recipients in "to".
	/// </summary>
	private static void facebookInviteCallback(FBResult result) {
		_NativeDialogOpen = false;
		if (result.Error != null) 
		{
			Debug.LogError ("Facebook Invite Error: " + result.Error);
			CRM.sendEvent("gameplay", "send_invite", "failed", "invite", (GeneralManager.lastCompletedLevelID+1).ToString());
		} 
		else 
		{
			Debug.Log("Facebook Invite: " + result.Text);
			SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse(result.Text);
			
			if(node["cancelled"].AsBool)
			{
				CRM.sendEvent("gameplay", "send_invite", "cancel", "invite", (GeneralManager.lastCompletedLevelID+1).ToString());
			}
			else
			{
				if(GeneralManager.getPlayerUid() != string.Empty)
				{
					if(node["to"].Count > 0)
					{
						CRM.sendEvent("gameplay", "send_invite", "completed", "invite", (GeneralManager.lastCompletedLevelID+1).ToString(), null, new string[]{"InviteCount", node["to"].Count.ToString()});
					}
					
				}
			}
		}
		
		if(_FacebookInviteDone != null)
		{
			_FacebookInviteDone(result);
			_FacebookInviteDone = null;
		}
	}
	
	private static void sendHeartRequestSuccess(ServiceResponse response)
	{
		CRM.sendEvent("gameplay", "send_request", "completed", "request_lives", (GeneralManager.lastCompletedLevelID+1).ToString());
	}
	
	private	static void sendHeartRequestError(ServiceResponse response)
	{
		CRM.sendEvent("gameplay", "send_request", "failed", "request_lives", (GeneralManager.lastCompletedLevelID+1).ToString());
	}
		
	
	/// <summary>
	/// Unlike the heart request and the invite, an empty ids array is passed through unchanged
	/// here.
	/// </summary>
	public static void startKeyRequest(string[] ids, FacebookDelegate doneCallback)
	{
		Debug.Log("KeysRequest Started");
		if(isInit == true && hasActiveSession == true && HandleServerRequestsHTTP.NetworkAccess == true && _NativeDialogOpen == false)
		{
			_FacebookKeyRequestDone = doneCallback;
			List<object> filters = new List<object>();
			filters.Add("app_users");
			string requestTitle = TextManager.Instance.getText("TID_FB_KEY_REQUEST_TITLE");
			string requestMessage = TextManager.Instance.getText("TID_FB_KEY_REQUEST_MESSAGE");
			_NativeDialogOpen = true;
			FB.AppRequest(requestMessage,ids,filters,null,null,3+string.Empty,requestTitle, facebookKeyRequestCallback);	
		}	
	}
	
	/// <summary>
	/// Only clears the dialog flag and forwards the result; no tracking and no server call.
	/// </summary>
	private static void facebookKeyRequestCallback(FBResult result) 
	{
		_NativeDialogOpen = false;
		if(_FacebookKeyRequestDone != null)
		{
			_FacebookKeyRequestDone(result);
			_FacebookKeyRequestDone = null;
		}
	}
	
	private static void OnHideUnity (bool isGameShown) 
	{
		Debug.Log("Is game showing? " + isGameShown);
	}
	
	/// <summary>
	/// With a stored player uid, the permissions check follows and then leads to contactGameServer;
	/// without one the state drops back to NONE. The init callback runs before the asynchronous
	/// permissions request answers, so it cannot rely on hasActiveSession yet.
	/// </summary>
	private static void OnInitComplete() 
	{
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		_init = true;
		
		if(GeneralManager.getPlayerUid() != string.Empty)
		{
			checkPermissions();
		}
		else
		{
			LastState = State.NONE;
		}
		
		if(_InitCallback != null)
		{
			_InitCallback();
			_InitCallback = null;
		}
    }
	
	private static void checkPermissions()
	{
		// Offline, no request is sent and LastState stays SESSION_TEST.
		if(_init == true && HandleServerRequestsHTTP.NetworkAccess == true)
		{	
			FB.API(FACEBOOK_PERMISSIONS_REQUEST,HttpMethod.GET,checkPermissionsComplete);		
		}
	}
	
	public static void getAppFriendsList(CallBack callback)
	{
			
		if(_init == true && HandleServerRequestsHTTP.NetworkAccess == true)
		{
			_FriendsLoadedCallback = callback;			
			FB.API(FACEBOOK_FRIENDS_REQUEST_2_0,HttpMethod.GET,getFriendsListComplete);		
		}
		
	}
	
	/// <summary>
	/// The raw FBResult goes to the callback unparsed, including error results.
	/// </summary>
	public static void get50Friends(FacebookDelegate callback)
	{
			
		if(_init == true && HandleServerRequestsHTTP.NetworkAccess == true)
		{
			_50FriendsLoadedCallback = callback;			
			FB.API(FACEBOOK_FRIENDS_50_REQUEST_2_2,HttpMethod.GET,get50FriendsComplete);		
		}
		
	}
		
	/// <summary>
	/// Takes no callback; on success the ids it loads are handed to startInvite.
	/// </summary>
	public static void getInvitableFriendsList()
	{
			
		if(_init == true && HandleServerRequestsHTTP.NetworkAccess == true)
		{		
			FB.API(FACEBOOK_FRIENDS_INVITABLE_REQUEST_2_0,HttpMethod.GET,getInvitableFriendsListComplete);		
		}
		
	}
	
	public static string[] friendsList
	{
		get
		{
			return _FriendsList; 
		}
		set
		{
			_FriendsList = value;
		}
	}
	
	/// <summary>
	/// For friendsList {"1","2"} this yields ["1", "2"] with each id quoted.
	/// </summary>
	public static string friendsListAsJsonArray
	{
		get
		{			
			return "[\"" +string.Join("\", \"", friendsList) +"\"]";
		}
	}
	
	/// <summary>
	/// On an SDK error or a missing friends.data node, _FriendsList stays unchanged and the stored
	/// callback is neither called nor cleared. Otherwise the list is rebuilt from the "id" of each
	/// entry.
	/// </summary>
	private static void getFriendsListComplete(FBResult result)
	{
		if (result.Error != null)
		{
			Debug.Log("Facebook: Could Not Get Friends List");
			
		}
		else
		{
			Debug.Log("Facebook: Friends Loaded");	
			
			if(result != null && result.Text != string.Empty)
			{
				SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse(result.Text);
				if(node["friends"] != null && node["friends"]["data"] != null)
				{				
					Debug.Log("Facebook: Friends: " + node["friends"]["data"].ToString());						
					int count = node["friends"]["data"].Count;
					_FriendsList = new string[count];
					for(int i = 0; i < count; i++)
					{
						_FriendsList[i] = node["friends"]["data"][i]["id"].Value;						
					}
										
					_FriendsLoadedCallback();
					_FriendsLoadedCallback = null;						
				}
				else
				{
					Debug.Log("Error In Friends Json Parse");	
				}
			}
		}		
	}
	
	private static void get50FriendsComplete(FBResult result)
	{
		_50FriendsLoadedCallback(result);
		_50FriendsLoadedCallback = null;						
	}
	
	
	private static void getInvitableFriendsListComplete(FBResult result)
	{
		if (result.Error != null)
		{
			Debug.Log("Facebook: Could Not Get Friends List");
			
		}
		else
		{
			Debug.Log("Facebook: Friends Loaded");
			
			
			if(result != null && result.Text != string.Empty)
			{
				SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse(result.Text);
				if(node["friends"] != null && node["friends"]["data"] != null)
				{				
					Debug.Log("Facebook: Friends: " + node["friends"]["data"].ToString());						
					int count = node["friends"]["data"].Count;
					_InvitableFriendsList = new string[count];
					for(int i = 0; i < count; i++)
					{
						_InvitableFriendsList[i] = node["friends"]["data"][i]["id"].Value;						
					}
					
					// Reuses whatever callback the last startInvite stored, and goes through the
					// same session and dialog guards.
					startInvite(_InvitableFriendsList, _FacebookInviteDone);		
				}
				else
				{
					Debug.Log("Error In Friends Json Parse");	
				}
			}
			
		}		
	}
	
	/// <summary>
	/// Any error resets the state to NONE; success goes on to link the account with the game
	/// server.
	/// </summary>
	private static void checkPermissionsComplete(FBResult result)
	{
		if (result.Error != null)
		{
			LastState = State.NONE;
		}
		else
		{
			contactGameServer();
		}
	}
	
	/// <summary>
	/// Branches: an SDK error, a player cancel (with the failure popup shown once), a login while
	/// no scene is loading that goes on to the server, or a login during scene loading that is
	/// dropped. Each branch except the server path runs the login callback itself.
	/// </summary>
	private static void FBLoginCallback(FBResult result) 
	{
		if (result.Error != null ) 
		{			
			LastState = State.ERROR;			
			Debug.Log("Facebook Error Response:\n" + result.Error);
			// logout resets LastState to NONE, so the state after this branch is NONE and
			// listeners receive the logout event.
			logout();
			CallLoginCallback();
		}
        else if (!FB.IsLoggedIn) 
		{
			LastState = State.NONE;
            Debug.Log("Facebook Login cancelled by Player");
			if(PopupManager.instance.getOpenPopupOfType<FailedToConnectPopup>() == null) {
            	PopupManager.instance.openPopup<FailedToConnectPopup>("Popups/FailedToFacebookConnectPopup");
			}
			CallLoginCallback();
        } 
        else if (!SceneLoader.loading) 
		{
			// The login callback runs later, from updateServerSuccess or updateServerError.
			contactGameServer();
		}
		else
		{
			LastState = State.NONE;
			CallLoginCallback();
		}	
	}
	
	public static bool hasActiveSession
	{
		get { return (LastState == State.SESSION_ACTIVE); }
	}
	
	/// <summary>
	/// True while init or login is waiting on the SDK or the server.
	/// </summary>
	public static bool tryingToConnect
	{
		get { return (LastState == State.SESSION_TEST || LastState == State.LOGIN_TEST); }
	}
	public static bool isInit
	{
		get { return _init; }
	}
	
	///LOGIN
	
	private static void contactGameServer()
	{
		// The array holds one score per completed level index, e.g. lastCompletedLevelID 5 sends
		// scores for levels 0-5; with no level completed (-1) it is empty.
		int numLvls = GeneralManager.lastCompletedLevelID;
		int laenge = numLvls + 1;
		if(laenge < 0)
		{
			laenge = 0;
		}
		int[] scores = new int[laenge];
		
		if(numLvls > -1)
		{
			for(int i = 0; i <= GeneralManager.lastCompletedLevelID; i++)
			{
				scores[i] = GeneralManager.getLevelHighScore(i);			
			}
		}
		
		// A known account whose stored Facebook id matches the logged-in user is updated by uid
		// and token; any other case sends a connect request built from the token alone.
		if(GeneralManager.getPlayerUid() != string.Empty && GeneralManager.getPlayerFBId() != string.Empty && GeneralManager.getPlayerFBId() == FB.UserId)
		{
			UpdateAndGetAccountInfoRequest request = new UpdateAndGetAccountInfoRequest( GeneralManager.getPlayerUid(), FB.AccessToken, scores );
			HandleServerRequestsHTTP.sendRequest(request, updateServerSuccess, updateServerError, true );
		}
		else
		{
			// When the device last used a different Facebook id, no local scores are sent;
			// updateServerSuccess resets progression in the same case.
			if(GeneralManager.getOldPlayerFBId() != string.Empty && GeneralManager.getOldPlayerFBId() != FB.UserId)
			{
				scores = new int[0];
			}
			FacebookConnectRequest request = new FacebookConnectRequest( FB.AccessToken, scores );
			HandleServerRequestsHTTP.sendRequest(request, updateServerSuccess, updateServerError, false );
		}
	}
	
	/// <summary>
	/// The achievement counts every success. A connect response stores the new uid, password and
	/// Facebook id, resetting progression first if the account changed, and then loads the server's
	/// level data. An update response only loads the level data. Any response type then makes the
	/// session active and runs the login callback.
	/// </summary>
	private static void updateServerSuccess(ServiceResponse response)
	{
		Achievements.instance.accumulateBy("CONNECT_FB",null,1);
		if(response is FacebookConnectResponse)
		{
			Debug.Log("Facebook: First Login and Connect Success");
			FacebookConnectResponse r = response as FacebookConnectResponse;
			if(r != null && r.uid != string.Empty && r.password != string.Empty )
			{
				if(GeneralManager.getOldPlayerFBId() != string.Empty && GeneralManager.getOldPlayerFBId() != FB.UserId)
				{
					GeneralManager.resetPlayerProgression();
				}
				
				GeneralManager.setPlayerUid(r.uid);
				GeneralManager.setPlayerPassword(r.password);
				GeneralManager.setPlayerFBId(FB.UserId);
				
				GeneralManager.saveProgressionFromServer( r.levelsNode );		
			}
		}
		else if(response is UpdateAndGetAccountInfoResponse)
		{
			Debug.Log("Facebook: Update Account Success");
			UpdateAndGetAccountInfoResponse r = response as UpdateAndGetAccountInfoResponse;
			if(r != null)
			{
				GeneralManager.saveProgressionFromServer( r.levelsNode );			
			}
			Debug.Log("saveProgressionFromServer");
		}
		LastState = State.SESSION_ACTIVE;
		
		if(GeneralManager.instance != null)
		{
			GeneralManager.startInboxTimedCalls();
			GeneralManager.instance.dispatch(new GameEvent("FacebookConnectLogin", null, null));
		}
		
		CallLoginCallback();
	}
	
	/// <summary>
	/// The failure popup is opened only if it has not been shown yet; after that, a no-connection
	/// notice is shown instead.
	/// </summary>
	private	static void updateServerError(ServiceResponse response)
	{
		Debug.Log("updateServerError");
		if(FailedToConnectPopup.alreadyShown)
		{
			NoConnectionPopper.show(0, 1f);
		}
		else
		{
        	PopupManager.instance.openPopup<FailedToConnectPopup>("Popups/FailedToFacebookConnectPopup");
		}
        
		LastState = State.ERROR;
		CallLoginCallback();
	}
	
	
	/// <summary>
	/// Runs the login callback at most once per registration by clearing the slot after the call.
	/// </summary>
	private static void CallLoginCallback()
	{
		if(_LoginCallback != null)
		{
			_LoginCallback();
			_LoginCallback = null;
		}
	}
}
