/*
 * Extends the settings button for the map screen with a bottom bar of inbox, heart-sending and
 * invite buttons, plus an inbox badge showing the message count. Awake finds the bar and hides it
 * when GeneralManager.isBuildAndroidChina() is true; otherwise it wires the buttons.
 * setBottomButtonsActive rewires or unwires them when the base class enables or disables the
 * button. Each button acts only when no popup is open, no scene is loading and no return to the
 * game after progression is pending.
 */
using UnityEngine;

using Facebook.MiniJSON;
using Facebook;

public class SettingsButtonMap : SettingsButtonBase {

	InteractiveObject _InboxButton;
	InteractiveObject _InviteButton;
	InteractiveObject _HeartButton;
	
	private Transform _MailNotification;
	private UILabelCustom _MailLabel;

	protected override void Awake(){
		base.Awake();

		var bottomBar = transform.FindChild("BottomBar");
		_InboxButton = bottomBar.FindChild("InboxButton").GetComponent<InteractiveObject>();
		_HeartButton = bottomBar.FindChild("HeartButton").GetComponent<InteractiveObject>();
		_InviteButton = bottomBar.FindChild("InviteButton").GetComponent<InteractiveObject>();
		
		_MailNotification = _InboxButton.transform.FindChild("Notification");
		_MailLabel = _MailNotification.FindChild("NotificationLabel").GetComponent<UILabelCustom>();

		// When the bar is hidden, Awake never adds its listeners.
		if(GeneralManager.isBuildAndroidChina()){
			bottomBar.gameObject.SetActive(false);
		} else {
			setBottomButtonsActive(true);
		}
	}
	
	private void inboxPressed(IBaseEvent baseEvent = null){
		if(!PopupManager.instance.isPopupOpen() && !SceneLoader.loading  && !PostGamePopup._BackToGameAfterProgression)
			PopupManager.instance.openPopup<InboxPopup>("Popups/InboxPopup");
	}
	
	private void invitePressed(IBaseEvent baseEvent = null){
		// Without a Facebook session, the invite button acts like the Facebook login button: it
		// saves level progression when in range and starts login.
		if(!FacebookConnectHandler.hasActiveSession){
			
			if(_Tween.animating)
				return;
			
			if(GeneralManager.lastCompletedLevelID >= 0 && GeneralManager.lastCompletedLevelID <= int.Parse(com.valnoza.config.generated.Config.Instance.TuningManager.All[0].LastLevelID))
				GeneralManager.saveLevelProgression(GeneralManager.loadTiledLevel(GeneralManager.lastCompletedLevelID));
			
			FacebookConnectHandler.login(facebookReadyLogin);
			CRM.sendEvent("gameplay", "in_game", null, "connect_pressed");
		} else {

			if(!PopupManager.instance.isPopupOpen() && !SceneLoader.loading  && !PostGamePopup._BackToGameAfterProgression)
				FacebookConnectHandler.startInvite(null, inviteDone);

		}
	}

	private void heartPressed(IBaseEvent baseEvent = null){
		if(!PopupManager.instance.isPopupOpen() && !SceneLoader.loading  && !PostGamePopup._BackToGameAfterProgression)
			PopupManager.instance.openPopup<HeartSendingPopup>("Popups/HeartSendingPopup");
	}
	
	private void inviteDone(FBResult result){
	}

	protected override void setBottomButtonsActive(bool enable){
		
		// Listeners are cleared first, so repeated enabling never stacks duplicate handlers.
		_InboxButton.removeAllEventListeners();
		_HeartButton.removeAllEventListeners();
		_InviteButton.removeAllEventListeners();
		
		if(enable){
			_InboxButton.addEventListener("OnClick", inboxPressed);
			_HeartButton.addEventListener("OnClick", heartPressed);
			_InviteButton.addEventListener("OnClick", invitePressed);
		}
	}
	
	protected override void Update(){
		base.Update();
		var active = GeneralManager.hasInboxMessages;
		// The badge and its count change only when hasInboxMessages flips, so the label keeps the
		// count from that moment.
		if(active != _MailNotification.gameObject.activeSelf){
			_MailNotification.gameObject.SetActive(active);
			_MailLabel.text = GeneralManager.inboxMessageCount.ToString();
		}
	}

}
