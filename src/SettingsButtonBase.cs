/*
 * Runs the settings button and the sidebar it slides open, which holds music and sound toggles and
 * a Facebook button. That button logs in or, after confirmation, uploads level scores and logs
 * out. The sidebar is tweened between a hidden offset and the origin, Update copies the tween's
 * position onto it, and most handlers ignore input while the tween runs. Subclasses extend Awake
 * and supply bottom buttons through setBottomButtonsActive, which setEnabled calls. The Facebook
 * button is created each time the sidebar opens, and clean removes its listeners when it closes.
 */
using UnityEngine;
using com.valnoza.config.generated;
using com.valnoza.services;
using Facebook.MiniJSON;
using Facebook;

public class SettingsButtonBase : InteractiveObject {

	private const float SETTINGS_TWEEN_TIME = 0.3f;

	protected UISprite _MusicStrikeThrough;
	protected UISprite _SFXStrikeThrough;

	protected UIToggle _MusicToggle;
	protected UIToggle _SFXToggle;

	protected Transform _Characters;
	protected IconButton _MusicButton;
	protected IconButton _SFXButton;
	protected IconButton _CloseButton;
	protected InteractiveObject _ClickOutside;
	protected FacebookIconButton _FacebookButton;
	
	protected Transform _SideBar;
	protected float _Height;
	protected bool _Up;
	
	protected Tweener _Tween  = new Tweener();
	
	protected virtual void Awake(){
		
		_SideBar = transform.FindChild("SideBar");
		
		// The sprite's width is used as the slide distance, and the sidebar starts that far below
		// its open position, hidden.
		_Height = _SideBar.GetComponent<UISprite>().width;
		
		_SideBar.transform.localPosition = Vector3.down*_Height;

		_MusicButton = new IconButton("SideBar.MusicButton");
		
		_MusicToggle = _MusicButton.interactiveObject.gameObject.GetComponent<UIToggle>();
		// The toggles start from the stored settings; the strike-through sprites are changed only
		// by the click handlers.
		_MusicToggle.value = GameSettings.MusicOn;
		
		_SFXButton = new IconButton("SideBar.SFXButton");
		
		_SFXToggle = _SFXButton.interactiveObject.gameObject.GetComponent<UIToggle>();
		_SFXToggle.value = GameSettings.SFXOn;
		
		_MusicStrikeThrough = _MusicButton.interactiveObject.transform.Find("MusicStrike").GetComponent<UISprite>();
		_SFXStrikeThrough = _SFXButton.interactiveObject.transform.Find("SFXStrike").GetComponent<UISprite>();
		
		addEventListener("OnClick", settingsPressed);
	}

	protected virtual void Update(){
		if(_Tween.animating){
			_Tween.update();
			// progression is the tween's current position, applied each frame until the tween
			// stops animating.
			_SideBar.transform.localPosition = _Tween.progression;
		}
	}

	protected void facebookClicked(IBaseEvent baseEvent = null){
		if(_Tween.animating)
			return;

		AudioManager.sendSFXGenericClick();

		// When the last completed level lies between 0 and the first tuning entry's LastLevelID,
		// its progression is saved before the session changes.
		if(GeneralManager.lastCompletedLevelID >= 0 && GeneralManager.lastCompletedLevelID <= int.Parse(Config.Instance.TuningManager.All[0].LastLevelID))
			GeneralManager.saveLevelProgression(GeneralManager.loadTiledLevel(GeneralManager.lastCompletedLevelID));
		
		if(!FacebookConnectHandler.hasActiveSession){
			FacebookConnectHandler.login(facebookReadyLogin);
			CRM.sendEvent("gameplay", "in_game", null, "connect_pressed");
		} else {
			// An already open disconnect popup is reused rather than opening a second one, and
			// startDisconnect is added as its OK callback either way.
			DisconnectPopup p = PopupManager.instance.getOpenPopupOfType<DisconnectPopup>();
			if(p == null)
				p = PopupManager.instance.openPopup<DisconnectPopup>("Popups/DisconnectPopup");
			
			p.addOkCallback(startDisconnect);	
		}
	}

	private void startDisconnect(){

		if(Application.loadedLevelName == "Map")
			CRM.sendEvent("gameplay", "map_menu", null, "disconnect_pressed");
		else
			CRM.sendEvent("gameplay", "in_game", null, "disconnect_pressed");

		// The length is lastCompletedLevelID + 1, clamped to 0. With no completed level (-1) the
		// array is empty and the upload sends no scores.
		int completeLength = GeneralManager.lastCompletedLevelID + 1;
		completeLength = Mathf.Max(0, completeLength);
		int[] levelCompletes = new int[completeLength];
		
		// Scores are gathered for levels 0 to lastCompletedLevelID, so the array length
		// matches the loop bound.
		if(GeneralManager.lastCompletedLevelID > -1){
			for (int i = 0; i <= GeneralManager.lastCompletedLevelID; i++) {
				levelCompletes[i] = GeneralManager.getLevelHighScore(i);
			}
		}
		
		if(HandleServerRequestsHTTP.NetworkAccess){
			com.valnoza.services.account.UpdateAndGetAccountInfoRequest req = 
 				new com.valnoza.services.account.UpdateAndGetAccountInfoRequest(
					GeneralManager.getPlayerUid(),FB.AccessToken,levelCompletes);
			
			// Both callbacks end in goToDisconnectState, so the logout waits for the server's
			// answer.
			HandleServerRequestsHTTP.sendRequest(req,disconnectUserUpdateReady,disconnectUserUpdateError,true);
		} else {
			goToDisconnectState(SettingsPopup.DisconnectStatus.NoNetwork);
		}
	}
	
	protected void facebookReadyLogin(){
		if(FacebookConnectHandler.hasActiveSession){
			// After login on the map the scene is reloaded; elsewhere only the Facebook button is
			// refreshed.
			if(Application.loadedLevelName == "Map"){
				SceneLoader.reloadScene();
			} else {
				_FacebookButton.update();
			}
		}
	}
	
	private void disconnectUserUpdateReady(com.valnoza.services.ServiceResponse response){
		goToDisconnectState(SettingsPopup.DisconnectStatus.OK);
	}
	
	private void disconnectUserUpdateError(com.valnoza.services.ServiceResponse response){
		goToDisconnectState(SettingsPopup.DisconnectStatus.ServerError);
	}
	
	private void goToDisconnectState(SettingsPopup.DisconnectStatus status){
		// An OK reply with levels still unsaved shows a notice and returns without logging out. A
		// server error with unsaved levels shows a notice but still logs out, and no network
		// access logs out directly.
		if(status == SettingsPopup.DisconnectStatus.OK){
			if(GeneralManager.hasLevelsNotSavedToServer()){
				NoConnectionPopper.show(3, 5f);
				_FacebookButton.update();
				return;
			}
		} else {
			if(status == SettingsPopup.DisconnectStatus.ServerError){
				if(GeneralManager.hasLevelsNotSavedToServer()){
					NoConnectionPopper.show(2, 5f);
				}
			}
		}
		
		GeneralManager.logoutReset();
		
		FacebookConnectHandler.logout();
		_FacebookButton.update();
	}

	public void sfxClicked(){
		if(_Tween.animating)
			return;

		AudioManager.sendSFXGenericClick();
			
		// Writes the toggle's current value to the settings; the strike-through shows while sound
		// is off.
		GameSettings.SFXOn = _SFXToggle.value;
		_SFXStrikeThrough.gameObject.SetActive(!GameSettings.SFXOn);	
	}
	
	public void musicClicked(){
		if(_Tween.animating)
			return;

		AudioManager.sendSFXGenericClick();
		
		GameSettings.MusicOn = _MusicToggle.value;
		_MusicStrikeThrough.gameObject.SetActive(!GameSettings.MusicOn);
	}
	
	public void setSettingsVisible(bool visible){
		// A call with the current state does nothing, so each open or close runs only once.
		if(visible != _Up){

			if(visible){
				// A new Facebook button wrapper is built on each opening, and clean strips its
				// listeners before the close tween starts.
				_FacebookButton = new FacebookIconButton("SideBar.FacebookButton");
				_FacebookButton.interactiveObject.addEventListener("OnClick", facebookClicked);
				_Tween.easeFromTo(_SideBar.transform.localPosition, Vector3.zero, SETTINGS_TWEEN_TIME, Easing.CircEaseOut);
				AudioManager.sendPopupVisible(true);
			} else {
				clean();
				_Tween.easeFromTo(Vector3.zero, Vector3.down * _Height, SETTINGS_TWEEN_TIME, Easing.CircEaseIn);
				AudioManager.sendPopupVisible(false);
			}
			_Up = visible;
		}
	}

	protected virtual void setBottomButtonsActive(bool enable){}
	
	public virtual void settingsPressed(IBaseEvent baseEvent = null){
		if(_Tween.animating || !TutorialManager.handleButton("Settings"))
			return;

		// The sidebar toggles only when no popup is open, no scene is loading and no return to the
		// game after progression is pending.
		if(!PopupManager.instance.isPopupOpen() && !SceneLoader.loading && !PostGamePopup._BackToGameAfterProgression){
			CRM.sendEvent("gameplay", "map_menu", null, "settings_pressed");
			setSettingsVisible(!_Up);
		}
	}
	
	public virtual void clean(){
		_FacebookButton.interactiveObject.removeAllEventListeners();	
		HandleServerRequestsHTTP.tryRemoveCallback(disconnectUserUpdateReady);
		HandleServerRequestsHTTP.tryRemoveCallback(disconnectUserUpdateError);
	}

	public void setEnabled(bool enable){
		collider.enabled = enable;
		// Enabling never opens the sidebar, because enable && _Up then equals _Up; disabling
		// closes it if it is open.
		setSettingsVisible(enable && _Up);
		setBottomButtonsActive(enable);
	}
}
