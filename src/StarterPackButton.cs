/*
 * Shows the starter pack button only while the offer is available and refreshes its remaining-time
 * label every frame. A click opens the starter pack popup unless a popup, a scene load or a
 * pending return after progression blocks it.
 */
using UnityEngine;

public class StarterPackButton : MonoBehaviour {

	public UILabel         _TimeLabel;

	private TextButton     _Button;

	private void Awake(){

		// The object stays active only if the offer is available and no return to the game after
		// progression is pending.
		if(StarterPackManager.instance.available() && !PostGamePopup._BackToGameAfterProgression){
			gameObject.SetActive(true);
		
			_Button = new TextButton("Camera.StarterPackButton","TID_STARTER_PACK_BUTTON_TEXT");
			_Button.interactiveObject.addEventListener("OnClick", inboxPressed);
		} else {
			gameObject.SetActive(false);
		}
	}

	private void Update(){
	
		// Once the offer ends, the button deactivates itself, which stops further Update calls;
		// the label is still set this frame.
		if(!StarterPackManager.instance.available()){
			gameObject.SetActive(false);
		}

		_TimeLabel.text = StarterPackManager.instance.getRemainingTimeString() + " " +TextManager.Instance.getText("TID_STARTER_PACK_LEFT");
	}

	private void inboxPressed(IBaseEvent baseEvent = null){
		if(!PopupManager.instance.isPopupOpen() && !SceneLoader.loading  && !PostGamePopup._BackToGameAfterProgression)
			PopupManager.instance.openPopup<StarterPackPopup>("Popups/StarterPackPopup");
	}
}
