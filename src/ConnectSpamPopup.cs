/*
 * Prompts the player to log in with Facebook, listing four text rows and, until the connect reward
 * has been paid, the coin award. The Facebook button and a no-connection label swap places with
 * network access, checked when the popup is built, when it becomes current and on every frame in
 * update. A click starts FacebookConnectHandler.login and shows a lock-down panel with a spinning
 * graphic. The login callback pays the one-time reward, closes the popup and reloads the Map scene
 * when a session exists, then removes the lock-down.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class ConnectSpamPopup : PopupBase
{
	private FacebookButton _FacebookButton;
	private Transform _Spinner;
	private UILabel _NoConnectionLabel;
	private GameObject _LockDownPanel;

	protected override void initBG()
	{
		base.initBG();

		Transform Panel = transform.FindChild("Panel1");
		Panel.Find("Label").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_ROW_1");
		
		Panel = transform.FindChild("Panel2");
		Panel.Find("Label").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_ROW_2");
		
		Panel = transform.FindChild("Panel3");
		Panel.Find("Label").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_ROW_3");
		
		Panel = transform.FindChild("Panel4");
		Panel.Find("Label").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_ROW_4");
		
		// The award comes from the first tuning entry, the same value credited in
		// facebookReadyLogin.
		Panel.Find("AwardLabel").GetComponent<UILabel>().text = Config.Instance.TuningManager.All[0].FbConnectAwardCoins.ToString();
		
		// The 'ConnectRewardGiven' preference stays 0 until the reward is paid, so the award row
		// shows only before that.
		Panel.gameObject.SetActive(PlayerPrefs.GetInt("ConnectRewardGiven", 0) == 0);

		_TitleLabel.text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_TITLE");
		
		_FacebookButton = new FacebookButton("ConnectSpamPopup.FBConnectButton", false);
		_FacebookButton.interactiveObject.removeAllEventListeners();
		_FacebookButton.interactiveObject.addEventListener("OnClick", loginOnClick);
		_FacebookButton.visible = HandleServerRequestsHTTP.NetworkAccess;
		
		_NoConnectionLabel = transform.FindChild("ConnectionLabel").GetComponent<UILabel>();
		_NoConnectionLabel.text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_NO_CONNECTION");
		_NoConnectionLabel.enabled = !HandleServerRequestsHTTP.NetworkAccess;
		
		_LockDownPanel = transform.Find("ConnectingLockDown").gameObject;
		_LockDownPanel.SetActive(false);
		
		_Spinner = _LockDownPanel.transform.Find("SprinnerOuter");
	}
	
	protected override void setCloseButtonPlacement()
	{
	}
	
	public override void becameCurrentPopup ()
	{
		base.becameCurrentPopup ();
		
		// A player who already has a session sees neither the button nor the no-connection label.
		_NoConnectionLabel.enabled = !FacebookConnectHandler.hasActiveSession && !HandleServerRequestsHTTP.NetworkAccess;
		_FacebookButton.visible = !FacebookConnectHandler.hasActiveSession && HandleServerRequestsHTTP.NetworkAccess;
		ct.gameObject.SetActive(true);
	}
	
	private void loginOnClick(IBaseEvent baseEvent = null)
	{	
		if(HandleServerRequestsHTTP.NetworkAccess && TutorialManager.handleButton("FBLogin"))
		{
			// Only allow one login at once.                        
			_FacebookButton.visible = false;		
			
			FacebookConnectHandler.login(facebookReadyLogin);             
			_LockDownPanel.SetActive(true);
			ct.gameObject.SetActive(false);
		}
	}
			
	private void facebookReadyLogin()
	{				
		if(FacebookConnectHandler.hasActiveSession)
		{
			if(PlayerPrefs.GetInt("ConnectRewardGiven", 0) == 0)
			{
				// The flag is set to 1 right after crediting, so later logins skip the credit.
				SoftCurrencyManager.creditBalance(Config.Instance.TuningManager.All[0].FbConnectAwardCoins);
				PlayerPrefs.SetInt("ConnectRewardGiven", 1);
			}
			closePressed();
			
			if(Application.loadedLevelName == "Map")
			{
				SceneLoader.reloadScene();
			}
		}
		
		_LockDownPanel.SetActive(false);
		ct.gameObject.SetActive(true);
	}
	
	protected override void update()
	{
		bool lastCanSend = HandleServerRequestsHTTP.NetworkAccess;	
		// The label should be enabled exactly when there is no network, so equality here means it
		// is out of step. For example, if the network comes back while the label is still enabled,
		// the label is disabled and the button shown.
		if(lastCanSend == _NoConnectionLabel.enabled)
		{
			_NoConnectionLabel.enabled = !lastCanSend;
			_FacebookButton.visible = lastCanSend;
							
		}		
		
		if(_Spinner.gameObject.activeInHierarchy)
		{
			// Transform.Rotate takes degrees, so this spins at 500 degrees per second, and only
			// while the lock-down panel is active.
			_Spinner.Rotate(Vector3.back * 500 * Time.deltaTime);
		}
		
		base.update ();
	}
	
	protected override Vector2 getPopupSize()
	{
		return new Vector2(1400, 1750);
	}
}
