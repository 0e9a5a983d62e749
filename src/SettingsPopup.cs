/*
 * Builds and drives the settings popup: sound toggles, close, restart and return buttons, a
 * Facebook connect or disconnect button, and debug labels. initBG looks up child objects and wires
 * listeners, and adjustOritentation sizes the background and places components. A disconnect runs
 * facebookClicked, then the DisconnectPopup OK callback startDisconnect, then an account update
 * request whose reply, or a missing network, leads to goToDisconnectState. That method logs out
 * and rebuilds the Facebook button. Closing reverses the character scale tween that update
 * applies, and the restart and return paths go through a QuitLevelPopup before they cost a heart.
 */
using System;
using UnityEngine;
using com.valnoza.services;
using com.valnoza.services.account;
using com.valnoza.config.generated;

/// <summary>
/// Game settings popup.
/// You can see this popup by clicking the "cog" button on the main map or in the pause game popup.
/// </summary>
public class SettingsPopup : PopupBase
{	
	private const string REPLAY_ICON = "replay_icon_01";
	private const string BLUE_SPRITE = "button_blue_01";
	private const string RED_SPRITE = "button_red_01";
	private const string GREEN_SPRITE = "button_green_01";
	protected const float CHARACTER_TWEEN_TIME = 0.3f;

	public UILabel _VersionLabel;
	
	protected UISprite _SoundsBevel;
	protected UITexture _Logo;
	protected UISprite _MusicStrikeThrough;
	protected UISprite _SFXStrikeThrough;
	protected UIToggle _MusicToggle;
	protected UIToggle _SFXToggle;
	protected Transform _Characters;
	protected TextButton _MusicButton;
	protected TextButton _SFXButton;
	protected IconButton _CloseButton;
	protected TextButton _RestartButton;
	protected TextButton _LowerButton;	
	protected InteractiveObject _ClickOutside;
	protected FacebookButton _FacebookButton;			
	protected Tweener _CharacterTween;

	protected UILabel _DebugLevelNroLabel;
	protected UILabel _DebugUrlLabel;
	
	/// <summary>
	/// The height is the dev resolution plus 100, divided by smallWidthScale, so the popup grows
	/// taller as that scale shrinks.
	/// </summary>
	protected override Vector2 getPopupSize() { return new Vector2(1600f, ( ScreenSizer.DEV_RESOLUTION_H + 100f ) / ScreenSizer.smallWidthScale); }

	protected override void initBG()
	{
		base.initBG();
		
		// The backdrop collider closes the popup, but it stays disabled until transitionInEnded,
		// so presses during the opening transition are ignored.
		_ClickOutside = transform.FindChild("CloseCollider").GetComponent<InteractiveObject>();
		addButton(_ClickOutside.gameObject, false);		
		_ClickOutside.addEventListener("OnPress", cancelPressed);
		_ClickOutside.enabled = false;
				
		//ui stuff
		_SoundsBevel = transform.FindChild("SoundsBevel").GetComponent<UISprite>();

		//BUTTONS
		_MusicButton = new TextButton("SoundsBevel.MusicButton", string.Empty, false);
		addButton(_MusicButton.interactiveObject.gameObject, true);
		_MusicToggle = _MusicButton.interactiveObject.gameObject.GetComponent<UIToggle>();		
		// Toggles start from the saved GameSettings values; sfxClicked and musicClicked write them
		// back.
		_MusicToggle.value = GameSettings.MusicOn;
		
		_SFXButton = new TextButton("SoundsBevel.SFXButton", string.Empty, false);
		addButton(_SFXButton.interactiveObject.gameObject, true);
		_SFXToggle = _SFXButton.interactiveObject.gameObject.GetComponent<UIToggle>();		
		_SFXToggle.value = GameSettings.SFXOn;
		
		_MusicStrikeThrough = _MusicButton.interactiveObject.transform.Find("MusicStrike").GetComponent<UISprite>();
		_SFXStrikeThrough = _SFXButton.interactiveObject.transform.Find("SFXStrike").GetComponent<UISprite>();
				
		_CharacterTween = new Tweener();
		// The characters grow from zero to smallWidthScale in CHARACTER_TWEEN_TIME seconds; update
		// copies the progression into their localScale each frame while it animates.
		_CharacterTween.easeFromTo(Vector3.zero, ScreenSizer.smallWidthScale * Vector3.one, CHARACTER_TWEEN_TIME, Easing.ExpoEaseIn);
		
		_Characters = transform.FindChild("Characters");
		_Logo = transform.FindChild("Logo").GetComponent<UITexture>();	
		_CloseButton = new IconButton("SettingsPopup.CloseButton");
		addButton(_CloseButton.interactiveObject.gameObject, true);	
		_CloseButton.interactiveObject.addEventListener("OnClick", cancelPressed);
		
		_RestartButton = new TextButton("SettingsPopup.ReplayButton", "TID_BUTTON_RESTART", true);
		addButton(_RestartButton.interactiveObject.gameObject, true);	
		_RestartButton.interactiveObject.addEventListener("OnClick", restartLevel);
		
		// Inside the GameMode scene the lower button confirms a return to the map. Elsewhere both
		// restart and the lower button are hidden, though the lower button is still created and
		// registered.
		if(Application.loadedLevelName == "GameMode")
		{
			_LowerButton = new TextButton("SettingsPopup.ReturnButton", "TID_BUTTON_TO_MAP", true);
			_LowerButton.interactiveObject.addEventListener("OnClick", gameToMapPressed);
			_LowerButton.spriteName = RED_SPRITE;
		}
		else
		{
			_RestartButton.setActive(false);
			_LowerButton = new TextButton("SettingsPopup.ReturnButton", "TID_BUTTON_MAIN_MENU", true);
			_LowerButton.setActive(false);
		}
		
		addButton(_LowerButton.interactiveObject.gameObject, true);	
		_FacebookButton = new FacebookButton("SettingsPopup.FacebookButton", true);
		_FacebookButton.interactiveObject.addEventListener("OnClick", facebookClicked);			
		addButton(_FacebookButton.interactiveObject.gameObject, true);
		
		_DebugLevelNroLabel = transform.FindChild("DebugLevelNroLabel").GetComponent<UILabel>();
		_DebugLevelNroLabel.gameObject.SetActive( Debug.isDebugBuild );
		
		_DebugUrlLabel = transform.FindChild("DebugUrlLabel").GetComponent<UILabel>();
		_DebugUrlLabel.gameObject.SetActive( Debug.isDebugBuild );
		_DebugUrlLabel.text = ServerConfig.SERVER_HOST.ToUpper();
		
		if(Application.loadedLevelName == "GameMode")
		{
			// levelId is zero-based, so it is shown plus one; for example, levelId 4 displays as
			// "TID_LEVEL 5".
			_DebugLevelNroLabel.text = TextManager.Instance.getText("TID_LEVEL") + " " + (GameManager.instance.currentLevel.levelId + 1);
		}
		else
		{
			_DebugLevelNroLabel.text = string.Empty;
		}

		// This also sizes the background and positions the version label, characters and close
		// button.
		adjustOritentation();
	}
	
	private void positionComponents()
	{
		GameObject go = transform.FindChild("VersionLabel").gameObject;

		if(go != null) {
			String version = GeneralManager.getVersionString();
			UILabel label = go.GetComponent<UILabel>();

			// The version label gets a DEV or STAGE suffix when the Facebook app id matches one of
			// these values.
			if(FB.AppId == "YOUR_DEV_FACEBOOK_APP_ID") {
				version += " DEV";
			} 
			else if(FB.AppId == "YOUR_STAGE_FACEBOOK_APP_ID") {
				version += " STAGE";
			}

			label.text = version;
		}

		// Half the popup height below centre, lifted by 100; for example, height 1200 gives a
		// bottom of -500. The version label and the characters share this y.
		float bottom = -getPopupSize().y / 2f + 100f;

		_VersionLabel.transform.localPosition = new Vector3(150f, bottom);
		Vector3 chara_pos = _Characters.localPosition;
		chara_pos.y = bottom;
		_Characters.localPosition = chara_pos;
		
		// Places the close button at the right edge, 200 units below the top edge.
		_CloseButton.interactiveObject.transform.localPosition = new Vector3(getPopupSize().x / 2f, getPopupSize().y / 2f - 200f, 0f);		
	}
	
	public override void adjustOritentation()
	{
		base.adjustOritentation();		
		_BGRect.width = (int)getPopupSize().x;
		_BGRect.height = (int)getPopupSize().y;
		positionComponents();		
	}
	
	/// <summary>
	/// Refresh toogle buttons state in case one was autocancelled by the invites popup.
	/// </summary>
	public void refresh()
	{
		// Strike-through sprites are shown when a sound setting is off.
		_SFXStrikeThrough.gameObject.SetActive(!GameSettings.SFXOn);
		_MusicStrikeThrough.gameObject.SetActive(!GameSettings.MusicOn);
	}
	
	protected override void update()
	{
		if (_FacebookButton != null) 
		{
			_FacebookButton.update();
		}		
		if (_CharacterTween.animating) {
			_CharacterTween.update(true);
			_Characters.localScale = _CharacterTween.progression;
		}			
		base.update();
	}
	
	public override void clean()
	{
		// Also unregisters the request handlers passed to sendRequest in startDisconnect.
		_ClickOutside.removeAllEventListeners();
		_FacebookButton.interactiveObject.removeAllEventListeners();
		HandleServerRequestsHTTP.tryRemoveCallback( disconnectUserUpdateReady );
		HandleServerRequestsHTTP.tryRemoveCallback( disconnectUserUpdateError );
		base.clean();
	}
	
	private void facebookClicked(IBaseEvent baseEvent = null)
	{
		// Before any login or logout, the last completed level's progression is saved, but only
		// when its id lies between 0 and the tuning LastLevelID.
		if (GeneralManager.lastCompletedLevelID >= 0
		    && GeneralManager.lastCompletedLevelID <= int.Parse (Config.Instance.TuningManager.All [0].LastLevelID)) {
			GeneralManager.saveLevelProgression (GeneralManager.loadTiledLevel (GeneralManager.lastCompletedLevelID));
		}

		// When there is no session, the login callback handles the result. Otherwise an open
		// DisconnectPopup is reused or a new one opened, and its OK triggers startDisconnect.
		if (!FacebookConnectHandler.hasActiveSession) 
		{
			FacebookConnectHandler.login (facebookReadyLogin);
			CRM.sendEvent ("gameplay", "in_game",null,"connect_pressed",null,null,null);	
		}
		else 
		{		
			DisconnectPopup _disconnectPopup = PopupManager.instance.getOpenPopupOfType<DisconnectPopup>();			
			if( _disconnectPopup == null)
			{
				_disconnectPopup = PopupManager.instance.openPopup<DisconnectPopup>("Popups/DisconnectPopup");
			}
			_disconnectPopup.addOkCallback( startDisconnect );
		}
	}
	private void startDisconnect()
	{
		if(Application.loadedLevelName == "Map")
			CRM.sendEvent ("gameplay", "map_menu",null,"disconnect_pressed",null,null,null);
		else
			CRM.sendEvent ("gameplay", "in_game", null, "disconnect_pressed", null, null, null);		

		// lastCompletedLevelID is -1 before any level is done, so nLevels is clamped to 0 and an
		// empty array is sent.
		int nLevels = GeneralManager.lastCompletedLevelID + 1;
		nLevels = Mathf.Max( 0, nLevels ); // Safe check if we disconnect before completing any level
		int[] levelUpdates = new int[nLevels];

		if( GeneralManager.lastCompletedLevelID > -1 )
		{
			// Entry i holds the high score of level i. Levels 0 through lastCompletedLevelID
			// are sent, so with lastCompletedLevelID = 3 the array is { score0, score1, score2, score3 }.
			for(int i = 0; i <= GeneralManager.lastCompletedLevelID; i++)
				levelUpdates[i] = GeneralManager.getLevelHighScore(i);
		}

		// Without network access no request is made, and the NoNetwork path decides whether logout
		// may go ahead.
		if ( HandleServerRequestsHTTP.NetworkAccess ) 
		{
			UpdateAndGetAccountInfoRequest updateFacebookConnectionRequest = 
				new UpdateAndGetAccountInfoRequest( GeneralManager.getPlayerUid(), FB.AccessToken, levelUpdates );
		
			// A success reply maps to DisconnectStatus.OK and an error reply maps to ServerError
			// in goToDisconnectState.
			HandleServerRequestsHTTP.sendRequest( updateFacebookConnectionRequest, disconnectUserUpdateReady, disconnectUserUpdateError, true );
		}
		else 
		{
			goToDisconnectState( DisconnectStatus.NoNetwork );
		}
	}
	private void facebookReadyLogin()
	{
		if (FacebookConnectHandler.hasActiveSession) 
		{
			// On the map the scene is reloaded after login; in other scenes only the button label
			// is refreshed.
			if( Application.loadedLevelName == "Map" )
			{
				SceneLoader.reloadScene();
			}
			else 
			{
				_FacebookButton.updateText();
			}
		}		
	}
	
	public enum DisconnectStatus  { NoNetwork, ServerError, OK }
	
	private void disconnectUserUpdateReady( com.valnoza.services.ServiceResponse response )
	{
		goToDisconnectState( DisconnectStatus.OK );
	}
	
	private void disconnectUserUpdateError( com.valnoza.services.ServiceResponse response )
	{		
		goToDisconnectState( DisconnectStatus.ServerError );
	}
	
	private void goToDisconnectState( DisconnectStatus status )
	{
		// NoNetwork with unsaved levels shows a notice and returns without logging out.
		// ServerError shows a notice but still logs out, so unsaved levels are dropped from the
		// logout path.
		if( status == DisconnectStatus.NoNetwork )
		{
			if( GeneralManager.hasLevelsNotSavedToServer() )
			{
				NoConnectionPopper.show( 3, 5f );
				return;
			}
		}
		else if( status == DisconnectStatus.ServerError )
		{
			if( GeneralManager.hasLevelsNotSavedToServer() )
			{
				NoConnectionPopper.show( 2, 5f );
			}
		}
		
		// After logout the Facebook button is recreated and its click listener attached again, so
		// it reflects the signed-out state.
		GeneralManager.logoutReset();
		FacebookConnectHandler.logout();
		_FacebookButton.interactiveObject.removeAllEventListeners();
		_FacebookButton = new FacebookButton("SettingsPopup.FacebookButton", true);
		_FacebookButton.interactiveObject.addEventListener("OnClick", facebookClicked);
		
	}
	
	public void sfxClicked()
	{
		// Reads the toggle's already-changed value and stores it, then shows the strike-through
		// when SFX is off.
		GameSettings.SFXOn = _SFXToggle.value;
		_SFXStrikeThrough.gameObject.SetActive(!GameSettings.SFXOn);
	}
	
	public void musicClicked()
	{
		GameSettings.MusicOn = _MusicToggle.value;
		_MusicStrikeThrough.gameObject.SetActive(!GameSettings.MusicOn);	
	}
	
	private void restartLevel(IBaseEvent e)
	{		
		// Nothing is restarted here; restartGameFromSettings is handed to the confirmation popup
		// and runs only from there.
		QuitLevelPopup popup = PopupManager.instance.openPopup<QuitLevelPopup>("Popups/QuitLevelPopup");

		popup.setParams(
			TextManager.Instance.getText("TID_CONFIRM_RESTART_LEVEL_TITLE"),
			TextManager.Instance.getText("TID_CONFIRM_RESTART_LEVEL_DESC"),
			"UI_char_host_sad_01",
			TextManager.Instance.getText("TID_BACK"),
			TextManager.Instance.getText("TID_BUTTON_RESTART"),
			null,
			restartGameFromSettings);
	}
	
	public void cancelPressed(IBaseEvent e)
	{
		closePopup();
		AudioManager.sendSFXGenericClick();
	}
	
	public override void closePopup()
	{
		if( _Characters != null )
		{
			// Reverses the opening scale tween from the current scale down to zero, and update
			// keeps applying it while it animates.
			_CharacterTween.easeFromTo(_Characters.localScale, Vector3.zero, CHARACTER_TWEEN_TIME, Easing.ExpoEaseOut);						
		}
		if(_LowerButton != null && _LowerButton.interactiveObject != null)
		{
			_LowerButton.interactiveObject.removeAllEventListeners();
		}
		base.closePopup();
	}
		
	public static void gameToMapPressed(IBaseEvent e)
	{		
		QuitLevelPopup popup = PopupManager.instance.openPopup<QuitLevelPopup>("Popups/QuitLevelPopup");

		popup.setParams(TextManager.Instance.getText("TID_CONFIRM_EXIT_LEVEL_TITLE"),
			TextManager.Instance.getText("TID_CONFIRM_EXIT_LEVEL_DESC"),
			"UI_char_host_sad_01",
			TextManager.Instance.getText("TID_OK"),
			TextManager.Instance.getText("TID_CANCEL"),
			toMapFromGame, null);
		
		CRM.sendEvent ("gameplay", "in_game",null,"map_pressed",null,null,null);
	}
	
	
	
	
	private void restartGameFromSettings(PopupBase p)
	{
		Debug.Log("restarting....");
		// The level id is zero-based, so it is shown plus one; for example, levelIDToStart 0 is
		// logged as "level_1".
		int levelId = GeneralManager.instance.levelIDToStart + 1;
		closePopup();
		
		// BUSINESS RULE: lose a heart anytime you restart the level
		HeartManager.instance.removeHeart();
		if(HeartManager.instance.getHeartsRemaining() < 1)
		{
			if(!SceneLoader.loading)
				GeneralManager.openHeartShop(false);
		}
		else
		{
			closePopup();		
			
			CRM.sendEvent ("gameplay", "level_" + levelId,null,"restart",null,null,null);
			// An extra first-attempt event is sent when this is the first play of the level.
			if(GeneralManager.currentPlayCountForThisLevel == 1)
			{
				CRM.sendEvent ("gameplay", "first_attempt_level_" + levelId,null,"restart",null,null,null);				
			}
			GameManager.instance.startAnotherSession();
		}
		closePopup();
		return;
	}	
	
	public static void toMapFromGame(PopupBase p)
	{
		// Quitting to the map also costs a heart, and every open popup is closed before returning
		// to the menu.
		int levelId = GeneralManager.instance.levelIDToStart + 1;
		CRM.sendEvent ("gameplay", "level_" + levelId,null,"quit",null,null,null);
		if(GeneralManager.currentPlayCountForThisLevel == 1)
		{
			CRM.sendEvent ("gameplay", "first_attempt_level_" + levelId,null,"quit",null,null,null);				
		}
				
		PopupManager.instance.closeAllPopups();
		HeartManager.instance.removeHeart();
		GameManager.backToMenu();
	}
	
	public void mapToMapPressed(IBaseEvent e)
	{
		closePopup();
	}

	protected override void transitionInEnded()
	{
		// Presses on the backdrop now close the popup.
		_ClickOutside.enabled = true;
		base.transitionInEnded();
	}

	/// <summary>
	/// Lets initBG be run by hand from the component's context menu in the Unity inspector.
	/// </summary>
	[ContextMenu("Test")]
	private void TestUi()
	{
		initBG();
	}
}
