/*
 * A shorter Facebook connect prompt with one text row and no coin reward. Button and no-connection
 * label visibility follow network access and session state when the popup is built and when it
 * becomes current. A click starts the login behind a lock-down panel, and the callback closes the
 * popup and reloads the Map scene when a session exists.
 */
using UnityEngine;

public class FBConnectForHeartsSpamPopup : PopupBase
{
	private FacebookButton _FacebookButton;
	private Transform _Spinner;
	private UILabel _NoConnectionLabel;
	private GameObject _LockDownPanel;

	protected override void initBG()
	{
		base.initBG();

		Transform Panel = transform.FindChild("Panel1");
		Panel.Find("Label").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_POPUP_CONNECT_FOR_HEART");
		
		_TitleLabel.text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_TITLE");
		
		_FacebookButton = new FacebookButton("FBConnectForHeartsSpamPopup.FBConnectButton", false);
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
	
	/// <summary>
	/// The empty override means the base placement of the close button is skipped.
	/// </summary>
	protected override void setCloseButtonPlacement()
	{
	}
	
	public override void becameCurrentPopup ()
	{
		base.becameCurrentPopup ();
		
		_NoConnectionLabel.enabled = !FacebookConnectHandler.hasActiveSession && !HandleServerRequestsHTTP.NetworkAccess;
		_FacebookButton.visible = !FacebookConnectHandler.hasActiveSession && HandleServerRequestsHTTP.NetworkAccess;
		ct.gameObject.SetActive(true);
	}
	
	private void loginOnClick(IBaseEvent baseEvent = null)
	{
		// Only the tutorial gate is checked here before the login starts.
		if(TutorialManager.handleButton("FBLogin"))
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
			closePressed();
			
			if(Application.loadedLevelName == "Map")
			{
				SceneLoader.reloadScene();
			}
		}
		
		_LockDownPanel.SetActive(false);
		ct.gameObject.SetActive(true);
		// Restores the button when login ended without a session, so the player can retry while
		// online.
		_FacebookButton.visible = !FacebookConnectHandler.hasActiveSession && HandleServerRequestsHTTP.NetworkAccess;
	}
	
	protected override void update()
	{
		// Spins the graphic at 500 degrees per second while the lock-down panel is showing.
		if(_Spinner.gameObject.activeInHierarchy)
		{
			_Spinner.Rotate(Vector3.back * 500 * Time.deltaTime);
		}
		
		base.update ();
	}
	
	protected override Vector2 getPopupSize()
	{
		return new Vector2(1400, 1500);
	}
}
