/*
 * Adds restart and return-to-map buttons to the in-game settings sidebar. Each opens a
 * confirmation popup only while the game is in STATE_CONNECT. The popup's confirm callback logs
 * analytics events and removes a heart. It then restarts the session or opens the heart shop, or
 * closes all popups and returns to the menu.
 */
using UnityEngine;

public class SettingsButtonGame : SettingsButtonBase{

	protected IconButton _RestartButton;
	protected IconButton _RetrunButton;

	protected override void Awake(){
		base.Awake();
		
		_RestartButton = new IconButton("SideBar.RestartButton");
		_RestartButton.interactiveObject.addEventListener("OnClick", restartLevelPressed);
		
		_RetrunButton = new IconButton("SideBar.ReturnButton");
		_RetrunButton.interactiveObject.addEventListener("OnClick", gameToMapPressed);
	}

	private void restartLevelPressed(IBaseEvent e){

		if(GameManager.instance.game.getState() == GameConnect.GameState.STATE_CONNECT) {
			
			QuitLevelPopup p = PopupManager.instance.openPopup<QuitLevelPopup>("Popups/QuitLevelPopup");
			p.setParams(TextManager.Instance.getText("TID_CONFIRM_RESTART_LEVEL_TITLE"),
			TextManager.Instance.getText("TID_CONFIRM_RESTART_LEVEL_DESC"),
			"UI_char_host_sad_01",
			TextManager.Instance.getText("TID_BACK"),
			TextManager.Instance.getText("TID_BUTTON_RESTART"), 
			null,
			restartGameFromSettings
			);
		}
	}
	
	public static void gameToMapPressed(IBaseEvent e){
		if(GameManager.instance.game.getState() == GameConnect.GameState.STATE_CONNECT) {
			
			QuitLevelPopup p = PopupManager.instance.openPopup<QuitLevelPopup>("Popups/QuitLevelPopup");
			p.setParams(TextManager.Instance.getText("TID_CONFIRM_EXIT_LEVEL_TITLE"),
			TextManager.Instance.getText("TID_CONFIRM_EXIT_LEVEL_DESC"),
			"UI_char_host_sad_01",
			TextManager.Instance.getText("TID_CANCEL"),
			TextManager.Instance.getText("TID_OK"), 
			null,
			toMapFromGame
			);

			CRM.sendEvent("gameplay", "in_game", null, "map_pressed");
		}
	}

	private void restartGameFromSettings(PopupBase p){
		
		Debug.Log("restarting....");
		
		// levelIDToStart is 0-based; adding 1 gives the level number used in event names, so 4
		// becomes level_5.
		int id = GeneralManager.instance.levelIDToStart+1;

		//Heart handling for restart
		//Take a heart
		HeartManager.instance.removeHeart();
		
		//Only restart if there are hearts remaining, else go to heart shop
		if(HeartManager.instance.getHeartsRemaining() < 1){
			// The heart is taken before this check, so restarting with one heart left spends it
			// and opens the heart shop instead, unless a scene is loading.
			if(!SceneLoader.loading){
				GeneralManager.openHeartShop(false);
			}
		} else {
			CRM.sendEvent("gameplay", "level_" + id, null, "restart");
			
			// The first-attempt event is sent in addition to the per-level event when the play
			// count for this level is 1.
			if(GeneralManager.currentPlayCountForThisLevel == 1)
				CRM.sendEvent("gameplay", "first_attempt_level_" + id, null, "restart");
				
			GameManager.instance.startAnotherSession();
		}

	}
	
	/// <summary>
	/// Static, like gameToMapPressed, so it needs no button instance. Quitting also costs a heart,
	/// taken after all popups are closed.
	/// </summary>
	public static void toMapFromGame(PopupBase p){
		int id = GeneralManager.instance.levelIDToStart+1;
		CRM.sendEvent("gameplay", "level_" + id,null, "quit");
		
		if(GeneralManager.currentPlayCountForThisLevel == 1)
			CRM.sendEvent("gameplay", "first_attempt_level_" + id, null, "quit");
			
		PopupManager.instance.closeAllPopups();

		HeartManager.instance.removeHeart();

		GameManager.backToMenu();
	}

}
