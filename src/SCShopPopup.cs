/*
 * Runs a shop where soft-currency bundles are bought with gold. start binds three item panels to
 * soft-currency config entries with ids 0 to 2, prepares hidden status panels for lockdown, error,
 * completion and no connection, and then runs the base setup. A click checks the gold balance and
 * either opens a confirmation popup, whose confirm callback doPurchase credits the bundle and
 * debits the gold, or opens the gold shop. _GoingToBuyItem carries the chosen bundle from the
 * click to that callback, and the static _BuyLock makes every shop instance ignore clicks while it
 * is set.
 */
using System;
using UnityEngine;
using com.valnoza.config.generated;

public class SCShopPopup : PopupBase
{
    private const float COMPLETE_TIME_WAIT = 3f;
    private const int ITEM_PANEL_COUNT = 3;

    private GameObject _LockDownPanel;
    private GameObject _ErrorPanel;
    private GameObject _CompletePanel;
    private GameObject _NoConnectionPanel;
    private Transform _Spinner;
    private GameObject _Sparkle_3;
    private SoftCurrencyEntry _GoingToBuyItem;
    private ShopItemButton[] shopItemList = new ShopItemButton[ITEM_PANEL_COUNT];
    /// <summary>
    /// Static, so one lock state is shared by every shop instance and outlives this one.
    /// </summary>
    private static bool _BuyLock = false;

    protected override void start()
    {
        int i = 0;
        GameObject itemPanel = null;
        ShopItemButton shopItem = null;
        string ItemPanelName = String.Empty;

        //load SC items
        for (i = 0; i < ITEM_PANEL_COUNT; i++)
        {
            // Panels are numbered from 1, while config ids and button ids start at 0, so
            // ItemPanel1 shows entry 0.
            ItemPanelName = "ItemPanel" + (i + 1);
            itemPanel = transform.Find(ItemPanelName).gameObject;
            if (itemPanel != null)
            {
                shopItem = new ShopItemButton(itemPanel);
                shopItemList[i] = shopItem;

                // load item here
                SoftCurrencyEntry item = Config.Instance.SoftCurrencyManager.FindById(i);
                // A panel with no config entry gets no click listener and is not registered with
                // addButton.
                if (item != null)
                {
                    // buyClickHandler later uses this id as the index into shopItemList.
                    shopItem.interactiveObject.id = i;
                    shopItem.interactiveObject.addEventListener(InteractiveEvent.ON_CLICK, buyClickHandler);
                    shopItem.setSCItem(item);
                    addButton(shopItem.interactiveObject.gameObject, true);
                }
            }
            else
            {
                Debug.LogError("Could not find: " + ItemPanelName);
            }
        }

        _Sparkle_3 = GameObject.Find("ShopSparkle3");
        // Adds the sparkle to the base class's particle list.
        _Particles.Add(_Sparkle_3);
        // load Buy Locker
        _LockDownPanel = transform.Find("BuyLockDown").gameObject;
        _LockDownPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText(Collectible.ID_TID_SHOP_PURCHASE_ONGOING);
        _LockDownPanel.SetActive(false);
        // The spinner is a child of the lockdown panel, so update turns it only while that panel
        // is shown.
        _Spinner = _LockDownPanel.transform.Find("SprinnerOuter");

        // load Buy Error
        _ErrorPanel = transform.Find("BuyError").gameObject;
        _ErrorPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText(Collectible.ID_TID_SHOP_PURCHASE_FAIL);
        _ErrorPanel.SetActive(false);

        // load Complete Buy
        _CompletePanel = transform.Find("BuyComplete").gameObject;
        _CompletePanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText(Collectible.ID_TID_SHOP_PURCHASE_SUCCESS);
        _CompletePanel.SetActive(false);

        // load No Connection
        _NoConnectionPanel = transform.Find("NoConnection").gameObject;
        _NoConnectionPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText(Collectible.ID_TID_SHOP_PURCHASE_DISCONNECTED);
        _NoConnectionPanel.SetActive(false);

        base.start();

        // Set after base.start; with the 1400 by 1200 size, ct is placed at (670, 600, 0).
        ct.transform.localPosition = new Vector3(getPopupSize().x / 2 - 30, getPopupSize().y / 2, 0);
        showTopbar();

        _TitleLabel.text = TextManager.Instance.getText(Collectible.ID_TID_TITLE_SC_SHOP);
    }

    protected override void update()
    {
        if (_Spinner.gameObject.activeInHierarchy)
        {
            // Vector3.back times 500 turns the spinner 500 degrees per second about the z axis.
            _Spinner.Rotate(Vector3.back * 500 * Time.deltaTime);
        }
        base.update();
    }

    /// <summary>
    /// Empty override that leaves the top bar shown when other code calls hideTopbar;
    /// buyClickHandler bypasses it with base.hideTopbar before the confirmation popup.
    /// </summary>
    protected override void hideTopbar()
    {
        //SHOP COINS
    }

    public override void closePressed()
    {
        // Every item button is detached and cleaned before the popup closes.
        for (int i = 0; i < shopItemList.Length; i++)
        {
            shopItemList[i].interactiveObject.removeAllEventListeners();
            shopItemList[i].clean();
        }


        // Calls base.closePopup directly.
        base.closePopup();
    }

    private void buyClickHandler(IBaseEvent baseEvent = null)
    {
        // While the shared lock is set, every click is ignored.
        if (!SCShopPopup._BuyLock)
        {
            InteractiveObject clickObject = baseEvent.target.GetComponent<InteractiveObject>();
            // The clicked object's id indexes shopItemList; ids at or above its length are
            // ignored.
            if (clickObject != null && clickObject.id < shopItemList.Length)
            {
                // The chosen entry is kept in a field because doPurchase runs later, from the
                // confirmation popup.
                _GoingToBuyItem = shopItemList[clickObject.id].getSCItem();

                if (_GoingToBuyItem != null)
                {
                    // An equal balance is enough: a price of 100 with 100 gold goes on to
                    // confirmation.
                    if (Payments.GetGoldBalance() >= _GoingToBuyItem.GoldPrice)
                    {
                        Debug.Log("I have enough money, buy");
                        Debug.Log("*Open buy consumable...");
                        ConfirmHCPopup confirmSpending = PopupManager.instance.openPopup<ConfirmHCPopup>("Popups/ConfirmHCPopup");
                        confirmSpending.setParams(TextManager.Instance.getText(_GoingToBuyItem.Tid),
                                                  TextManager.Instance.getText(_GoingToBuyItem.Description),
                                                  _GoingToBuyItem.CurrencyIcon,
                                                  null,
                                                  null,
                                                  null,
                                                  null,
                                                  TextManager.Instance.getText(Collectible.ID_TID_BUY_FOR),
                                                  doPurchase,
                                                  true,
                                                  _GoingToBuyItem.GoldPrice.ToString(),
                                                  true,
                                                  "UIAtlases/CurrencyAtlas");
                        base.hideTopbar();
                    }
                    else
                    {
                        // Cleared so no earlier choice is left behind when the player is sent to
                        // the gold shop.
                        _GoingToBuyItem = null;
                        PopupManager.instance.openPopup<HCShopPopup>("Popups/HCShopPopup");
                    }
                }
            }
        }
    }

    private void doPurchase (PopupBase p)
    {
        // Needs _GoingToBuyItem set by buyClickHandler. The event name is "bundle_" plus the entry
        // id, for example "bundle_2".
        CRM.sendEvent("coins_purchase", CRM.TYPE_SOFT_CURRENCY, null, "bundle_" + _GoingToBuyItem.Id, _GoingToBuyItem.GoldPrice.ToString());
        // Soft currency is credited before the gold debit below.
        SoftCurrencyManager.creditBalance(_GoingToBuyItem.Amount);
        Payments.DebitBalance(Payments.currencyGoldIdentifier, _GoingToBuyItem.GoldPrice);
        _GoingToBuyItem = null;

        AudioManager.sendSFXPurchase();
        // Closes the confirmation popup passed in, then this shop.
        p.closePopup();
        closePopup();
    }

    /* lockDown starts */

    /// <summary>
    /// Locks the down for buy mode.
    /// </summary>
    private void LockDownForBuyMode()
    {
        // Hides every item panel, shows the lockdown panel with its spinner, hides the base art
        // and sets the shared lock.
        for (int i = 0; i < shopItemList.Length; i++)
        {
            shopItemList[i].main.SetActive(false);
        }

        _LockDownPanel.SetActive(true);

        //close base art
        hideShowBaseArt(false);
        _BuyLock = true;
    }

    /// <summary>
    /// Removes the lock down mode.
    /// </summary>
    private void RemoveLockDownMode()
    {
        // Reverses LockDownForBuyMode and also hides the complete panel. The length check always
        // passes, because the array has ITEM_PANEL_COUNT slots.
        if (shopItemList.Length > 0)
        {
            for (int i = 0; i < shopItemList.Length; i++)
            {
                shopItemList[i].main.SetActive(true);
            }
            _CompletePanel.SetActive(false);
            _LockDownPanel.SetActive(false);
            //open base art
            hideShowBaseArt(true);
            _BuyLock = false;
        }
    }

    private void hideShowBaseArt(bool value)
    {
        // ct, the title bar, the title label and the background rect are toggled together.
        ct.gameObject.SetActive(value);
        _TitleBar.enabled = value;
        _TitleLabel.enabled = value;
        _BGRect.enabled = value;
    }

    private void showError()
    {
        // Clears the lock and every panel before closing, then shows a banner with the buy-error
        // text and a 5f argument.
        hideAll();
        closePopup();
        PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText(Collectible.ID_TID_BUY_ERROR), 5f);
    }

    private void hideAll()
    {
        // Resetting the shared lock here stops a later shop instance from staying locked.
        _BuyLock = false;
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

    // show popup without connection to Batch server
    private void showNoConnection()
    {
        // Shows only the no-connection panel; unlike hideAll, it leaves the lock and the base art
        // unchanged.
        for (int i = 0; i < shopItemList.Length; i++)
        {
            shopItemList[i].main.SetActive(false);
        }

        //switch panels
        _LockDownPanel.SetActive(false);
        _ErrorPanel.SetActive(false);
        _CompletePanel.SetActive(false);
        _NoConnectionPanel.SetActive(true);
    }


    private void showCannotPurchase()
    {
        //USING THE NoConnectionPanel as our generic panel - replacing the text.
        for (int i = 0; i < shopItemList.Length; i++)
        {
            shopItemList[i].main.SetActive(false);
        }

        //switch panels
        _LockDownPanel.SetActive(false);
        _ErrorPanel.SetActive(false);
        _CompletePanel.SetActive(false);
        _NoConnectionPanel.SetActive(true);

        // The replacement text stays on the panel, so a later showNoConnection on this instance
        // shows the unable-to-purchase text.
        _NoConnectionPanel.transform.FindChild("InfoLabe").GetComponent<UILabel>().text = TextManager.Instance.getText(Collectible.ID_TID_UNABLE_TO_PURCHASE);
    }
    /* lockDown ends */

    protected override Vector2 getPopupSize()
    {
        return new Vector2(1400, 1200);
    }
}
