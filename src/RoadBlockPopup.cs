/*
 * Shows a road-block popup with a countdown to the unlock time, a gold purchase that removes the
 * road block, and a Facebook button that either connects the account or asks friends. start
 * creates the buy button and one of the two Facebook buttons, depending on the session, and then
 * calls initBG to fill the labels, helper faces and countdown. update refreshes the countdown
 * every frame. The ask path runs from facebookAskClicked through keyRequestDone to a server
 * request whose success and error handlers both close the popup, and clean detaches those
 * handlers.
 */
using UnityEngine;
using System;
using com.valnoza.config.generated;
using com.valnoza.services.account;

public class RoadBlockPopup : PopupBase
{
	/// <summary>
	/// Indices into _Times for the countdown parts.
	/// </summary>
	const int DAYS = 0;
	const int HOURS = 1;
	const int MINUTES = 2;
    const int SECONDS = 3;

	private TextButton _BuyButton;
	private TextButton _AskFriendsButton;


	private FacebookButton _FacebookConnectButton;

    private UILabel _PopupTitle;
    private UILabel _FriendsLabel;
    private UILabel _TimerLabel;
    private UILabel _DaysLabel;
    private UILabel _HoursLabel;
    private UILabel _MinutesLabel;
    private UILabel _InfoBoxLabel;

    private UILabel _DaysContentLabel;
    private UILabel _HoursContentLabel;
    private UILabel _MinutesContentLabel;

    private string[] _Times = new string[4];

	private FriendRoadBlockButton[] _FaceList;

	/// <summary>
	/// Number of helper face slots filled in initBG.
	/// </summary>
	public const int ROADBLOCK_HELPERS_AMOUNT = 3;

    


	protected override void start()
	{
		Debug.Log ("start BLOCK");
		
		_BuyButton = new TextButton ("RoadBlockPopup.UnlockForGold",string.Empty,false);
		_BuyButton.interactiveObject.addEventListener (InteractiveEvent.ON_CLICK, buyHandler);
		// The label shows the road-block gold price from the first tuning entry, the same value
		// buyHandler debits.
		_BuyButton.text = TextManager.Instance.getText (Collectible.ID_TID_UNLOCK_FOR, new string[]{ Config.Instance.TuningManager.All [0].RoadBlockCoinPrice.ToString ()});


		setFBButtons ();


		initBG ();		
	}

	void setFBButtons ()
	{
		// Only one of the two Facebook buttons is created, so the other field stays null; update
		// checks _FacebookConnectButton for that reason.
		if (FacebookConnectHandler.hasActiveSession) {
			_AskFriendsButton = new TextButton ("RoadBlockPopup.AskFriendsButton", Collectible.ID_TID_FB_ASK);
			// Existing listeners are removed first, so a click runs only this popup's handler.
			_AskFriendsButton.interactiveObject.removeAllEventListeners ();
			_AskFriendsButton.interactiveObject.addEventListener (InteractiveEvent.ON_CLICK, facebookAskClicked);
		} else {
			_FacebookConnectButton = new FacebookButton ("RoadBlockPopup.AskFriendsButton", false);
			_FacebookConnectButton.interactiveObject.removeAllEventListeners ();
			_FacebookConnectButton.interactiveObject.addEventListener (InteractiveEvent.ON_CLICK, facebookConnectClicked);
		}

	}

	protected override void initBG()
	{
		base.initBG();

        // GameObject.Find searches the whole scene by name and returns only active objects, so
        // these lookups depend on the names being unique among active objects.
        _PopupTitle = GameObject.Find("TitleText").GetComponent<UILabel>();
        _PopupTitle.text = TextManager.Instance.getText(Collectible.ID_TID_RB_TITLE);

        _FriendsLabel = GameObject.Find("FriendsLabel").GetComponent<UILabel>();
        _FriendsLabel.text = TextManager.Instance.getText(Collectible.ID_TID_RB_UNLOCK_MORE_LEVELS);

        _TimerLabel = GameObject.Find("Timer").transform.FindChild("TimerTitleLabel").GetComponent<UILabel>();
		_TimerLabel.text = TextManager.Instance.getText (Collectible.ID_TID_RB_TIMER_TITLE);


		_FaceList = new FriendRoadBlockButton[3];
		GameObject go = GameObject.Find("FriendsPanel");
		int i = 0;
		while(i < ROADBLOCK_HELPERS_AMOUNT)
		{
			// The post-increment stores into slot i and then builds the name from the incremented
			// value, so slots 0, 1 and 2 get FacebookUser1, FacebookUser2 and FacebookUser3.
			_FaceList[i++] = go.transform.Find("FacebookUser"+i).GetComponent<FriendRoadBlockButton> ();
		}

		setHelpersFacesWithLevel (GeneralManager.getActiveRoadBlockLeveId ());


        _DaysLabel = GameObject.Find("DaysLabel").GetComponent<UILabel>();
        _HoursLabel = GameObject.Find("HoursLabel").GetComponent<UILabel>();
        _MinutesLabel = GameObject.Find("MinutesLabel").GetComponent<UILabel>();

        _DaysLabel.text = TextManager.Instance.getText(Collectible.ID_TID_RB_DAYS);
        _HoursLabel.text = TextManager.Instance.getText(Collectible.ID_TID_RB_HOURS);
        _MinutesLabel.text = TextManager.Instance.getText(Collectible.ID_TID_RB_MINUTES);

        _DaysContentLabel = GameObject.Find("DaysContentLabel").GetComponent<UILabel>();
        _HoursContentLabel = GameObject.Find("HoursContentLabel").GetComponent<UILabel>();
        _MinutesContentLabel = GameObject.Find("MinutesContentLabel").GetComponent<UILabel>();
        _InfoBoxLabel = GameObject.Find("InfoBoxLabel").GetComponent<UILabel>();
        _InfoBoxLabel.text = TextManager.Instance.getText(Collectible.ID_TID_RB_INFO);

		// Comment out Info Box in China
		if(GeneralManager.isBuildAndroidChina())
		{
			GameObject.Find ("InfoBox").SetActive(false);
		}
		
        // Fills the countdown right away instead of waiting for the next frame.
        update();
    }
    private void setHelpersFacesWithLevel(int level)
	{
		// A level id of zero or below leaves the faces unchanged. Otherwise each slot with a
		// matching helper gets that helper's picture, and slots beyond the helper count stay as
		// they were.
		if (level > 0) {
			FacebookUser[] roadBlockHelpers = GeneralManager.getRoadBlockHelpersForLevel (level);
			if(roadBlockHelpers != null && roadBlockHelpers.Length > 0)
			{
				FriendRoadBlockButton roadBlock = null;
				for (int j = 0; j < _FaceList.Length; j++) {
					roadBlock = _FaceList [j];
					if (roadBlockHelpers.Length > j && roadBlock != null)
						roadBlock.setImage (roadBlockHelpers [j].getPictureUrl (150), -1);
				}
			}
		}
	}
    /// <summary>
    /// Also drives the connect button when it exists, which happens only when there is no active
    /// session.
    /// </summary>
    protected override void update()
    {
        base.update();
		updateTimes ();
		if (_FacebookConnectButton != null)
			_FacebookConnectButton.update ();
    }

    public void updateTimes()
    {
        // Does nothing until initBG has found the three content labels, which covers any update
        // call made before that.
        if (_DaysContentLabel != null && _HoursContentLabel != null && _MinutesContentLabel != null)
        {
            DateTime unlockDate = GeneralManager.getRoadblockUnlockDateTime();
            TimeSpan difference = unlockDate.Subtract(DateTime.Now);
            // Negative parts, which appear once the unlock time has passed, show as "0".
            _Times[DAYS] = difference.Days > 0 ? difference.Days.ToString() : "0";
            _Times[HOURS] = difference.Hours > 0 ? difference.Hours.ToString() : "0";
            _Times[MINUTES] = difference.Minutes > 0 ? difference.Minutes.ToString() : "0";
            _Times[SECONDS] = difference.Seconds > 0 ? difference.Seconds.ToString() : "0";

            // Hours and minutes below ten get a leading zero: 1 day 3 hours 7 minutes shows "1",
            // "03", "07", and a zero part becomes "00". Days and seconds are not padded.
            if (difference.Hours < 10 && difference.Hours>=0)
                _Times[HOURS] = "0"+_Times[HOURS];

            if (difference.Minutes < 10 && difference.Minutes >= 0)
                _Times[MINUTES] = "0" + _Times[MINUTES];

            // In the last minute, the minutes slot shows seconds and its caption switches. The
            // caption is restored whenever more than a minute remains.
            if (difference.Days == 0 && difference.Hours == 0 && difference.Minutes == 0)
            {
                // The seconds value is unpadded, so 7 seconds shows "7". In the first minute after
                // the unlock time, all three parts are 0 and the seconds are negative, so the slot
                // shows "0".
                _Times[MINUTES] = _Times[SECONDS];
                _MinutesLabel.text = "SECONDS";
            }
            else
            {
                _MinutesLabel.text = TextManager.Instance.getText(Collectible.ID_TID_RB_MINUTES);
            }
            _DaysContentLabel.text = _Times[DAYS];
            _HoursContentLabel.text = _Times[HOURS];
            _MinutesContentLabel.text = _Times[MINUTES];
        }
    }

	void buyHandler(IBaseEvent baseEvent = null)
	{
		Debug.Log ("Buy To remove road block clicked");
	
		// The config price is turned into a decimal by parsing its string form before the gold
		// debit.
		bool buySuccess = Payments.DebitBalance(Payments.currencyGoldIdentifier,Decimal.Parse( Config.Instance.TuningManager.All[0].RoadBlockCoinPrice.ToString() ));
		// After a successful debit, the road block is removed with the "paywall_paid" argument;
		// otherwise the gold shop opens and this popup stays open.
		if(buySuccess)
		{
			GeneralManager.removeCurrentRoadblock("paywall_paid");
		}
		else
		{
			PopupManager.instance.openPopup<HCShopPopup>("Popups/HCShopPopup");
		}
	}

    //CALL BACKS FROM FB------------------------
	public void facebookAskClicked(IBaseEvent baseEvent = null)
	{
		// keyRequestDone receives the result of the key request.
		Debug.Log ("ASK from friends clicked");
		FacebookConnectHandler.startKeyRequest(null,keyRequestDone);
	}


	public void facebookConnectClicked(IBaseEvent baseEvent = null)
	{
		Debug.Log ("Connect clicked");
		FacebookConnectHandler.login (facebookReadyLogin);

	}

	private void facebookReadyLogin()
	{
		//reload only in the level map when we had a facebook connect button
		if (FacebookConnectHandler.hasActiveSession && Application.loadedLevelName == "Map") 
		{
			SceneLoader.reloadScene();
		} 
	}

	private void keyRequestDone(FBResult response)
	{
		// An error is only logged; no server request is sent and the popup stays open.
		if ( response.Error != null )
		{
			Debug.LogError ("Facebook KeyRequest Error: "+ response.Error);
		}
		else
		{
            Debug.Log("Facebook KeyRequest: " + response.Text);
            var resultJSONString = SimpleJSON.JSONNode.Parse(response.Text);
            

			// A request is sent only when a player uid exists and the response's "to" list has at
			// least one entry; the request carries the uid and that recipient list.
			if (GeneralManager.getPlayerUid () != string.Empty && resultJSONString["to"].Count > 0) 
			{
                resultJSONString = resultJSONString["to"];
                
				Debug.Log ("Send To Users: " + resultJSONString.ToString());
				SendItemRequest requestItemRequest = new SendItemRequest(GeneralManager.getPlayerUid(),resultJSONString, 3);
				HandleServerRequestsHTTP.sendRequest(requestItemRequest, sendKeyRequestSuccess ,sendKeyRequestError,true);
			}

		}

	}

	private void sendKeyRequestSuccess(com.valnoza.services.ServiceResponse response)
	{
		// The event records levelIDToStart minus one, so starting level 12 logs 11.
		CRM.sendEvent (CRM.CATEGORY_GAMEPLAY, CRM.TYPE_PAYWALL, null, CRM.NAME_PAYWALL_INVITED, null, (GeneralManager.instance.levelIDToStart-1).ToString () );
        closePopup();
	}

	private void sendKeyRequestError(com.valnoza.services.ServiceResponse response)
	{
        // Failure also closes the popup, so apart from the analytics event both outcomes end the
        // same way.
        closePopup();
	}

	public override void clean ()
	{
		//REMOVE CALLBACKS--
		HandleServerRequestsHTTP.tryRemoveCallback (sendKeyRequestSuccess);
		// Detaches both handlers that keyRequestDone passed to sendRequest before the base cleanup
		// runs.
		HandleServerRequestsHTTP.tryRemoveCallback (sendKeyRequestError);
		base.clean ();
	}

	public override void becameCurrentPopup()
	{
		base.becameCurrentPopup();
	}
	
	protected override Vector2 getPopupSize()
	{
		return new Vector2(1200, 1650);
	}
}
