/*
 * Booster reminder popup on top of GenericPopupBase. initBG wires the middle button and the bevel
 * contents, hides the middle button, title bar or description when its text is null, and registers
 * two sparkle objects as particles. Each click handler runs its callback if one is set, and
 * otherwise hides the top bar and closes the popup.
 */
using UnityEngine;

public class BoosterReminderPopup : GenericPopupBase  {

	protected	UIButton				_MiddleButton;
	protected	UILabel					_MiddleButtonLabel;
	protected	UISprite				_Bevel;
	protected	UISprite				_Icon;
	protected	UILabel					_Description;



	protected override void initBG(){
		base.initBG();

		if(_ShowTopBar && !TutorialManager.preventTopBarInPopup()){
			showTopbar();
		}

		// ct is hidden but is still registered as a button.
		ct.gameObject.SetActive(false);

		addButton(ct.gameObject);
		
		_MiddleButton 			= transform.FindChild("MiddleButton").GetComponent<UIButton>();
		addButton(_MiddleButton.gameObject);
		_MiddleButtonLabel			= _MiddleButton.transform.FindChild("Label").GetComponent<UILabel>();

		_Bevel						= transform.FindChild("Bevel").GetComponent<UISprite>();
		_Icon						= _Bevel.transform.FindChild("Icon").GetComponent<UISprite>();
		_Description				= _Bevel.transform.FindChild("DescText").GetComponent<UILabel>();


		if(_MiddleButtonText == null){
			_MiddleButton.gameObject.SetActive(false);
		}else{
			_MiddleButtonLabel.text = _MiddleButtonText;
		}

		if(_TitleText == null){
			if(_TitleBar != null)
				_TitleBar.gameObject.SetActive(false);
		}else if(_TitleLabel != null){
			_TitleLabel.text 		= _TitleText;
		}

		if(_DescText == null){
			if(_Description != null)
				_Description.gameObject.SetActive(false);
		}else if(_Description != null){
			_Description.text = _DescText;
		}


		_Particles.Add(GameObject.Find("CoinSparkle"));
		_Particles.Add(GameObject.Find("ConsumableSparkle"));

	}

	public void leftClicked(){
		if(_LeftCall != null)
			_LeftCall(this);
		else{
			hideTopbar();
			closePopup();
		}
	}

	public void middleClicked(){
		if(_MiddleCall != null){
			// The middle callback runs only when the tutorial lets the MiddleButton press through.
			// A refused press does nothing, not even close.
			if(TutorialManager.handleButton("MiddleButton")){
				hideTopbar();
				_MiddleCall(this);
			}
		}
		else{
			hideTopbar();
			closePopup();
		}
	}

	public void rightClicked(){
		if(_RightCall != null)
			_RightCall(this);
		else{
			hideTopbar();
			closePopup();
		}
	}

	protected override Vector2 getPopupSize(){
		return new Vector2(1200f, 1200f);
	}

	public override void closePressed(){
		// The close button is gated by the tutorial in the same way.
		if(TutorialManager.handleButton("ClosePopup")){
			base.closePressed();
		}
	}
	
}
