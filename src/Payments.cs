/*
 * Static payment layer over SinoMoGoPay. init sets up the pay SDK, marks the state INITIALISED,
 * creates the gold currency manager and wraps each ChinaIAPManager config entry in a
 * PurchasableItemMulti. initiatePurchase holds one purchase in PurchaseItem, registers three
 * SinomogoPayManager listeners and starts payment; the complete, cancelled and failed handlers
 * raise the matching public event with the product Id, then removeListeners clears PurchaseItem
 * and the listeners. Balance calls go to the gold currency manager, and a missing manager or
 * unknown currency logs an error and returns 0 or false.
 */
using com.valnoza.config.generated;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Payments
{
    #region Private Fields

    private const string PAYMENTS_LOG = "Payments: ";

    private const string CRITICAL_ERROR_ITEM = "ERROR: Purchase Item Is NULL!";
    private const string CRITICAL_ERROR_UNKNOWN = "ERROR: Unknown Internal Critical Error!!!";

    static IGoldCurrencyManager goldCurrencyManager;
    /// <summary>
    /// Starts UNINITIALISED; init sets INITIALISED, and initState's setter lets outside code change
    /// it.
    /// </summary>
    static UnibillState _currentState = UnibillState.UNINITIALISED;
    static List<PurchasableItemMulti> allPurchasableItems;
    /// <summary>
    /// The purchase in flight; while non-null, initiatePurchase refuses a new purchase.
    /// </summary>
    static PurchasableItemMulti PurchaseItem;
    #endregion

    #region Public Fields

    /// <summary>
    /// Each event receives the product Id, or the string Unknown when raised from
    /// onCriticalInternalError.
    /// </summary>
    public static event Action<string> onPurchaseComplete;
    public static event Action<string> onPurchaseCancelled;
    public static event Action<string> onPurchaseFailed;

    #endregion

    #region Public Methods

    public static void init()
    {
        SinoMoGoPay.init();

        _currentState = UnibillState.INITIALISED;

        goldCurrencyManager = new GoldCurrencyManagerChina();
        allPurchasableItems = new List<PurchasableItemMulti>();

        // One wrapper per config entry, in config order; getPurchasableItemWithId searches this
        // list.
        for (int i = 0; i < Config.Instance.ChinaIAPManager.All.Count; ++i)
        {
            var item = new PurchasableItemMulti();
            item.ChinaPurchasable = Config.Instance.ChinaIAPManager.All[i];

            allPurchasableItems.Add(item);
        }
        
        // Runs only after goldCurrencyManager and the item list have been set up.
        GeneralManager.checkAndAddStartGold();

        UnityEngine.Debug.Log("Payments: SinoMoGoPay INIT");
    }
    #endregion

    #region Public Properties

    public static UnibillState initState
    {
        get { return _currentState; }
        set { _currentState = value; }
    }

    public static string currencyGoldIdentifier
    {
        get
        {
            // Before init there is no manager, so this logs and returns an empty string.
            if (goldCurrencyManager != null)
                return goldCurrencyManager.CurrencyIdentifier;
            Debug.LogError("Error: goldCurrencyManager is null");
            return string.Empty;
        }
    }

    public static bool Initialised
    {
        get { return _currentState != UnibillState.UNINITIALISED; }
    }
    #endregion

    #region Public Methods

    public static int GetGoldBalance()
    {
        if (goldCurrencyManager != null)
            return goldCurrencyManager.getBalance();
        Debug.LogError("Error: goldCurrencyManager is null");
        return 0;
    }

    public static bool DebitBalance(string identifier, decimal amount)
    {
        if (goldCurrencyManager != null)
        {
            // The int cast truncates the decimal toward zero, so an amount of 2.9 debits 2; the
            // soft currency id throws rather than returning false.
            if (identifier == goldCurrencyManager.CurrencyIdentifier)
                return goldCurrencyManager.DebitBalance((int)amount);
            else if (identifier == SoftCurrencyManager.CurrencyIdentifier)
                throw new NotImplementedException("Silver Debit Not Implemented");
            else
                Debug.LogError("Could not Debit amount: " + amount + " Could not find currency: " + identifier);
        }
        else Debug.LogError("Error: goldCurrencyManager is null");
        return false;
    }

    public static bool CreditBalance(string identifier, decimal amount)
    {
        if (goldCurrencyManager != null)
        {
            if (identifier == goldCurrencyManager.CurrencyIdentifier)
            {
                // Same truncating int cast as in DebitBalance.
                goldCurrencyManager.CreditBalance((int)amount);
                // The STASH_COINS achievement gets the new total balance, not the credited amount.
                Achievements.instance.trySetToValue("STASH_COINS", null, GetGoldBalance());
                return true;
            }
            else if (identifier == SoftCurrencyManager.CurrencyIdentifier)
                throw new NotImplementedException("Silver Credit Not Implemented in Payments");
            else
                Debug.LogError("Could not Credit amount: " + amount + " Could not find currency: " + identifier);
        }
        else Debug.LogError("Error: goldCurrencyManager is null");
        return false;
    }

    public static void initiatePurchase(PurchasableItemMulti item)
    {
        if (item == null)
        {
            onCriticalInternalError(CRITICAL_ERROR_ITEM);
            return;
        }

        // Starts only after init, with no purchase in flight and paymentsAvailable true; otherwise
        // the failure path fires with Unknown.
        if (Initialised && initState != UnibillState.UNINITIALISED && PurchaseItem == null && OBJCPlugin.paymentsAvailable())
        {
            Debug.Log(PAYMENTS_LOG + "initiatePurchase with item: " + item.name);
            
            // start purchase
            PurchaseItem = item;
            // Listeners are added for each purchase and removed together by removeListeners after
            // any outcome.
            addListeners();
            SinoMoGoPay.pay(item.ChinaPurchasable.ProductId, item.count);
        }
        else
        {
            onCriticalInternalError(CRITICAL_ERROR_UNKNOWN);
        }
    }
    #endregion

    #region Private Methods

    private static void addListeners()
    {
        SinomogoPayManager.instance.addEventListener("SinomogoPayManager_PurchaseComplete", onSinomogoPurchaseCompleteEvent);
        SinomogoPayManager.instance.addEventListener("SinomogoPayManager_PurchaseCancelled", onSinomogoPurchaseCancelled);
        SinomogoPayManager.instance.addEventListener("SinomogoPayManager_PurchaseFailed", onSinomogoPurchaseFailed);
    }

    private static void removeListeners()
    {
        // Clearing PurchaseItem lets initiatePurchase accept the next purchase.
        PurchaseItem = null;
        SinomogoPayManager.instance.removeAllEventListeners();
    }

    private static void onSinomogoPurchaseCompleteEvent(IBaseEvent e)
    {
        // Every handler reads PurchaseItem, so each relies on initiatePurchase having set it.
        Debug.Log(PAYMENTS_LOG + "onSinomogoPurchaseCompleteEvent: " + PurchaseItem.name);

        bool success = false;

        // Gold is credited only for an entry that is both consumable and of type Gold; a
        // non-consumable is counted through saveBoughtItem; any other mix, such as a consumable
        // Heart, raises onPurchaseFailed.
        if (PurchaseItem.ChinaPurchasable.ConsumableType == PurchasableItemMulti.TYPE_CONSUMABLE
            && PurchaseItem.ChinaPurchasable.Type == PurchasableItemMulti.TYPE_GOLD)
        {
            // A false credit, for example with no gold manager, turns the outcome into failure.
            if (CreditBalance(currencyGoldIdentifier, PurchaseItem.ChinaPurchasable.Amount))
                success = true;
        }else if (PurchaseItem.ChinaPurchasable.ConsumableType == PurchasableItemMulti.TYPE_NON_CONSUMABLE)
        {
            saveBoughtItem(PurchaseItem.ChinaPurchasable);
            success = true;
        }
        
        if (success)
        {
            if (onPurchaseComplete != null)
                onPurchaseComplete(PurchaseItem.Id);
        }
        else
        {
            if (onPurchaseFailed != null)
                onPurchaseFailed(PurchaseItem.Id);
        }

        // Cleanup runs last so the events above can still read PurchaseItem.
        removeListeners();
    }

    private static void onSinomogoPurchaseCancelled(IBaseEvent e)
    {
        Debug.Log(PAYMENTS_LOG + "onSinomogoPurchaseCancelled: " + PurchaseItem.name);
        if (onPurchaseCancelled != null)
            onPurchaseCancelled(PurchaseItem.Id);
        removeListeners();
    }

    private static void onSinomogoPurchaseFailed(IBaseEvent e)
    {
        Debug.LogError(PAYMENTS_LOG + "onSinomogoPurchaseFailed: " + PurchaseItem.name);
        if (onPurchaseFailed != null)
            onPurchaseFailed(PurchaseItem.Id);
        removeListeners();
    }

    /// <summary>
    /// A method that Should be called after a successful purchase, will increment the amount of this item that we own.
    /// </summary>
    /// <param name="item"> The item that we just bought</param>
    public static void saveBoughtItem(ChinaIAPEntry item)
    {
        // Counts per product are kept in PlayerPrefs under Iap_Items_ plus the ProductId; buying
        // an entry with Amount 3 twice, starting from 0, stores 6. A null item changes nothing.
        int amount = 0;
        string itemKey = string.Empty;
        if (item != null)
        {
            itemKey = "Iap_Items_" + item.ProductId;
            amount = PlayerPrefs.GetInt(itemKey, 0);
            amount += item.Amount;
            PlayerPrefs.SetInt(itemKey, amount);
            Debug.Log("Payments: Saved Bought " + item.Amount + " " + item.ProductId + " current amount: " + amount);
        }
    }

    /// <summary>
    /// Also runs removeListeners, so PurchaseItem is cleared after the failure event.
    /// </summary>
    private static void onCriticalInternalError(string errorMessage)
    {
        Debug.LogError(PAYMENTS_LOG + errorMessage);
        if (onPurchaseFailed != null)
            onPurchaseFailed("Unknown");
        removeListeners();
    }
    #endregion

    #region Public Properties

    public static List<PurchasableItemMulti> AllPurchasableItems { get { return allPurchasableItems; } }

    public static PurchasableItemMulti getPurchasableItemWithId(string id)
    {
        // Requires init to have run, as the list is created there; returns the first entry whose
        // ProductId matches, or null.
        for (int i = 0; i < allPurchasableItems.Count; ++i)
        {
            if (allPurchasableItems[i] != null)
            {
                if (allPurchasableItems[i].Id == id)
                    return allPurchasableItems[i];
            }
        }
        return null;
    }
    #endregion
}
