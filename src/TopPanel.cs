/*
 * Persistent top bar showing hearts, gold and silver, with buttons that open their shops. Awake
 * rebuilds a top anchor under the scene's UI parent and keeps the bar across scene loads. show and
 * hide tween the anchor's vertical pixel offset between one background height and zero, and they
 * are also wired to GeneralManager's ShowTopBar and HideTopBar events. Update drives that tween,
 * refreshes the labels every frame while the bar counts as shown, and reruns Start when the
 * language changes.
 */
using UnityEngine;


public class TopPanel : MonoBehaviour {
	private const string HEART_NORMAL = "heart_big";
	private const string HEART_WINGED = "heart_icon_winged_small";

	public Transform _SCDeco, _HCDeco, _HeartDeco, _StarDeco;
	private UIAnchor _ParentAnchor;
	private UISprite _BackGroundRef;
	private Tweener _Tween;

	private UILabel _HeartAmountLabel;
	private UILabel _HeartTimeLabel;
	private UILabel _HeartFullLabel;
	
	private UILabel _HCAmountLabel;
	private UILabel _SCAmountLabel;

	private UISprite _HeartIcon;

	private InteractiveObject _AddHeartButton;
	private InteractiveObject _AddHCButton;
	private InteractiveObject _AddSCButton;

	/// <summary>
	/// True while the bar is in view or dropping in. It guards show and hide and gates the
	/// per-frame label refresh.
	/// </summary>
	private	bool _CurrentlyShown;

	private string tempString = string.Empty;
	private TextManager.LANGUAGE CurrentLanguage;

	void Awake(){
		setParentAndActive();

		DontDestroyOnLoad(gameObject);
	}

	public UILabel heartTimeLabel{
		get{
			return _HeartTimeLabel;
		}
	}

	public void setParentAndActive(){
		
		if(_BackGroundRef == null)
			_BackGroundRef = GameObject.Find("TopPanelTiledBg").GetComponent<UISprite>();
	
		// Any existing anchor is replaced, so repeat calls start from a fresh one.
		if(GetComponent<UIAnchor>()) 
			Destroy(GetComponent<UIAnchor>());

		_ParentAnchor = gameObject.AddComponent<UIAnchor>();
		_ParentAnchor.enabled = true;
		_ParentAnchor.side = UIAnchor.Side.Top;
		this.gameObject.SetActive(true);
		transform.parent = getParent();
		_ParentAnchor.container 	= GameObject.Find("UI Root");
		_ParentAnchor.uiCamera 		= _ParentAnchor.container.transform.FindChild("Camera").GetComponent<Camera>();

		// On the map the bar is marked hidden and then shown, so it bounces in from above. In
		// other scenes it is marked hidden and parked one background height off screen until a
		// tween moves it.
		if(Application.loadedLevelName == "Map"){
			_ParentAnchor.container 	= _ParentAnchor.uiCamera.transform.FindChild("Panel").gameObject;
			_CurrentlyShown = false;
			show();
        }else{
			_CurrentlyShown = false;
			_ParentAnchor.pixelOffset = new Vector3();	
			_ParentAnchor.pixelOffset.y = _BackGroundRef.height;
		}
        
		adjustOrientation();
	}

	public void adjustOrientation(){
		this.transform.localScale = Vector3.one * ScreenSizer.smallWidthScale;
	}

	void Start () {
		// The language is recorded so Update can detect a switch.
		CurrentLanguage = TextManager.CURRENT_LANGUAGE;
		_HeartIcon					= _HeartDeco.FindChild("HeartIcon").gameObject.GetComponent<UISprite>();
		_HeartAmountLabel			= _HeartDeco.FindChild("HeartAmount").gameObject.GetComponent<UILabel>();
		_HeartTimeLabel				= _HeartDeco.FindChild("HeartTime").gameObject.GetComponent<UILabel>();
		_HeartFullLabel				= _HeartDeco.FindChild("HeartFull").gameObject.GetComponent<UILabel>();
		_AddHeartButton				= _HeartDeco.FindChild("AddHeartButton").gameObject.GetComponent<InteractiveObject>();
		_AddHeartButton.addEventListener("OnClick", new EventDispatcher.EventDelegate(addHeartClick));
		
		_HeartAmountLabel.text 		= string.Empty;
		_HeartTimeLabel.text		= string.Empty;
		_HeartFullLabel.text		= TextManager.Instance.getText("TID_HEARTS_FULL");

		_HCAmountLabel				= _HCDeco.FindChild("CoinsAmount").gameObject.GetComponent<UILabel>();
		_SCAmountLabel				= _SCDeco.FindChild("CoinsAmount").gameObject.GetComponent<UILabel>();

		_HCAmountLabel.text			= string.Empty;
		_AddHCButton				= _HCDeco.FindChild("AddCoinsButton").gameObject.GetComponent<InteractiveObject>();
		_AddHCButton.addEventListener("OnClick", new EventDispatcher.EventDelegate(addHCPressed));

		_SCAmountLabel.text			= string.Empty;
		_AddSCButton				= _SCDeco.FindChild("AddCoinsButton").gameObject.GetComponent<InteractiveObject>();
		_AddSCButton.removeEventListener("OnClick", new EventDispatcher.EventDelegate(addSCPressed));
		_AddSCButton.addEventListener("OnClick", new EventDispatcher.EventDelegate(addSCPressed));

		GeneralManager.instance.addEventListener("HideTopBar", new EventDispatcher.EventDelegate(hide));
		GeneralManager.instance.addEventListener("ShowTopBar", new EventDispatcher.EventDelegate(show));
	}

	/// <summary>
	/// On the map the bar lives under the camera's Panel. Elsewhere it sits directly under UI Root.
	/// </summary>
	static public Transform getParent(){
		if(Application.loadedLevelName == "Map"){
	        return GameObject.Find("Camera").transform.Find("Panel");
		}
		return GameObject.Find("UI Root").transform;
	}

	public void show(IBaseEvent baseEvent = null){
		// Does nothing when already shown. The offset snaps to one background height first, so the
		// bar always drops from off screen; a 120 px background bounces from 120 to 0 over one
		// second.
		if (!_CurrentlyShown) {
			Vector3 vdown = new Vector3();
			vdown.y = _BackGroundRef.height;
			
			_ParentAnchor.pixelOffset.y = vdown.y;
			_Tween = new Tweener();
			// droppedIn reports to the tutorial once the bounce lands.
			_Tween.easeFromTo(vdown, new Vector3(), 1.0f, Easing.BounceEaseOut, droppedIn);
			_CurrentlyShown = true;
		}
	}

	private void droppedIn(){
		TutorialManager.reportTopBarDown();
	}

	public void hide(IBaseEvent baseEvent = null){
		if (_CurrentlyShown) {
			Vector3 vdown = new Vector3();
			vdown.y = _BackGroundRef.height;
			_Tween = new Tweener();
			// Hiding starts from the current offset, so hiding mid-drop reverses from wherever the
			// bar is. It has no completion callback.
			_Tween.easeFromTo(_ParentAnchor.pixelOffset, vdown, 1f, Easing.BackEaseOut);

			_CurrentlyShown = false;
		}
	}

	private void addHeartClick(IBaseEvent baseEvent = null){
		// Each shop button is ignored when the tutorial refuses it, when a conflicting popup is
		// open, or while a scene loads.
		if(!TutorialManager.handleButton("BuyLifes"))																				return;
		if(PopupManager.instance.getOpenPopupOfType<SettingsPopup>() 	!= null) 					return;
		if(PopupManager.instance.getOpenPopupOfType<GetHeartsPopup>() 	!= null) 					return;
		if(PopupManager.instance.getOpenPopupOfType<HCShopPopup>() 		!= null) 					return;
		if(SceneLoader.loading) 																		return;

		GeneralManager.openHeartShop();
	}

	public void addHCPressed(IBaseEvent baseEvent = null){
		// These are the same guards as the heart button, except that an open heart popup does not
		// block this one and an open silver shop does.
		if(!TutorialManager.handleButton("AddGold"))										return;
		if(PopupManager.instance.getOpenPopupOfType<SettingsPopup>() 	!= null) 					return;
		if(PopupManager.instance.getOpenPopupOfType<HCShopPopup>() 		!= null) 					return;
		if(PopupManager.instance.getOpenPopupOfType<SCShopPopup>() 		!= null) 					return;
		if(SceneLoader.loading) 																		return;

		PopupManager.instance.openPopup<HCShopPopup>("Popups/HCShopPopup");

	}

	public void addSCPressed(IBaseEvent baseEvent = null){
		if(!TutorialManager.handleButton("AddSilver"))										return;
		if(PopupManager.instance.getOpenPopupOfType<SettingsPopup>() 	!= null) 					return;
		if(PopupManager.instance.getOpenPopupOfType<HCShopPopup>() 		!= null) 					return;
		if(PopupManager.instance.getOpenPopupOfType<SCShopPopup>() 		!= null) 					return;
		if(SceneLoader.loading) 																		return;

		PopupManager.instance.openPopup<SCShopPopup>("Popups/SCShopPopup");
	}

	void Update () {
		// The anchor is enabled only while tweening, so it repositions the bar during the move and
		// is idle otherwise. Only the y offset is driven.
		if(_Tween != null && _Tween.animating){
			_ParentAnchor.enabled = true;
			_Tween.update();
			_ParentAnchor.pixelOffset.y = _Tween.progression.y;
		}else{
			_ParentAnchor.enabled = false;
		}
		
		if(_CurrentlyShown)
		{
			//heart stuff
			if(_HeartAmountLabel != null && _HeartTimeLabel != null){
				tempString = HeartManager.instance.getHeartsRemaining().ToString();
				_HeartAmountLabel.text = tempString;
				
				GameObject go;
				
				// While hearts refill, the countdown label shows; otherwise the full label shows.
				// Exactly one of the two is active.
				if(!HeartManager.instance.isHeartsFull()){
					tempString = HeartManager.instance.getTimeRemainingString();
					_HeartTimeLabel.text = tempString;
					go = _HeartTimeLabel.gameObject;
					Utils.GameObjectActive(ref go, true);
					go = _HeartFullLabel.gameObject;
					Utils.GameObjectActive(ref go, false);
				}else{
					go = _HeartTimeLabel.gameObject;
					Utils.GameObjectActive(ref go, false);
					go = _HeartFullLabel.gameObject;
					Utils.GameObjectActive(ref go, true);
				}

				updateHeartIcon();
				// When hearts are full, the add-heart button stays visible only if a heart slot
				// can be bought.
				bool showAddHeartButton = !HeartManager.instance.isHeartsFull() || HeartManager.instance.canBuyHeartSlot();
				go = _AddHeartButton.gameObject;
				Utils.GameObjectActive(ref go, showAddHeartButton);
			}
			
			//coinsamount
			if(_HCAmountLabel != null){
				 int balanceHC = Payments.GetGoldBalance();
				// The n0 format adds group separators and no decimals, so 12345 shows as 12,345
				// under an English-style culture.
				_HCAmountLabel.text = balanceHC.ToString("n0");
			}

			//silver amount
			if(_SCAmountLabel != null){
				_SCAmountLabel.text =  SoftCurrencyManager.getBalance().ToString("n0");
			}
		}

		// A language switch reruns Start, which reloads the hearts-full text and also adds the
		// click and show/hide listeners again.
		if(CurrentLanguage != TextManager.CURRENT_LANGUAGE)
		{
			CurrentLanguage = TextManager.CURRENT_LANGUAGE;
			Start();
		}
	}
	
	private void updateHeartIcon(){	
		if(HeartManager.instance.isUsingExtraHearts()){
			// The sprite and its size change only on a switch, so each frame costs just a string
			// compare. The winged icon is sized 117 and the normal one 130.
			if(_HeartIcon.spriteName != HEART_WINGED){
				_HeartIcon.spriteName = HEART_WINGED;
				Utils.setUISpriteSize(_HeartIcon, 117, true);
			}
		}
		else{
			if(_HeartIcon.spriteName != HEART_NORMAL){
				_HeartIcon.spriteName = HEART_NORMAL;
				Utils.setUISpriteSize(_HeartIcon, 130, true);
			}
		}
	}
	

}
