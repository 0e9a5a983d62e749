/*
 * Shows a hard-currency shop of five item panels, binding each panel index to the matching entry
 * of Payments.AllPurchasableItems. A click on a bound panel locks the popup into buy mode,
 * subscribes to the Payments purchase events and starts the purchase. Completion closes the popup
 * with a success banner, failure closes it with an error banner, and cancellation restores the
 * panels. The static _BuyLock, shared by every instance, blocks further clicks and closing while a
 * purchase is pending. Without network access or with a critical billing init state, the panels
 * are hidden and a message panel is shown instead.
 */
using UnityEngine;

public class HCShopPopup : PopupBase
{
	private const float COMPLETE_TIME_WAIT = 3f;

	private const int ITEM_PANEL_COUNT = 5;

	/// <summary>
	/// Set by LockDownForBuyMode and cleared by RemoveLockDownMode or hideAll; being static, it
	/// stays set across instances until one of those runs.
	/// </summary>
	private static bool _BuyLock = false;

	private GameObject _LockDownPanel;

	private GameObject _ErrorPanel;

	private GameObject _CompletePanel;

	private GameObject _NoConnectionPanel;

	private Transform _Spinner;

	private GameObject _Sparkle_1;

	private GameObject _Sparkle_2;

	private GameObject _Sparkle_3;

	/// <summary>
	/// Slot i holds the panel named ItemPanel(i+1); i is also stored as the panel's interactive id,
	/// which buyClickHandler uses to find the item again.
	/// </summary>
	private ShopItemButton[] shopItemList = new ShopItemButton[5];

	protected override void start()
	{
		int i = 0;
		string s = string.Empty;
		for (i = 0; i < ITEM_PANEL_COUNT; i++)
		{
			s = "ItemPanel" + (i + 1);
			GameObject gameObject = base.transform.Find(s).gameObject;
			if (gameObject != null)
			{
				ShopItemButton shopItemButton = new ShopItemButton(gameObject);
				shopItemList[i] = shopItemButton;
				// Unbound panels are still stored but get no click listener and no item: with
				// three purchasable items, panels 4 and 5 stay inert, and offline or after a
				// critical billing error all five do.
				if (!HandleServerRequestsHTTP.NetworkAccess || Payments.initState == UnibillState.CRITICAL_ERROR || i >= Payments.AllPurchasableItems.Count)
				{
					continue;
				}
				shopItemButton.interactiveObject.id = i;
				shopItemButton.interactiveObject.addEventListener("OnClick", buyClickHandler);
				shopItemButton.setHCItem(Payments.AllPurchasableItems[i]);
			}
			else
			{
				Debug.LogError("Could not find: " + s);
			}
		}
		_Sparkle_1 = GameObject.Find("ShopSparkle1");
		_Sparkle_2 = GameObject.Find("ShopSparkle2");
		_Sparkle_3 = GameObject.Find("ShopSparkle3");
		_Particles.Add(_Sparkle_1);
		_Particles.Add(_Sparkle_2);
		_Particles.Add(_Sparkle_3);
		_LockDownPanel = base.transform.Find("BuyLockDown").gameObject;
		// Each status panel gets its localized text up front and starts hidden; later methods
		// mostly just toggle visibility.
		_LockDownPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_SHOP_PURCHASE_ONGOING");
		_LockDownPanel.SetActive(false);
		_Spinner = _LockDownPanel.transform.Find("SprinnerOuter");
		_ErrorPanel = base.transform.Find("BuyError").gameObject;
		_ErrorPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_SHOP_PURCHASE_FAIL");
		_ErrorPanel.SetActive(false);
		_CompletePanel = base.transform.Find("BuyComplete").gameObject;
		_CompletePanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_SHOP_PURCHASE_SUCCESS");
		_CompletePanel.SetActive(false);
		_NoConnectionPanel = base.transform.Find("NoConnection").gameObject;
		_NoConnectionPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_SHOP_PURCHASE_DISCONNECTED");
		_NoConnectionPanel.SetActive(false);
		// No network takes precedence over the billing error check, so only one message panel is
		// set up.
		if (!HandleServerRequestsHTTP.NetworkAccess)
		{
			showNoConnection();
			if (_Sparkle_1 != null && _Sparkle_2 != null && _Sparkle_3 != null)
			{
				_Sparkle_1.gameObject.SetActive(false);
				_Sparkle_2.gameObject.SetActive(false);
				_Sparkle_3.gameObject.SetActive(false);
			}
		}
		else if (GeneralManager.UnibillerInitState == UnibillState.CRITICAL_ERROR)
		{
			if (_Sparkle_1 != null && _Sparkle_2 != null && _Sparkle_3 != null)
			{
				_Sparkle_1.gameObject.SetActive(false);
				_Sparkle_2.gameObject.SetActive(false);
				_Sparkle_3.gameObject.SetActive(false);
			}
			showCannotPurchase();
		}
		base.start();
		// Places the close button near the top-right corner: with the 1400 x 1698 size, at (670,
		// 849).
		ct.transform.localPosition = new Vector3(getPopupSize().x / 2f - 30f, getPopupSize().y / 2f, 0f);
		base.showTopbar();
		_TitleLabel.text = TextManager.Instance.getText("TID_TITLE_HC_SHOP");
	}

	protected override void update()
	{
		if (_Spinner.gameObject.activeInHierarchy)
		{
			// Spins at 500 degrees per second, scaled by frame time, only while the lock-down
			// panel is showing.
			_Spinner.Rotate(Vector3.back * 500f * Time.deltaTime);
		}
		base.update();
	}

	/// <summary>
	/// Left empty so calls to hide the top bar do nothing and it stays visible over the shop.
	/// </summary>
	protected override void hideTopbar()
	{
	}

	public override void closePressed()
	{
		// Ignored while a purchase is pending, so the popup cannot close while Payments may still
		// raise events into it.
		if (!_BuyLock)
		{
			for (int i = 0; i < shopItemList.Length; i++)
			{
				shopItemList[i].interactiveObject.removeAllEventListeners();
				shopItemList[i].clean();
			}
			base.closePopup();
		}
	}

	private void buyClickHandler(IBaseEvent baseEvent = null)
	{
		if (_BuyLock)
		{
			return;
		}
		if (GeneralManager.UnibillerInitState == UnibillState.CRITICAL_ERROR)
		{
			showError();
			return;
		}
		InteractiveObject component = baseEvent.target.GetComponent<InteractiveObject>();
		if (component != null && component.id < shopItemList.Length)
		{
			PurchasableItemMulti hCItem = shopItemList[component.id].getHCItem();
			if (hCItem != null)
			{
				// Locks and subscribes before initiating, so the completion, cancel and failure
				// handlers are attached before the purchase starts.
				LockDownForBuyMode();
				Payments.initiatePurchase(hCItem);
			}
		}
	}

	private void LockDownForBuyMode()
	{
		for (int i = 0; i < shopItemList.Length; i++)
		{
			shopItemList[i].main.SetActive(false);
		}
		_LockDownPanel.SetActive(true);
		hideShowBaseArt(false);
		_BuyLock = true;
		addUnibillerListeners();
	}

	private void RemoveLockDownMode()
	{
		if (shopItemList.Length > 0)
		{
			for (int i = 0; i < shopItemList.Length; i++)
			{
				shopItemList[i].main.SetActive(true);
			}
			_CompletePanel.SetActive(false);
			_LockDownPanel.SetActive(false);
			hideShowBaseArt(true);
			// Returns to the selectable shop after a cancel; the lock is released last.
			removeUnibillerListeners();
			_BuyLock = false;
		}
	}

	private void hideShowBaseArt(bool value)
	{
		ct.gameObject.SetActive(value);
		_TitleBar.enabled = value;
		_TitleLabel.enabled = value;
		_BGRect.enabled = value;
	}

	private void showError()
	{
		hideAll();
		closePopup();
		// hideAll has already released the lock and the listeners, so closing here leaves no
		// pending state; the banner is given a 5 second duration.
		PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText("TID_BUY_ERROR"), 5f);
	}

	private void hideAll()
	{
		_BuyLock = false;
		removeUnibillerListeners();
		hideShowBaseArt(false);
		for (int i = 0; i < shopItemList.Length; i++)
		{
			shopItemList[i].main.SetActive(false);
		}
		_NoConnectionPanel.SetActive(false);
		_LockDownPanel.SetActive(false);
		_ErrorPanel.SetActive(false);
		_CompletePanel.SetActive(false);
	}

	private void showNoConnection()
	{
		removeUnibillerListeners();
		for (int i = 0; i < shopItemList.Length; i++)
		{
			shopItemList[i].main.SetActive(false);
		}
		_LockDownPanel.SetActive(false);
		_ErrorPanel.SetActive(false);
		_CompletePanel.SetActive(false);
		_NoConnectionPanel.SetActive(true);
	}

	private void showCannotPurchase()
	{
		removeUnibillerListeners();
		for (int i = 0; i < shopItemList.Length; i++)
		{
			shopItemList[i].main.SetActive(false);
		}
		_LockDownPanel.SetActive(false);
		_ErrorPanel.SetActive(false);
		_CompletePanel.SetActive(false);
		_NoConnectionPanel.SetActive(true);
		// Reuses the no-connection panel, replacing its text with the unable-to-purchase message.
		_NoConnectionPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_UNABLE_TO_PURCHASE");
	}

	private void addUnibillerListeners()
	{
		Payments.onPurchaseComplete += onPurchaseCompleteEvent;
		Payments.onPurchaseCancelled += onPurchaseCancelled;
		Payments.onPurchaseFailed += onPurchaseFailed;
	}

	private void removeUnibillerListeners()
	{
		// Removing a handler that was never added is a no-op for C# events, so the show methods
		// can call this unconditionally.
		Payments.onPurchaseComplete -= onPurchaseCompleteEvent;
		Payments.onPurchaseCancelled -= onPurchaseCancelled;
		Payments.onPurchaseFailed -= onPurchaseFailed;
	}

	protected override Vector2 getPopupSize()
	{
		return new Vector2(1400f, 1698f);
	}

	private void onPurchaseCompleteEvent(string id)
	{
		hideAll();
		AudioManager.sendSFXPurchase();
		closePopup();
		// Unlike the error banner, this one is passed 0 as its duration argument.
		PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText("TID_BUY_SUCCESS"), 0f);
	}

	private void onPurchaseFailed(string id)
	{
		showError();
	}

	private void onPurchaseCancelled(string id)
	{
		RemoveLockDownMode();
	}
}
