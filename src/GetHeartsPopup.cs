/*
 * Shows the heart shop popup, which offers three ways to get hearts: ask Facebook friends, buy a
 * refill with in-game gold, or buy an extra heart slot through a store purchase. setButtons builds
 * the buttons, and update calls updateBuyButtons every frame, so labels and buttons redraw only
 * when the error bits or the refill state change. A slot purchase locks the popup, subscribes to
 * the Payments events and waits. The complete, failed and cancelled handlers each unsubscribe
 * first, then close, show an error or unlock. The purchase lock is static, so every instance of
 * this popup shares it.
 */
using UnityEngine;
using SimpleJSON;
using Facebook;

public class GetHeartsPopup : PopupBase
{
	private const string HEART_SLOT_PRODUCT_ID = "com.valnoza.ValnoZa.heart";

	/// <summary>
	/// Bits for updateBuyButtons, which can combine; for example, slots full plus a failed purchase
	/// setup gives 5.
	/// </summary>
	private const int BIT_SLOTS_FULL = 1;
	private const int BIT_NO_NEWTWORK = 2;
	private const int BIT_NO_UNIBILL = 4;

	/// <summary>
	/// Static, so one lock covers every instance; LockDownForBuyMode sets it, and
	/// RemoveLockDownMode or hideAll clear it.
	/// </summary>
	private static bool _BuyLock = false;

	public GameObject _LockDownPanel;
	public GameObject _ErrorPanel;
	public GameObject _CompletePanel;
	public GameObject _NoConnectionPanel;
	public Transform _Spinner;
	
	protected TextButton _AskButton;
	protected UILabel _AskLabel;
	protected UILabel _NoConnectionLabel;
	protected TextButton _BuyRefillButton;
	protected UILabel _BuyRefillLabel;
	protected TextButton _BuySlotButton;
	protected UILabel _BuySlotLabel;
	protected Transform _BuySlotContainer;
	protected Transform _BuyRefillContainer;

	/// <summary>
	/// TEXT_X_DISABLED has no initializer, so disabled labels sit at x 0 with width 1000, while
	/// enabled ones sit at x -200 with width 700.
	/// </summary>
	private static int TEXT_X_DISABLED;
	private static int TEXT_W_NORMAL = 700;
	private static int TEXT_W_DISABLED = 1000;
	private static int TEXT_X_NORMAL = -200;

	private int _SlotErrors = 0;
	private bool _RefillEnabled = false;
	private PurchasableItemMulti _ExtraSlotItem;

	#region Popup overrides
	protected override Vector2 getPopupSize()
	{
		return new Vector2(1350,1500);
	}
	
	/// <summary>
	/// Runs initBG directly instead of base.start.
	/// </summary>
	protected override void start()
	{
		initBG();
	}
	
	/// <summary>
	/// The slot and refill containers and their labels are looked up before setButtons, since
	/// setButtons reaches updateBuyButtons, which writes to both labels.
	/// </summary>
	protected override void initBG()
	{
		_BuySlotContainer = transform.FindChild("ExtraContentPanel").transform;
		_BuyRefillContainer = transform.FindChild("ReFillContentPanel").transform;
		_BuyRefillLabel = _BuyRefillContainer.FindChild("DescLabel").GetComponent<UILabel>();
		_BuySlotLabel = _BuySlotContainer.FindChild("DescLabel").GetComponent<UILabel>();

		base.initBG();
		base.showTopbar();

		if(!HeartManager.instance.isHeartsFull())
			TutorialManager.initTutorial(-1, 2);

		_LockDownPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_SHOP_PURCHASE_ONGOING");
		_LockDownPanel.SetActive(false);

		_ErrorPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_SHOP_PURCHASE_FAIL");
		_ErrorPanel.SetActive(false);
		
		_CompletePanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_SHOP_PURCHASE_SUCCESS");
		_CompletePanel.SetActive(false);
		
		_NoConnectionPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_SHOP_PURCHASE_DISCONNECTED");
		_NoConnectionPanel.SetActive(false);
		
		_TitleLabel.text = TextManager.Instance.getText("TID_HEART_POPUP_TITLE");
		
		setButtons();

		_Particles.Add(GameObject.Find("HeartSparkle1"));
		_Particles.Add(GameObject.Find("HeartSparkle2"));
		
		transform.localScale = Vector3.one * ScreenSizer.smallWidthScale;
	}

	protected override void hideTopbar(){
		
	}

	public override void clean()
	{
		_BuySlotButton.interactiveObject.removeAllEventListeners();
		_BuyRefillButton.interactiveObject.removeAllEventListeners();
		_AskButton.interactiveObject.removeAllEventListeners();
		_AskLabel = null;
		base.clean();
	}

	/// <summary>
	/// Rebuilt after each login, so the ask button text follows the Facebook state: ask with a
	/// session, reconnect when a player uid exists, connect otherwise. The ask button is
	/// deactivated on the China Android build or without network access.
	/// </summary>
	private void setButtons()
	{
		_ExtraSlotItem = Payments.getPurchasableItemWithId(HEART_SLOT_PRODUCT_ID);
		
		_AskLabel = transform.Find("AskButton").transform.Find("AskLabel").GetComponent<UILabel>();
		_AskLabel.text = TextManager.Instance.getText("TID_HEART_ASK_FRIEND_REFILL");
		
		_NoConnectionLabel = transform.Find("ExtraContentPanel").transform.Find("NotConnectedLabel").GetComponent<UILabel>();
		_NoConnectionLabel.text = TextManager.Instance.getText("TID_EXTRA_HEART_NO_CONNECTION");
		_NoConnectionLabel.enabled = false;

		if(FacebookConnectHandler.hasActiveSession)
		{
			_AskButton = new TextButton("GetHeartsPopup.AskButton","TID_FB_ASK");
			_AskButton.interactiveObject.removeAllEventListeners();
			_AskButton.interactiveObject.addEventListener("OnClick",askButtonClicked);
		}
		else
		{
			if(GeneralManager.getPlayerUid() != string.Empty)
				_AskButton = new TextButton("GetHeartsPopup.AskButton","TID_FB_RECONNECT");
			else
				_AskButton = new TextButton("GetHeartsPopup.AskButton","TID_FB_CONNECT");
			_AskButton.interactiveObject.removeAllEventListeners();
			_AskButton.interactiveObject.addEventListener("OnClick",connectClicked);
		}

		if(GeneralManager.isBuildAndroidChina() || !HandleServerRequestsHTTP.NetworkAccess)
			_AskButton.setActive(false);
		
		addButton(_AskButton.gameObject);

		// The refill price is the fixed gold cost; the slot price is the store's localized string.
		_BuyRefillButton = new TextButton("GetHeartsPopup.ReFillContentPanel.BuyRefillButton",string.Empty + GeneralManager.HEART_REFILL_COST, false);
		_BuyRefillButton.interactiveObject.removeAllEventListeners();
		_BuyRefillButton.interactiveObject.addEventListener("OnClick",buyRefillButtonClicked);

		addButton(_BuyRefillButton.gameObject);
		
		_BuySlotButton = new TextButton("GetHeartsPopup.ExtraContentPanel.BuyExtraButton",_ExtraSlotItem.localizedPriceString,false);
		_BuySlotButton.interactiveObject.removeAllEventListeners();
		_BuySlotButton.interactiveObject.addEventListener("OnClick",buyExtraSlotClicked);
		
		addButton(_BuySlotButton.gameObject);
		// An empty localized price leaves the button showing a row of currency symbols instead of
		// nothing.
		if(_BuySlotButton.text == string.Empty)
			_BuySlotButton.text = "€$£¥";

		updateBuyButtons(true);
	}

	/// <summary>
	/// Handles the slot section first: the error bits are rebuilt on each call and applied only
	/// when forced or changed. The priority is network, then full slots, then purchase setup, so
	/// bits 6 (no network plus failed setup) show the no-connection text. Any error hides the buy
	/// button and widens the label.
	/// </summary>
	private void updateBuyButtons(bool force)
	{
		int newErrors = 0;
		
		newErrors |= HeartManager.instance.canBuyHeartSlot() ? 0 : BIT_SLOTS_FULL;
		
		newErrors |= HandleServerRequestsHTTP.NetworkAccess ? 0 : BIT_NO_NEWTWORK;
		
		newErrors |= GeneralManager.UnibillerInitState == UnibillState.INIT_FAILED ? BIT_NO_UNIBILL : 0;
		
		if(force || newErrors != _SlotErrors)
		{
			if(newErrors == 0)// no errors so far
			{
				_BuySlotLabel.text = TextManager.Instance.getText("TID_HEART_BUY_EXTRA");
				_BuySlotLabel.width = TEXT_W_NORMAL;
				_BuySlotLabel.transform.localPosition = new Vector3(TEXT_X_NORMAL,0);
				_BuySlotButton.gameObject.SetActive(true);
				_SlotErrors = newErrors;
			}
			else
			{
				_BuySlotButton.gameObject.SetActive(false);
				if((newErrors & BIT_NO_NEWTWORK) != 0)
				{
					_BuySlotLabel.text = TextManager.Instance.getText("TID_EXTRA_HEART_NO_CONNECTION");
				}
				else if((newErrors & BIT_SLOTS_FULL) != 0)
				{
					_BuySlotLabel.text = TextManager.Instance.getText("TID_HEART_BUY_EXTRA_CANT_BUY");
				}
				else
				{
					_BuySlotLabel.text = TextManager.Instance.getText("TID_EXTRA_HEART_NO_UNIBILL");
				}
				
				_BuySlotLabel.width = TEXT_W_DISABLED;
				_BuySlotLabel.transform.localPosition = new Vector3(TEXT_X_DISABLED,0);
				
				_SlotErrors = newErrors;
			}
		}

		// The refill section is tracked apart from the slot bits, and its button shows only while
		// hearts are not full.
		bool refillEnabled = !HeartManager.instance.isHeartsFull();
		// _RefillEnabled holds the last refill state; the label itself is never
		// toggled here.
		if(force || refillEnabled != _RefillEnabled)
		{
			if(refillEnabled)
			{
				_BuyRefillLabel.text = TextManager.Instance.getText("TID_HEART_BUY_REFILL");
				_BuyRefillLabel.width = TEXT_W_NORMAL;
				_BuyRefillLabel.transform.localPosition = new Vector3(TEXT_X_NORMAL,0);
			}
			else
			{
				_BuyRefillLabel.text = TextManager.Instance.getText("TID_HEART_REFILL_CANT_BUY");
				_BuyRefillLabel.width = TEXT_W_DISABLED;
				_BuyRefillLabel.transform.localPosition = new Vector3(TEXT_X_DISABLED,0);
			}
			
			_BuyRefillButton.gameObject.SetActive(refillEnabled);
			_RefillEnabled = refillEnabled;
		}
	}

	/// <summary>
	/// Focus and pause force a redraw of both sections even when nothing compared different.
	/// </summary>
	void OnApplicationFocus(bool focusStatus)
	{
		updateBuyButtons(true);
	}

	public void OnApplicationPause(bool p)
	{
		updateBuyButtons(true);
	}

	#endregion Popup overrides	

	#region ButtonEventHandlers

	private void askButtonClicked(IBaseEvent baseEvent = null)
	{
		if(TutorialManager.handleButton("FBLogin"))
		{
			FacebookConnectHandler.startHeartRequest(null,heartsRequestDone);
		}
	}
	
	private void heartsRequestDone(FBResult response)
	{
		closePopup();
	}

	private void connectClicked(IBaseEvent baseEvent = null)
	{
		if(TutorialManager.handleButton("FBLogin"))
		{
			_AskButton.visible = false;
			FacebookConnectHandler.login(facebookReadyLogin);
		}
	}
	
	private void facebookReadyLogin()
	{
		_AskButton.visible = true;
		setButtons();
	}

	/// <summary>
	/// Gated by the tutorial. With enough gold, the refill is bought only if hearts are not full
	/// and BuyHandler succeeds; a success sends two CRM events and a purchase sound, and the popup
	/// closes either way. Without enough gold, HCShopPopup opens and this popup stays open.
	/// </summary>
	private void buyRefillButtonClicked(IBaseEvent baseEvent = null)
	{
		if(TutorialManager.handleButton("BuyLifes"))
		{
			if(Payments.GetGoldBalance() >= GeneralManager.HEART_REFILL_COST)
			{
				if(!HeartManager.instance.isHeartsFull() && BuyHandler.buyHeartRefill())
				{
					CRM.sendEvent(
						"consumable",
						"consumable_5_lives",
						null,
						"used"
						);

					CRM.sendEvent(
						"coins_purchase",
						"consumables",
						null,
						"consumable_5_lives",
						GeneralManager.HEART_REFILL_COST.ToString()
						);
					
					AudioManager.sendSFXPurchase();
				}
				closePopup();
			}
			else
				PopupManager.instance.openPopup<HCShopPopup>("Popups/HCShopPopup");
		}
	}
	#endregion
	
	public override void closePressed()
	{
		if(TutorialManager.handleButton("ClosePopup"))
			base.closePressed();
	}

	/// <summary>
	/// While the spinner is active it turns 500 degrees per second about the back axis;
	/// updateBuyButtons(false) then redraws only on change.
	/// </summary>
	protected override void update()
	{
		if(_Spinner.gameObject.activeInHierarchy)
		{
			_Spinner.Rotate(Vector3.back * 500 * Time.deltaTime);
		}

		updateBuyButtons(false);
		
		base.update();
	}

	/// <summary>
	/// Ignored while a purchase is in progress. If the purchase system failed to start, the error
	/// banner shows and the popup closes. Otherwise the popup locks and the purchase starts, which
	/// needs a click event whose target carries an InteractiveObject and a loaded slot item.
	/// </summary>
	private void buyExtraSlotClicked(IBaseEvent baseEvent = null)
	{
		if(_BuyLock == false)
		{
			if (GeneralManager.UnibillerInitState == UnibillState.INIT_FAILED)
			{
				showError();
			}
			else
			{
				InteractiveObject thisTarget = baseEvent.target.GetComponent<InteractiveObject>();
				if(thisTarget != null && _ExtraSlotItem != null)
				{
					LockDownForBuyMode();
					Payments.initiatePurchase(_ExtraSlotItem);
				}
			}
		}
	}
	/// <summary>
	/// Subscribing here, before initiatePurchase is called, puts the result handlers in place
	/// before any result can arrive.
	/// </summary>
	private void LockDownForBuyMode()
	{
		_BuySlotButton.gameObject.SetActive(false);
		_LockDownPanel.SetActive(true);
		hideShowBaseArt(false);
		_BuyLock = true;
		
		addUnibillerListeners();
	}

	/// <summary>
	/// Shows or hides the base art and both content sections together; on the China Android build
	/// the ask button and label stay hidden even when value is true.
	/// </summary>
	private void hideShowBaseArt(bool value)
	{
		ct.gameObject.SetActive(value);
		_TitleBar.enabled = value;
		_TitleLabel.enabled = value;
		_BGRect.enabled = value;
		_BuySlotContainer.gameObject.SetActive(value);
		_BuyRefillContainer.gameObject.SetActive(value);
		if(GeneralManager.isBuildAndroidChina())
		{
			_AskButton.gameObject.SetActive(false);
			_AskLabel.enabled = false;
		}
		else
		{
			_AskButton.gameObject.SetActive(value);
			_AskLabel.enabled = value;
		}
	}

	/// <summary>
	/// Does nothing when _BuySlotButton is null; otherwise it restores the normal view,
	/// unsubscribes and releases the lock.
	/// </summary>
	private void RemoveLockDownMode()
	{
		if(_BuySlotButton != null)
		{
			_BuySlotButton.gameObject.SetActive(true);
			_CompletePanel.SetActive(false);
			_LockDownPanel.SetActive(false);
			hideShowBaseArt(true);
			removeUnibillerListeners();
			_BuyLock = false;
		}
	}

	/// <summary>
	/// hideAll releases the lock and the listeners before the popup closes, then a banner shows the
	/// error text for 5 seconds.
	/// </summary>
	private void showError()
	{
		hideAll();
		closePopup();
		PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText",TextManager.Instance.getText("TID_BUY_ERROR"),5f,null);
	}
	
	#region Private methods

	/// <summary>
	/// Resets to a fully hidden state: releases the static lock, unsubscribes, and turns off the
	/// base art, the slot button and every status panel.
	/// </summary>
	private void hideAll()
	{
		_BuyLock = false;
		removeUnibillerListeners();
		hideShowBaseArt(false);
		_BuySlotButton.gameObject.SetActive(false);
		_NoConnectionPanel.SetActive(false);
		_LockDownPanel.SetActive(false);
		_ErrorPanel.SetActive(false);
		_CompletePanel.SetActive(false);
	}

	#endregion Private methods

	private void addUnibillerListeners()
	{
		Payments.onPurchaseComplete += onPurchaseCompleteEvent;
		Payments.onPurchaseCancelled += onPurchaseCancelled;
		Payments.onPurchaseFailed += onPurchaseFailed;
	}

	/// <summary>
	/// Each result handler calls this and so can hideAll, so for one purchase unsubscribing can run
	/// twice.
	/// </summary>
	private void removeUnibillerListeners()
	{
		Payments.onPurchaseComplete -= onPurchaseCompleteEvent;
		Payments.onPurchaseCancelled -= onPurchaseCancelled;
		Payments.onPurchaseFailed -= onPurchaseFailed;
	}

	/// <summary>
	/// Adds the heart slot before hiding and closing; the success banner is passed 0 seconds.
	/// </summary>
	private void onPurchaseCompleteEvent(string id)
	{
		removeUnibillerListeners();

		HeartManager.instance.addHeartSlot();

		hideAll();

		AudioManager.sendSFXPurchase();

		closePopup();
		PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText",TextManager.Instance.getText("TID_BUY_SUCCESS"),0f,null);
	}

	private void onPurchaseFailed(string id)
	{
		removeUnibillerListeners();
		
		showError();
	}

	/// <summary>
	/// A cancel only unlocks and restores the view; the popup stays open for another try.
	/// </summary>
	private void onPurchaseCancelled(string id)
	{
		removeUnibillerListeners();
		
		RemoveLockDownMode();
	}
}
