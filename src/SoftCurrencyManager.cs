/*
 * Keeps the silver balance as a single PlayerPrefs integer, with static credit, purchase and
 * balance helpers. Both purchase overloads subtract the price and report success only when the
 * price does not exceed the balance. The two overloads differ only in where the price comes from.
 */
using UnityEngine;
using com.valnoza.config.generated;

public static class SoftCurrencyManager
{
    #region Private Members
    private const string PREFS_KEY_SILVER_BALANCE = "Silver_Balance";
    private const string SILVER_IDENTIFIER = "Silver";

    #endregion

    #region Public Properties

    public static string CurrencyIdentifier
    {
        get
        {
            return SILVER_IDENTIFIER;
        }
    }

    #endregion

    /// <summary>
    /// Credits this account with the amount.
    /// </summary>
    public static void creditBalance(int silver)
    {
        // Unlike the gold managers, there is no sign check here, and the amount is added as given.
        int balance = getBalance();
        PlayerPrefs.SetInt(PREFS_KEY_SILVER_BALANCE, balance + silver);
    }

    public static bool purchase(ISoftCurrencyPurchasable item)
    {
        int price = item.getSoftPrice();
        int balance = getBalance();
        // For example, with a balance of 100, a price of 100 succeeds and leaves 0, while a price
        // of 101 fails and changes nothing.
        if (price <= balance)
        {
            setBalance(balance - price);
            return true;
        }
        return false;
    }

    public static bool purchase(ConsumablesEntry item)
    {
        int price = item.PriceSC;
        int balance = getBalance();
        if (price <= balance)
        {
            setBalance(balance - price);
            return true;
        }
        return false;
    }

    public static int getBalance()
    {
        return PlayerPrefs.GetInt(PREFS_KEY_SILVER_BALANCE, 0);
    }

    private static void setBalance(int balance)
    {
        PlayerPrefs.SetInt(PREFS_KEY_SILVER_BALANCE, balance);
    }
}
