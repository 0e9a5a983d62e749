/*
 * Booster button for one consumable entry. setItemFromEntry sets its icon and lock overlay, and
 * its look depends on stock: an owned button is full size with an optional pulsing highlight,
 * while an empty one is smaller, shows a "+" badge and bounces when clicked. Clicking an unlocked
 * empty button, when the tutorial allows it, opens a hard- or soft-currency confirm popup.
 * doPurchase then pays, adds one item and refreshes the button, or opens a shop if the player
 * can't pay. Clicking a locked button shows the lock popper instead. Awake expects LabelBG,
 * LockOverlay, Highlight and LabelBG/Plus children.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class ConsumableButtonPopup : MonoBehaviour
{
    protected const bool PRE_GAME_BOOSTER_TOGGLABLE_BUTTONS = false;
    
    protected const float NORMAL_BUTTON_SCALE = 0.9f;
    protected const float BIG_BUTTON_SCALE = 1.0f;

    protected const int TEXT_SIZE_NUMBER = 70;
    protected const int COUNTER_SIZE = 80;
    
    protected const string LABEL_GB_GREEN = "booster_number_01";
    protected const string LABEL_GB_RED = "booster_number_02";
    protected const string LABEL_GB_BLUE = "booster_number_03";

    protected const string LOCKED = "booster_00";

    protected UISprite _Plus;

    protected UISprite _Button;
    protected UISprite _LabelBG;
    protected UISprite _Highlight;
    
    protected UISprite _LockOverlay;

    protected UIToggle _Toggle;

    protected ButtonClickTweener _Tweener;
    
    protected ConsumablesEntry _Entry;

    protected bool _Owned;
    protected bool _Unlocked;

    void Awake()
    {
        _Button = GetComponent<UISprite>();
        _LabelBG = transform.FindChild("LabelBG").GetComponent<UISprite>();
        // The counter badge is forced square at COUNTER_SIZE.
        _LabelBG.width = _LabelBG.height = COUNTER_SIZE;

        _LockOverlay = transform.FindChild("LockOverlay").GetComponent<UISprite>();

        _Plus = _LabelBG.transform.FindChild("Plus").GetComponent<UISprite>();

        _Toggle = GetComponent<UIToggle>();
        
        _Highlight = transform.FindChild("Highlight").GetComponent<UISprite>();
        _Tweener = GetComponent<ButtonClickTweener>();
    }

    public virtual void setItemFromEntry(ConsumablesEntry e, bool sparkle, bool unlocked)
    {
        _Entry = e;
        _Unlocked = unlocked;
        _Toggle.enabled = false;
        
        // Starts from the not-owned state each time. A null entry only hides the button, leaving
        // _Owned false, so Update won't pulse it.
        _Owned = false;
        _LabelBG.gameObject.SetActive(false);

        if (e == null)
        {
            _Button.gameObject.SetActive(false);
        }
        else
        {
            _Button.spriteName = e.IconGameBG;
            
            // The lock overlay shows whenever the entry isn't unlocked.
            _LockOverlay.gameObject.SetActive(!unlocked);
            
            int numItem = PlayerProfile.Instance.Inventory.getItemCount(e.Id);
            // No stock: the click bounce is enabled, the blue "+" badge shows only if the entry is
            // unlocked, the highlight is hidden and the scale is 0.9.
            if (numItem == 0)
            {
                _Tweener.enabled = true;

                _LabelBG.gameObject.SetActive(unlocked);
                _LabelBG.spriteName = LABEL_GB_BLUE;
                _Highlight.gameObject.SetActive(false);
                _Plus.gameObject.SetActive(true);

                transform.localScale = Vector3.one * NORMAL_BUTTON_SCALE;
            }
            else
            {
                // Owned: Update pulses the highlight, the bounce is off, the scale is 1.0, and
                // sparkle decides whether the highlight is visible at all.
                _Owned = true;

                _Tweener.enabled = false;
                _LabelBG.gameObject.SetActive(false);
                _Highlight.gameObject.SetActive(sparkle);
                _Plus.gameObject.SetActive(false);

                transform.localScale = Vector3.one * BIG_BUTTON_SCALE;
            }
        }
    }

    public void showPopper()
    {
        // The lock popper opens only while the tutorial instructor is hidden.
        if (TutorialManager.isInstructorHidden())
        {
            LockedConsuPopper.create().set(_Entry, _Button);
        }
    }

    public virtual void onClick()
    {
        if (_Entry != null)
        {
            // Only a zero-stock click starts a purchase; a click on an owned button does nothing
            // here. TutorialManager.handleButton can also block the purchase.
            if (_Unlocked)
            {
                int numItem = PlayerProfile.Instance.Inventory.getItemCount(_Entry.Id);
                if (TutorialManager.handleButton(_Entry.Id))
                {
                    if (numItem == 0)
                    {
                        Debug.Log("arrr");
						string price = string.Empty;
                        ConfirmPurchasePopupBase popup;
						// A positive hard-currency price takes precedence; otherwise the
						// soft-currency price and popup are used.
						if(_Entry.PriceHC > 0)
						{
							price = _Entry.PriceHC.ToString();
							popup = PopupManager.instance.openPopup<ConfirmHCPopup>("Popups/ConfirmHCPopup");
						}
						else
						{
							price = _Entry.PriceSC.ToString();    
							popup = PopupManager.instance.openPopup<ConfirmSCPopup>("Popups/ConfirmSCPopup");
						}
						
                        popup.setParams( 
                            TextManager.Instance.getText(_Entry.Tid),
                            TextManager.Instance.getText(_Entry.Description, new string[] { _Entry.Power.ToString() }),
                            _Entry.IconGameBG, 
                            null,
                            null,
                            null,
                            null,
                            TextManager.Instance.getText("TID_BUY_FOR"),
                            doPurchase,
                            true,
                            price,
                            true,
                            null
                        );

                        // The tutorial may present the purchase as free.
                        if (TutorialManager.showFreePrice(_Entry.Id))
                        {
                            popup.setFree();
                        }
                    }
                }
            }
            else
            {
                showPopper();
            }
        }
    }

    protected virtual void doPurchase(PopupBase p)
    {
        // During the tutorial the popup may just close without anything being bought.
        if (TutorialManager.dontReallyBuy(_Entry.Id))
        {
            p.closePopup();
        }
        else if (_Entry.PriceHC > 0)
        {
            // The item, the event, the sound and the refresh all happen only if payment succeeds.
            // On failure the confirm popup stays open and the hard-currency shop opens on top of
            // it.
            if (BuyHandler.buyConsu((decimal)_Entry.PriceHC))
            {
                PlayerProfile.Instance.Inventory.add(_Entry.Id, 1, true);
                CRM.sendEvent("coins_purchase", "boosters", null, "booster_" + _Entry.Id, _Entry.PriceHC.ToString(), null, null);
                AudioManager.sendSFXPurchase();
                p.closePopup();
                
                // Refreshes with sparkle on, so the newly owned button shows its highlight.
                setItemFromEntry(_Entry, true, true);
            }
            else
            {
                PopupManager.instance.openPopup<HCShopPopup>("Popups/HCShopPopup");
                Debug.Log("Out of Cash, open popup");
            }
        }
        else
        {
            // Soft-currency path: the balance is checked before purchase is called. If it is
            // short, the soft-currency shop opens instead.
            if (SoftCurrencyManager.getBalance() >= _Entry.PriceSC)
            {
                SoftCurrencyManager.purchase(_Entry);
                AudioManager.sendSFXPurchase();
                PlayerProfile.Instance.Inventory.add(_Entry.Id, 1, true);
                CRM.sendEvent("soft_purchase", "boosters", null, "booster_" + _Entry.Id, _Entry.PriceSC.ToString(), null, null);
                p.closePopup();

                setItemFromEntry(_Entry, true, true);
            }
            else
            {
                PopupManager.instance.openPopup<SCShopPopup>("Popups/SCShopPopup");
                Debug.Log("Out of Cash, open popup");
            }
        }
    }

    /// <summary>
    /// Returns the entry only while at least one is in stock, otherwise null.
    /// </summary>
    public ConsumablesEntry selectedEntry()
    {
        if (_Entry != null && PlayerProfile.Instance.Inventory.getItemCount(_Entry.Id) > 0)
        {
            return _Entry;
        }
        
        return null;
    }

    protected void updateHighlight()
    {
        // t swings between 0 and 1 about every 2.09 s, taking scale from 1.1 (t = 0) to 0.9 (t =
        // 1) and alpha from 1 to 0.6. Real time keeps it pulsing even when timeScale is 0.
        float t = (1f + Mathf.Sin(Time.realtimeSinceStartup * 3f)) / 2f;
        float deltaT = 1.1f - 0.2f * t;
        _Highlight.transform.localScale = Vector3.one * deltaT;
        _Highlight.alpha = 1f - (t * 0.4f);
    }

    void Update()
    {
        if (_Owned)
        {
            updateHighlight();
        }
    }
}
