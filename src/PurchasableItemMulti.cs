/*
 * Purchase wrapper whose properties all read ChinaPurchasable, so that field must be set before
 * name, Id or the price string is read.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class PurchasableItemMulti
{
    public PurchasableItem UnibillPurchasable;
    public ChinaIAPEntry ChinaPurchasable;

    public const string TYPE_CONSUMABLE = "Consumable";
    public const string TYPE_NON_CONSUMABLE = "Non-Consumable";
    public const string TYPE_HEART = "Heart";
    public const string TYPE_GOLD = "Gold";

    public PurchasableItemMulti()
    {
    }

    public string name
    {
        get
        {
            // Appending string.Empty turns a null Id into an empty string.
            return ChinaPurchasable.Id + string.Empty;
        }
    }

    public string localizedPriceString
    {
        get
        {
            return ChinaPurchasable.LocalisedPriceString;
        }
    }

    public string Id
    {
        get
        {
            return ChinaPurchasable.ProductId;
        }
    }

    public int count
    {
        get
        {
            // Fixed at 1, so initiatePurchase always asks the pay SDK for one unit.
            return 1;
        }
    }
}
