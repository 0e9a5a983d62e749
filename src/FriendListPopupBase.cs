/*
 * Base popup that lists the player's Facebook friends with per-friend checkboxes and a select-all
 * toggle, or a message and a connect button when network or the Facebook session is missing.
 * initBG builds everything hidden, then updatePopup checks both conditions. With nothing missing,
 * it requests friends or reuses them, and friendsLoaded parses the reply and fills the scroll
 * list. The friend array and the requested flag are static, so the first successful load is reused
 * by every later instance. A login started from the connect button reloads the scene when on the
 * Map scene.
 */
using UnityEngine;
using SimpleJSON;
using Facebook;


public class FriendListPopupBase : PopupBase 
{
	/// <summary>
	/// Bit flags OR-ed into _Errors; with both set the value is 3.
	/// </summary>
	private const int BIT_NO_FB = 1;
	private const int BIT_NO_NEWTWORK = 2;

	protected int _Errors = 0;
	protected UILabel _NoConnectionLabel;
	protected UILabel _SelectAllLabel;
	protected FacebookButton _FacebookButton;
	protected UIScrollView _Scroll;
	protected InviteFriendItem[] _FriendItems;
	protected UIToggle _AllToggle;
	protected BaseListVertical _List;
	protected static FacebookUser[] _Friends;
	protected static bool _FriendsRequested = false;
	protected TextButton _ActionButton;
	
	#region Popup overrides
	protected override void initBG()
	{
		base.initBG();

		_TitleLabel.text = TextManager.Instance.getText("TID_POPUP_INVITE_FB_TITLE");
		
		_NoConnectionLabel = transform.FindChild("NoConnectionLabel").GetComponent<UILabel>();
		_NoConnectionLabel.text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_NO_CONNECTION");
		_NoConnectionLabel.enabled = false;

		_FacebookButton = new FacebookButton(gameObject.name + ".FBConnectButton", false);
		_FacebookButton.interactiveObject.removeAllEventListeners();
		_FacebookButton.interactiveObject.addEventListener("OnClick",facebookConnectClicked);
		_FacebookButton.setActive(false);
		
		_List = new BaseListVertical("InboxList",transform);
		_List.uiPanel.depth = _Panel.depth+1;
		_Scroll = _List.rootGameObject.GetComponent<UIScrollView>();
		_Scroll.gameObject.SetActive(false);

		_AllToggle = transform.FindChild("CheckBox").GetComponent<UIToggle>();
		_AllToggle.gameObject.SetActive(false);
		_SelectAllLabel = _AllToggle.transform.FindChild("Label").GetComponent<UILabel>();
		_SelectAllLabel.text = TextManager.Instance.getText("TID_SELECT_ALL");

		_ActionButton = new TextButton(gameObject.name + ".ActionButton", string.Empty,false);

		updatePopup(true);
	}

	/// <summary>
	/// Acts only when forced or when the error bits differ from _Errors. Network loss takes
	/// priority: with both bits set (3), the label shows connection lost and the connect button
	/// stays hidden.
	/// </summary>
	private void updatePopup(bool force)
	{
		int newErrors = 0;

		newErrors |= HandleServerRequestsHTTP.NetworkAccess ? 0 : BIT_NO_NEWTWORK;
		
		newErrors |= FacebookConnectHandler.hasActiveSession?0:BIT_NO_FB;

		if(force || newErrors != _Errors)
		{
			if(newErrors == 0)// no errors so far
			{
				if(!_FriendsRequested)
				{
					getFriends();
				}
				else
				{
					// Friends were already requested, so the list is built from the cached array
					// without a new request.
					friendsLoaded(null);
				}
				_FacebookButton.setActive(false);
			}
			else
			{
				//show
				_AllToggle.gameObject.SetActive(false);
				_NoConnectionLabel.enabled = true;

				if((newErrors & BIT_NO_NEWTWORK) != 0)
				{
					_NoConnectionLabel.text = TextManager.Instance.getText("TID_DESC_CONNECTION_LOST");
					_FacebookButton.setActive(false);
				}
				else if((newErrors & BIT_NO_FB) != 0)
				{
					_NoConnectionLabel.text = TextManager.Instance.getText("TID_FB_NOT_LOGGED_IN");
					_FacebookButton.setActive(true);
				}

				_Errors = newErrors;
			}
		}
	}

	protected virtual void getFriends()
	{
		_FriendsRequested = true;
		if(_Friends == null)
		{
			FacebookConnectHandler.get50Friends(friendsLoaded);
		}
		else
			friendsLoaded(null);
	}
	
	/// <summary>
	/// Called with a Facebook reply, or with null to reuse the cache. Parsing happens only when no
	/// cached array exists; each entry of the reply's data array becomes one FacebookUser.
	/// </summary>
	protected void friendsLoaded(FBResult result)
	{
		if(_Friends == null)
		{
			if(result == null || result.Error != null)
			{
				_NoConnectionLabel.enabled = true;
			}	else
			{
				if(result != null && result.Text != string.Empty)
				{
					JSONNode userJson = JSONNode.Parse(result.Text)["data"];
					if(userJson != null)
					{
						_Friends = new FacebookUser[userJson.Count];
						for(int i = 0; i < _Friends.Length; i++)
						{
							_Friends[i] = new FacebookUser(userJson[i]);
						}
					}
					else
						Debug.Log("Error In Friends Json Parse");
				}
			}
		}

		// Still no friends: a failed real reply clears the requested flag so the next getFriends
		// asks again, while a null call leaves the flag untouched.
		if(_Friends == null)
		{
			if(result != null)
				_FriendsRequested = false;
			return;
		}
		
		_AllToggle.gameObject.SetActive(true);
		_Scroll.gameObject.SetActive(true);
		
		_FriendItems = new InviteFriendItem[_Friends.Length];

		InviteFriendItem temp = null;
		for(int i = 0; i < _Friends.Length; i++)
		{
			temp = _List.addInstantiate("Prefabs/InviteFriendItem",1).gameObject.GetComponent<InviteFriendItem>();
			
			temp.name = "FacebookListUser" + i;
			
			if(temp != null)
			{
				temp.setUser(_Friends[i]);
			}
			_FriendItems[i] = temp;
		}
		
		_Scroll.ResetPosition();
		_List.uiScrollView.SetDragAmount(0,0,false);
		
		// Lists of zero to two friends get no scrolling.
		if(_Friends.Length < 3){
			_List.uiScrollView.enabled = false;
		}
	}
	
	/// <summary>
	/// Copies the select-all toggle's value onto every item's checkbox; does nothing before the
	/// list has been built.
	/// </summary>
	public void selectAllChanged()
	{
		if(_FriendItems != null)
		{
			for(int i = 0; i < _FriendItems.Length; i++)
			{
				_FriendItems[i]._Checkbox.value = _AllToggle.value;
			}
		}
	}

	protected override void setCloseButtonPlacement(){}

	protected override Vector2 getPopupSize()
	{
		return new Vector2(1400,1750);
	}

	public void facebookConnectClicked(IBaseEvent baseEvent = null)
	{
		FacebookConnectHandler.login(facebookReadyLogin);
	}

	/// <summary>
	/// Reloads the scene only when the login produced a session and the Map scene is loaded;
	/// otherwise nothing changes here.
	/// </summary>
	private void facebookReadyLogin()
	{
		if(FacebookConnectHandler.hasActiveSession && Application.loadedLevelName == "Map")
		{
			SceneLoader.reloadScene();
		}
	}

	public override void closePopup()
	{
		base.closePopup();
		_ActionButton.interactiveObject.removeAllEventListeners();
	}
	#endregion
}
