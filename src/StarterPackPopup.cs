/*
 * Runs the starter pack purchase popup. initBG fills the labels from text and config, and
 * setButtons builds the buy button from the store's localized price and shows a derived old price.
 * Each frame updateBuyButtons turns heart slots, network and payment readiness into a bitmask that
 * decides between the buy button and a no-connection label. A click locks the popup, subscribes to
 * the Payments events and starts the purchase. Completion grants the pack and a heart slot,
 * failure shows an error banner, and cancellation restores the normal view.
 */
using System;
using UnityEngine;
using com.valnoza.config.generated;
using System.Text.RegularExpressions;

public class StarterPackPopup : PopupBase
{
	private const string STARTER_PACK_PRODUCT_ID = "com.valnoza.starterPack";
	/// <summary>
	/// The current price is treated as this fraction of the crossed-out old price, so old = current
	/// / 0.3.
	/// </summary>
	private const float REMAINING_PRICE_PCT	= 0.3f;
	
	/// <summary>
	/// Flags OR'd into the slot error mask; any value above BIT_SLOTS_FULL means the pack cannot be
	/// bought.
	/// </summary>
	private const int BIT_SLOTS_FULL 	= 1;
	private const int BIT_NO_NEWTWORK	= 2;
	private const int BIT_NO_UNIBILL 	= 4;
	
	/// <summary>
	/// Static, so it is shared by every instance; while set, clicks and button refreshes are
	/// ignored until a purchase ends.
	/// </summary>
	private static bool _BuyLock = false;
	
	public GameObject _LockDownPanel;
	public GameObject _ErrorPanel;
	public GameObject _CompletePanel;
	public GameObject _NoConnectionPanel;
	public Transform _PrchaseSpinner;
	public Transform _Rays;
	public Transform _ButtonContainer;
	public UILabel _DescLabel;
	public UILabel _HeartLabel;
	public UISprite _HeartIcon;
	public UILabel _GoldLabel;
	public UILabel _SilverLabel;
	public UILabel _NoConnectionLabel;
	public UILabel _OldPriceLabel;
	
	protected TextButton _BuyPackButton;
	private PurchasableItemMulti _ExtraSlotItem;
	private int _SlotErrors = 0;
	private string _FormatString = "#.#0";
	
	protected override Vector2 getPopupSize()
	{
		return new Vector2(1350f, 1500f);
	}	
	
	protected override void start()
	{
		initBG();
	}
	
	protected override void initBG()
	{
		base.initBG();
		showTopbar();

		// Tells StarterPackManager the popup was shown each time it is initialised.
		StarterPackManager.instance.markPopupShown();
		
		_TitleLabel.text 		= TextManager.Instance.getText( "TID_STARTER_PACK_TITLE" );
		_DescLabel.text 		= TextManager.Instance.getText( "TID_STARTER_PACK_DESC", new string[]{ StarterPackManager.instance.getRemainingTimeString() } );
		_HeartLabel.text 		= TextManager.Instance.getText( "TID_STARTER_PACK_HEART" );
		_GoldLabel.text 		= TextManager.Instance.getText( "TID_STARTER_PACK_GOLD", new string[]{ Config.Instance.StarterPackManager.All[0].HcPrize.ToString() } );
		_SilverLabel.text		= TextManager.Instance.getText( "TID_STARTER_PACK_SILVER", new string[]{ Config.Instance.StarterPackManager.All[0].ScPrize.ToString() } );
		
		_LockDownPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text 	= TextManager.Instance.getText("TID_SHOP_PURCHASE_ONGOING");
		_LockDownPanel.SetActive(false);
		_ErrorPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text 		= TextManager.Instance.getText("TID_SHOP_PURCHASE_FAIL");
		_ErrorPanel.SetActive(false);
		_CompletePanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text 	= TextManager.Instance.getText("TID_SHOP_PURCHASE_SUCCESS");
		_CompletePanel.SetActive(false);
		_NoConnectionPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_SHOP_PURCHASE_DISCONNECTED");
		_NoConnectionPanel.SetActive(false);
		
		setButtons();
		
		_Particles.Add(GameObject.Find ("ConsumableSparkle"));
		transform.localScale = Vector3.one * ScreenSizer.smallWidthScale;
	}
	
	/// <summary>
	/// Left empty so the top bar stays visible while this popup is open.
	/// </summary>
	protected override void hideTopbar()
	{
		// we dont want the top bar to be hidden
	}
	
	public override void clean()
	{
		_BuyPackButton.interactiveObject.removeAllEventListeners();
		base.clean();
	}
	
	private void setButtons()
	{
		_ExtraSlotItem = Payments.getPurchasableItemWithId(STARTER_PACK_PRODUCT_ID);
		string priceLocal = _ExtraSlotItem.localizedPriceString;
			
		_NoConnectionLabel.enabled = false;
		_BuyPackButton = new TextButton("StarterPackPopup.MiddleButton", priceLocal);	
		_BuyPackButton.interactiveObject.removeAllEventListeners();
		_BuyPackButton.interactiveObject.addEventListener("OnClick", buyPackClicked);
		addButton(_BuyPackButton.gameObject);
		
		setOldPrice(priceLocal);
		
		if( _BuyPackButton.text == string.Empty ) // Gooolle store local price retriving is taking too log so default text is €$£¥
		{
			_BuyPackButton.text = "€$£¥";
		}
		updateBuyButtons( true );
	}
	
	private void setOldPrice(string priceLocal)
	{
		try
		{
			// The first run of digits, commas and dots is taken as the number. For example,
			// "$0.99" gives 0.99 / 0.3 = 3.3, shown as "$3.30". "1,99 €" parses as 1.99, gives
			// "6.63 €", and becomes "6,63 €" because the source used a comma.
			var value = Regex.Match(priceLocal, @"([\d,.]+)", RegexOptions.CultureInvariant).Value;
			float newPrice = float.Parse(value.Replace(",", "."));
			
			newPrice /= REMAINING_PRICE_PCT;
			string oldPrice = priceLocal.Replace(value, newPrice.ToString(_FormatString));
			
			if(priceLocal.Contains(","))
				oldPrice = oldPrice.Replace(".", ",");
			
			_OldPriceLabel.text = oldPrice;
		}
		catch(Exception e)
		{
			Debug.LogWarning("Couldn't parse price & sign from localized price: " + priceLocal + " " + e);
		}
	}
	
	/// <summary>
	/// After the popup opens we need to check the state of the client and server in order to display the correct state
	/// E.g. All ok to buy, flagClient is not up to date, localized heart price etc...
	/// This method is called
	/// </summary>
	private void updateBuyButtons(bool force)
	{
		if(!_BuyLock)
		{
			// For example, slots full with no network gives 1 | 2 = 3, which hides the buy button
			// and shows the no-connection text. Slots full alone gives 1, which keeps the button
			// and only dims the heart line.
			int slotErrors = (HeartManager.instance.canBuyHeartSlot()) ? 0 : BIT_SLOTS_FULL;
			slotErrors |= (!HandleServerRequestsHTTP.NetworkAccess) 		? BIT_NO_NEWTWORK : 0;
			slotErrors |= (GeneralManager.UnibillerInitState == UnibillState.CRITICAL_ERROR) 		? BIT_NO_UNIBILL : 0;
			
			// Labels are rewritten only when forced or when the mask changes, so the per-frame
			// call from update is cheap in the usual case.
			if(force || slotErrors != _SlotErrors)
			{
				_HeartLabel.text = ((slotErrors & BIT_SLOTS_FULL) > 0) ? TextManager.Instance.getText("TID_HEART_BUY_EXTRA_CANT_BUY") : TextManager.Instance.getText( "TID_STARTER_PACK_HEART" );
				_HeartLabel.color = _HeartIcon.color = ((slotErrors & BIT_SLOTS_FULL) > 0) ? new Color(1f,1f,1f,.5f) : Color.white;
				
				if(slotErrors <= BIT_SLOTS_FULL)
				{
					_BuyPackButton.gameObject.SetActive(true);
					_NoConnectionLabel.enabled = false;
					_ExtraSlotItem = Payments.getPurchasableItemWithId(STARTER_PACK_PRODUCT_ID);
					string priceLocal = _ExtraSlotItem.localizedPriceString;
					_BuyPackButton.text = priceLocal;
				}
				else
				{
					_BuyPackButton.gameObject.SetActive(false);
					_NoConnectionLabel.enabled = true;
					
					// No network takes priority over the payment-system error when both bits are
					// set.
					if( (slotErrors & BIT_NO_NEWTWORK) != 0 )
						_NoConnectionLabel.text = TextManager.Instance.getText("TID_STARTER_PACK_NO_CONNECTION");
					else if( (slotErrors & BIT_NO_UNIBILL) != 0 )
						_NoConnectionLabel.text = TextManager.Instance.getText("TID_STARTER_PACK_NO_UNIBILL");
				}
				
				_SlotErrors = slotErrors;
			}
		}
	}
	
	/// <summary>
	/// Focus and pause changes force a refresh, because network or store state may have changed
	/// meanwhile.
	/// </summary>
	private void OnApplicationFocus(bool focusStatus)
	{
		updateBuyButtons( true );
	}
	
	public void OnApplicationPause(bool p)
	{
		updateBuyButtons( true );
	}
	
	protected override void update()
	{
		if(_PrchaseSpinner.gameObject.activeInHierarchy)
		{
			_PrchaseSpinner.Rotate(Vector3.back * 500f * Time.deltaTime);
		}
		updateBuyButtons( false );
		// Rebuilt every frame so the remaining-time string in the description stays current.
		_DescLabel.text = TextManager.Instance.getText( "TID_STARTER_PACK_DESC", new string[]{ StarterPackManager.instance.getRemainingTimeString() } );
		base.update();
	}
	
	
	
	private void buyPackClicked(IBaseEvent baseEvent = null)
	{
		InteractiveObject io = null;
		
		if( _BuyLock == false )
		{
			if( GeneralManager.UnibillerInitState != UnibillState.CRITICAL_ERROR)
			{
				io = baseEvent.target.GetComponent<InteractiveObject>();
				if( io != null)
				{
					if(this._ExtraSlotItem != null)
					{
						// The UI is locked and the listeners attached before the purchase starts,
						// so an immediate result is still caught.
						LockDownForBuyMode();
						Payments.initiatePurchase( this._ExtraSlotItem );
					}
				}
			}
			else
			{		
				showError();
			}
		}
	}
	
	private void LockDownForBuyMode()
	{
		hideShowBaseArt(false);
		_BuyPackButton.gameObject.SetActive(false);
		_LockDownPanel.SetActive(true);
		
		// _BuyLock stays set until RemoveLockDownMode or hideAll clears it.
		_BuyLock = true;
		addUnibillerListeners();
	}
	
	private void hideShowBaseArt(bool value)
	{
		ct.gameObject.SetActive(value);
		_Rays.gameObject.SetActive(value);
		_TitleBar.gameObject.SetActive(value);
		_TitleLabel.enabled = value;
		_BGRect.gameObject.SetActive(value);
		_DescLabel.enabled = value;
		_ButtonContainer.gameObject.SetActive(value);
		transform.Find("StarterContentPanel").gameObject.SetActive(value);
	}
	
	private void RemoveLockDownMode()
	{
		// Restores the base art and buy button after a cancel, and clears the lock so updates and
		// clicks work again.
		if(_BuyPackButton != null)
		{
			_BuyPackButton.gameObject.SetActive(true);
			_CompletePanel.SetActive(false);
			_LockDownPanel.SetActive(false);
			hideShowBaseArt(true);
			
			removeUnibillerListeners();
			
			_BuyLock = false;
		}
	}
	
	private void showError()
	{
		// Clears the lock and listeners, closes the popup and shows a 5-second error banner.
		hideAll();
		
		closePopup();
		
		// show error banner
		PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText("TID_BUY_ERROR"), 5f, null);
	}
	
	private void hideAll()
	{
		_BuyLock = false;
		removeUnibillerListeners();
		hideShowBaseArt (false);
		_BuyPackButton.gameObject.SetActive(false);
		_NoConnectionPanel.SetActive(false);
		_LockDownPanel.SetActive(false);
		_ErrorPanel.SetActive(false);
		_CompletePanel.SetActive(false);
	}
	
	private void addUnibillerListeners()
	{
		Payments.onPurchaseComplete += onPurchaseCompleteEvent;
		Payments.onPurchaseCancelled += onPurchaseCancelled;
		Payments.onPurchaseFailed += onPurchaseFailed;
	}
	
	private void removeUnibillerListeners()
	{
		Payments.onPurchaseComplete -= onPurchaseCompleteEvent;
		Payments.onPurchaseCancelled -= onPurchaseCancelled;
		Payments.onPurchaseFailed -= onPurchaseFailed;
	}
		
	#region unibiller calbacks
	
	private void onPurchaseCompleteEvent(string id)
	{
		// Completion events for other product ids are ignored, and the listeners stay attached.
		if( id == STARTER_PACK_PRODUCT_ID)
		{
				StarterPackManager.instance.buyStarterPack();
				// remove reference to the callback methods. no need to listen to those
				removeUnibillerListeners();
				
				// The pack also adds a heart slot, on top of what
				// StarterPackManager.buyStarterPack grants.
				HeartManager.instance.addHeartSlot();
				
				hideAll();
				AudioManager.sendSFXPurchase();
				
				closePopup();
				
				PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText("TID_BUY_SUCCESS"), 0f, null);
		}
	}
	
	private void onPurchaseFailed( string id)
	{
		// remove reference to the callback methods. no need to listen to those
		removeUnibillerListeners();
		// A failure closes the popup with an error banner, while a cancel below only unlocks the
		// popup.
		showError();
	}
	private void onPurchaseCancelled( string id )
	{
		// remove reference to the callback methods. no need to listen to those
		removeUnibillerListeners();
		RemoveLockDownMode();
	}
	#endregion  //unibiller calbacks
}
