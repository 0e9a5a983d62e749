/*
 * Shows a Facebook friends leaderboard for the level about to start. The panel slides in, then
 * picks one of three states: a no-connection message, a Facebook connect prompt, or the score
 * list. Awake finds the labels under children named with _Prefix and hides them. show chooses the
 * state from network access, Facebook init and the player uid. getFriendsHighscore sends a server
 * request whose success callback turns the JSON rows into _Leaderboard and hands it to showScores.
 * The connect button starts a login whose callback either reloads the Map scene or makes the same
 * state choice again. Update steps two Tweeners by hand, and clean must run to unregister the
 * pending server and login callbacks.
 */
using UnityEngine;
using com.valnoza.services.account;
using Facebook;

public class FriendsHighscorePanel : MonoBehaviour
{
	public string _Prefix ;	

	private GameObject _MainObj ;	

	private FacebookButton _FacebookButton ;

	private UILabel _BottomDesc ;

	private UILabel _BottomTitle ;

	private UILabel _LoginProgressLabel ;

	private UILabel _NoDataLabel ;

	private BaseListHorizontal _List ;

	private Vector3 _ShowPos = new Vector3();

	/// <summary>
	/// Start point of animateIn, 590 units below. _ShowPos is taken from the scene position in
	/// Awake.
	/// </summary>
	private Vector3 _HidePos = new Vector3(0,-590,0);

	/// <summary>
	/// Starts empty so showScores can run before any server response. It is replaced only when a
	/// response has at least one row.
	/// </summary>
	private FacebookUser[] _Leaderboard = new FacebookUser[0];

	private Tweener _ListTweener ;

	private Tweener _MainTweener;

	private string _ClickId = string.Empty ;

	private void Awake()
	{
		_ListTweener = new Tweener();
		_MainTweener = new Tweener();
		_MainObj = transform.gameObject ;
		if( _MainObj != null )
		{
			// The position set in the scene is used as the on-screen position.
			_ShowPos = transform.localPosition ;

			// create gui object
			_FacebookButton = new FacebookButton(_Prefix + "Bottom." + _Prefix + "FBConnectButton") ;

			// init and remove all listeners
			_FacebookButton.interactiveObject.removeAllEventListeners() ;
			_FacebookButton.interactiveObject.addEventListener("OnClick",loginOnClick) ;
			_FacebookButton.visible = false ;

			// Bottom desc
			_BottomDesc = _MainObj.transform.FindChild(_Prefix + "BottomDesc").GetComponent<UILabel>();
			
			// set desc object to false
			_BottomDesc.gameObject.SetActive(false);

			// get desc text
			_BottomDesc.text = TextManager.Instance.getText("TID_FB_BUTTON_DESC");

			// Bottom title
			_BottomTitle = _MainObj.transform.FindChild(_Prefix + "BottomTitle").GetComponent<UILabel>();

			// set title object to false
			_BottomTitle.gameObject.SetActive(false);

			// get title text
			_BottomTitle.text = TextManager.Instance.getText("TID_FB_HIGHSCORE_TITLE");

			// Bottom login progress
			_LoginProgressLabel = _MainObj.transform.FindChild(_Prefix + "LoginProgressLabel").GetComponent<UILabel>();
			
			// set login progress object to false
			_LoginProgressLabel.gameObject.SetActive(false);
			
			// get login progress text
			_LoginProgressLabel.text = TextManager.Instance.getText("TID_FB_LOGIN_PROGRESS_MESSAGE");
			_LoginProgressLabel.fontSize = 80;

			//get label for not having level score
			_NoDataLabel = _MainObj.transform.FindChild(_Prefix + "NoData").GetComponent<UILabel>();
			_NoDataLabel.gameObject.SetActive(false);
			_NoDataLabel.text = TextManager.Instance.getText("TID_FB_NO_LEVEL_SCORE_DATA");

			// create list object
			_List = new BaseListHorizontal(_Prefix + "UsersList",transform);
			// disabled before show chain
			_List.rootGameObject.SetActive(false);
		}
		else
		{
			Debug.LogError("Cant Find Main GameObject");
		}
	}

	private void Update()
	{
		// The list tween packs two values into one vector: y is the list's vertical position and z
		// is the panel alpha. One Tweener therefore drives both the slide and the fade started in
		// showScores.
		if( _ListTweener != null && _ListTweener.animating == true && _List != null && _List.rootGameObject != null)
		{
			_ListTweener.update(true) ;	
			Vector3 ll = _List.rootGameObject.transform.localPosition;
			ll.y =  _ListTweener.progression.y ;
			_List.rootGameObject.transform.localPosition = ll ;
			_List.uiPanel.alpha = _ListTweener.progression.z;

		}
		
		if( _MainTweener != null && _MainTweener.animating == true)
		{
			// Drives the slide-in from animateIn and overwrites the whole localPosition each frame
			// while it is animating.
			_MainTweener.update(true) ;
			
			transform.localPosition = _MainTweener.progression;

		}

	}

	/// <summary>
	/// Relies on Awake having created _List.
	/// </summary>
	public void setDepth(int i)
	{
		_List.uiPanel.depth = i;
	}

	/// <summary>
	/// New delegates are built here because C# delegate equality compares target and method, so
	/// they match the ones registered in getFriendsHighscore and loginOnClick. Each row's
	/// FriendScoreButton is cleaned first, then the row, then the list itself.
	/// </summary>
	public void clean()
	{
		HandleServerRequestsHTTP.tryRemoveCallback( new HandleServerRequestsHTTP.Callback(getTopScoreSuccess) ) ;
		HandleServerRequestsHTTP.tryRemoveCallback( new HandleServerRequestsHTTP.Callback(getTopScoreError) ) ;

		FacebookConnectHandler.cancelLoginCallback( new FacebookConnectHandler.CallBack(facebookReadyLogin)) ;
		if( _List != null )
		{
			for (int i = 0 ; i < _List.list.Count ; i++)
			{
				_List.list[i].gameObject.GetComponent<FriendScoreButton>().clean() ;
				_List.list[i].clean() ;
			}
			_List.clean() ;
		}
	}

	/// <summary>
	/// The 0.5 second ease starts at _HidePos. show runs 0.4 seconds later, sets _ShowPos directly,
	/// and then chooses what to display.
	/// </summary>
	public void animateIn()
	{
		_MainTweener.easeFromTo(_HidePos, _ShowPos , 0.5f, Easing.BackEaseOut );
		
		Invoke("show",0.4f);
		
	}
	
	public void show()
	{
		transform.localPosition = _ShowPos ;
	
		if( HandleServerRequestsHTTP.NetworkAccess == false || FacebookConnectHandler.isInit == false ) // no net to connect to facebook
		{
			showNoConnection();
			return ;
		}
	
		// A non-empty player uid leads to a score fetch; an empty one shows the connect prompt.
		if( GeneralManager.getPlayerUid() != string.Empty )
		{
			getFriendsHighscore();
		}
		else
		{
			showNoLogin();
		}
	}
	
	private void loginOnClick(IBaseEvent baseEvent = null)
	{
		// TutorialManager.handleButton gates the click; when it returns false nothing happens.
		if (TutorialManager.handleButton("FBLogin"))
		{
		
			// Hides the prompt before login so the progress label is the only thing visible while
			// waiting for facebookReadyLogin.
			lockDownForLoginMode();
			
			// start login
			FacebookConnectHandler.login(facebookReadyLogin);
			
		}
	}
	
	private void lockDownForLoginMode()
	{
		// show progress text
		_FacebookButton.visible = false;
		_BottomDesc.gameObject.SetActive(false);
		_BottomTitle.gameObject.SetActive(false);
		_LoginProgressLabel.gameObject.SetActive(true);
	}
	
	private void showLoginError()
	{
		// show error text
		_FacebookButton.visible = false;
		_BottomDesc.gameObject.SetActive(false);
		_BottomTitle.gameObject.SetActive(false);
		_LoginProgressLabel.text = TextManager.Instance.getText("TID_FB_LOGIN_PROGRESS_ERROR");
		_LoginProgressLabel.gameObject.SetActive(true);
	}

	private void showNoConnection()
	{
		// show error text
		_FacebookButton.visible = false;
		_BottomDesc.gameObject.SetActive(false);
		_BottomTitle.gameObject.SetActive(false);
		_LoginProgressLabel.text = TextManager.Instance.getText("TID_FRIEND_BAR_NO_CONNECTION");
		_LoginProgressLabel.gameObject.SetActive(true);
	}	
	
	private void showNoLogin()
	{
		// show facebook connect
		_FacebookButton.visible = true;
		_BottomDesc.gameObject.SetActive(true);
		_BottomTitle.gameObject.SetActive(true);
		_LoginProgressLabel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Fills the list from _Leaderboard and switches the bottom area to either the title or the
	/// no-data label.
	/// </summary>
	private void showScores()
	{
		if( _List.rootGameObject == null )
		{
			return ;	
		}
	
		bool allowHearts = true ;
		
		_List.rootGameObject.SetActive(true);
		
		// The list starts 10 units above its current position with z at 0 and eases down with z
		// rising to 1, which Update applies as alpha.
		Vector3 from =_List.rootGameObject.transform.localPosition;
		from.y = from.y + 10;
		from.z = 0;
		
		Vector3 to =_List.rootGameObject.transform.localPosition;
		to.z = 1;
		_ListTweener.easeFromTo(from, to, 1f, Easing.BackEaseOut);
		
		if(FacebookConnectHandler.isInit && FacebookConnectHandler.hasActiveSession && HandleServerRequestsHTTP.NetworkAccess)
		{
			allowHearts = true ;
		}
		
		FriendScoreButton fb = null;
		// Each entry gets one FacebookListUser prefab instance. The player's own entry, matched by
		// Facebook id, gets no heart and no click listener. Other entries get the heart state and
		// friendClickedHandler.
		for( int i = 0 ; i < _Leaderboard.Length ; i++)
		{
			fb = _List.addInstantiate("Prefabs/FacebookListUser").gameObject.GetComponent<FriendScoreButton>();
			fb.name = "FacebookListUser"+i;
			if( fb != null )
			{
				fb.setImage( _Leaderboard[i].getPictureUrl(100) , -1);

				fb.firstName = _Leaderboard[i].getShortName(10);
				fb.score = _Leaderboard[i].score+string.Empty  ;
				// n0 formats with group separators and no decimals, so 12345 becomes 12,345 under
				// an English culture.
				fb.position = _Leaderboard[i].position.ToString("n0");

				if( _Leaderboard[i].facebookId == GeneralManager.getPlayerFBId()	)
				{
					fb.showHeartIcon( false );
				}
				else
				{
					fb.showHeartIcon(allowHearts) ;
					fb.interactiveObject.addEventListener("OnClick",friendClickedHandler);
				}
				// friendClickedHandler reads this id back from the clicked object.
				fb.interactiveObject.stringId = _Leaderboard[i].facebookId ;
			}
		}
		
		// Scrolls back to the start of the list.
		_List.uiScrollView.SetDragAmount(0, 0, false);

		// With fewer than three rows the list cannot be dragged; two friends, for example, leave
		// scrolling disabled.
		if( _Leaderboard.Length < 3 )
		{
			_List.uiScrollView.enabled = false ;
		}
		
		// An empty leaderboard shows the no-data label instead of the title. This also covers a
		// response that had no rows.
		if(_Leaderboard.Length < 1 )
		{
			_NoDataLabel.gameObject.SetActive(true);
			_BottomTitle.gameObject.SetActive(false);
		}
		else
		{
			_BottomTitle.gameObject.SetActive(true);
		}

		_FacebookButton.visible = false;
		_BottomDesc.gameObject.SetActive(false);
		_LoginProgressLabel.gameObject.SetActive(false);
	}

	private void friendClickedHandler(IBaseEvent baseEvent = null)
	{
		
		if (TutorialManager.handleButton("FBFriend"))
		{
		
			// This is the Facebook id stored on the row in showScores; an empty id sends nothing.
			_ClickId = baseEvent.target.GetComponent<InteractiveObject>().stringId ;
			
			if( _ClickId != string.Empty  )
			{
				
				// The request targets only the clicked friend, and friendsList is set to the same
				// one-element array.
				string[] flist = new string[] { _ClickId };
				FacebookConnectHandler.friendsList = flist;
				FacebookConnectHandler.startHeartRequest(flist, heartsRequestDone );
			}
		
		}
	}
	
	private void heartsRequestDone(FBResult response)
	{
	}

	private void facebookReadyLogin()
	{
		// If login leaves an active session while the Map scene is loaded, the whole scene is
		// reloaded instead of scores being fetched here.
		if(FacebookConnectHandler.hasActiveSession == true && Application.loadedLevelName == "Map")
		{
			SceneLoader.reloadScene();
		}
		else{
			// Any state other than the three listed leaves the panel in login mode.
			switch(FacebookConnectHandler.LastState)
			{
			case FacebookConnectHandler.State.SESSION_ACTIVE:
				// ready to retrieve scores
				getFriendsHighscore();
				break;
			case FacebookConnectHandler.State.NONE:
				// user still not accepting
				showNoLogin();
				break ;
			case FacebookConnectHandler.State.ERROR:
				// error
				showLoginError();
				break ;
			}
		}
	}

	private void getFriendsHighscore()
	{
		// Checked again because this method is also reached from the login callback, not only from
		// show.
		if( HandleServerRequestsHTTP.NetworkAccess == false )
		{
			showNoConnection();
			return ;
		}
		
		// Without a uid no request is sent and the panel stays as it is.
		if( GeneralManager.getPlayerUid() != string.Empty )
		{
			GetTopScoresAtLevelRequest service = new GetTopScoresAtLevelRequest(GeneralManager.getPlayerUid(),GeneralManager.instance.levelIDToStart);
			HandleServerRequestsHTTP.sendRequest(service,getTopScoreSuccess,getTopScoreError);
		}
	}

	private void getTopScoreSuccess(com.valnoza.services.ServiceResponse response)
	{
		Debug.Log("getTopScoreSuccess");
		
		// A response of another type, or one with zero rows, leaves _Leaderboard as it was, and
		// showScores still runs.
		GetTopScoresAtLevelResponse res = response as GetTopScoresAtLevelResponse;
		
		
		if( res != null )
		{	
			
			if( res._Leaderboard.Count > 0 )
			{
						
				_Leaderboard = new FacebookUser[res._Leaderboard.Count];
				
				for( int i = 0 ; i < res._Leaderboard.Count ; i++ )
				{
					FacebookUser fb = new FacebookUser();
					// Each row is read by key, and score and position are parsed as integers.
					fb.facebookId = res._Leaderboard[i]["fb_id"].Value;
					fb.facebookFirstName =res._Leaderboard[i]["fb_first_name"].Value ;
					fb.score = res._Leaderboard[i]["score"].AsInt  ;
					fb.position = res._Leaderboard[i]["position"].AsInt;
					_Leaderboard[i] = fb ;
				}
			}
		}
		
		showScores();
	}
	
	private void getTopScoreError(com.valnoza.services.ServiceResponse response)
	{
		Debug.LogError("getTopScoreError");
		
		// A failed score request reuses the login error text.
		showLoginError();
		
		return ;
	}
	
	public GameObject getButton()
	{
		return _FacebookButton.gameObject ;	
	}


}
