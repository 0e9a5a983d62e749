/*
 * Shows a popup that lets the player ask Facebook friends for hearts, or connect to Facebook
 * first, along with a live countdown to the next heart. initBG builds the button and labels
 * through setButtons, and update rewrites the countdown label every frame. A successful login
 * calls back into setButtons, which rebuilds the button for the new session state. Close and
 * connect clicks pass through TutorialManager.handleButton, which can block them.
 */
using UnityEngine;
using SimpleJSON;
using Facebook;

public class FBRequestHeartsSpamPopup : PopupBase
{
	protected TextButton _AskButton;
	protected UILabel _DecsLabel;
	protected UILabel _TimeDescLabel;
	protected UILabel _TimeLeftLabel;

	#region Popup overrides
	protected override Vector2 getPopupSize()
	{
		return new Vector2(1344,1250);
	}
	
	/// <summary>
	/// setButtons runs before base.initBG, so the ask button is already registered through
	/// addButton when the base setup runs. The tutorial starts only while hearts are not full.
	/// </summary>
	protected override void initBG()
	{
		setButtons();
		base.initBG();
		base.showTopbar();

		if(!HeartManager.instance.isHeartsFull())
			TutorialManager.initTutorial(-1, 2);

		_Particles.Add(GameObject.Find("HeartSparkle"));
	}

	/// <summary>
	/// Left empty so the top bar shown in initBG stays visible.
	/// </summary>
	protected override void hideTopbar(){

	}

	public override void clean()
	{
		_AskButton.interactiveObject.removeAllEventListeners();
		_DecsLabel = null;
		_TimeDescLabel = null;
		_TimeLeftLabel = null;
		base.clean();
	}

	protected override void update()
	{
		if(_TimeLeftLabel != null)
			_TimeLeftLabel.text = HeartManager.instance.getTimeRemainingString();
		
		base.update();
	}

	private void setButtons()
	{

		// The button has three states: an active session asks for hearts, no session but a known
		// player uid offers reconnect, and otherwise it offers connect. Without network access or
		// an initialized Facebook handler, the button is deactivated.
		if(FacebookConnectHandler.hasActiveSession)
		{
			_AskButton = new TextButton("FBRequestHeartsSpamPopup.AskButton","TID_FB_ASK");
			_AskButton.interactiveObject.removeAllEventListeners();
			_AskButton.interactiveObject.addEventListener("OnClick",askButtonClicked);
		}
		else
		{
			if(GeneralManager.getPlayerUid() != string.Empty)
				_AskButton = new TextButton("FBRequestHeartsSpamPopup.AskButton","TID_FB_RECONNECT");
			else
				_AskButton = new TextButton("FBRequestHeartsSpamPopup.AskButton","TID_FB_CONNECT");
			_AskButton.interactiveObject.removeAllEventListeners();
			_AskButton.interactiveObject.addEventListener("OnClick",connectClicked);
		}
		
		if(!HandleServerRequestsHTTP.NetworkAccess || !FacebookConnectHandler.isInit)
			_AskButton.setActive(false);

		Transform thisContainer = transform.Find("ContentPanel");
		
		_DecsLabel = thisContainer.Find("DescLabel").GetComponent<UILabel>();
		_DecsLabel.text = TextManager.Instance.getText("TID_POPUP_REQUEST_HEART");

		_TimeDescLabel = thisContainer.Find("TimeToNextLabel").GetComponent<UILabel>();
		_TimeDescLabel.text = TextManager.Instance.getText("TID_HEART_TIME_DESC");

		thisContainer = transform.Find("TimeLeftPanel");
		_TimeLeftLabel = thisContainer.Find("TimeToNextLabel").GetComponent<UILabel>();
		_TimeLeftLabel.text = string.Empty;

		addButton(_AskButton.gameObject);
	}

	#endregion Popup overrides	

	#region ButtonEventHandlers

	private void askButtonClicked(IBaseEvent baseEvent)
	{
		FacebookConnectHandler.startHeartRequest(null,heartsRequestDone);
	}

	private void heartsRequestDone(FBResult response)
	{
		closePopup();
	}

	private void connectClicked(IBaseEvent baseEvent)
	{
		if(TutorialManager.handleButton("FBLogin"))
		{
			_AskButton.visible = false;
			FacebookConnectHandler.login(facebookReadyLogin);
		}
	}

	/// <summary>
	/// After login the button is made visible again and rebuilt by setButtons, which picks the ask
	/// text once a session exists.
	/// </summary>
	private void facebookReadyLogin()
	{
		_AskButton.visible = true;
		setButtons();
	}
	#endregion

	public override void closePressed()
	{
		if(TutorialManager.handleButton("ClosePopup"))
			base.closePressed();
	}
}
