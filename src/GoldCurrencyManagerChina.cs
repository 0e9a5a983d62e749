/*
 * Keeps the gold balance as a single PlayerPrefs integer instead of going through a billing
 * library, under a fixed "Gold" identifier. Credits add to the stored value. Debits and purchases
 * check the balance first and write through setBalance, which refuses negative results. Negative
 * amounts are logged and rejected.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class GoldCurrencyManagerChina : IGoldCurrencyManager
{
    #region Private Member

    private const string PREFS_KEY_GOLD_CHINA_BALANCE = "Gold_China_Balance";
    private const string GOLD_IDENTIFIER = "Gold";
    #endregion


    public GoldCurrencyManagerChina()
    {
    
    }

    public string CurrencyIdentifier
    {
        get
        {
            return GOLD_IDENTIFIER;
        }
    }

    public void CreditBalance(int gold)
    {
        if (gold < 0)
        {
            Debug.LogError("Error: Cant Credit with<0");
            return;
        }
        int balance = getBalance();
        // Reads the stored value, adds to it and writes the sum back, so each credit is a separate
        // read-modify-write on the same key.
        PlayerPrefs.SetInt(PREFS_KEY_GOLD_CHINA_BALANCE, balance + gold);
        Debug.Log("Success: CreditBalance: +" + gold + " GOLD");
    }

    public bool DebitBalance(int gold)
    {
        if (gold < 0)
        {
            Debug.LogError("Error: Cant Debit with<0");
            return false;
        }
        if (getBalance() >= gold)
        {
            Debug.Log("Success: DebitBalance: -" + gold + " GOLD");
            // The balance check above already guarantees a non-negative result, so setBalance
            // returns true here.
            return setBalance(getBalance() - gold);
        }
        Debug.Log("Cant afford price: " + gold + " balance" + getBalance());
        return false;
    }

    public bool purchase(ConsumablesEntry item)
    {
        // The price comes from the item's PriceHC field.
        int gold = item.PriceHC;
        int balance = getBalance();
        // A purchase rejects a price of 0, while DebitBalance accepts a debit of 0.
        if (gold <= 0)
        {
            Debug.LogError("Error: Cant buy Item with price<=0");
            return false;
        }
        // For example, with a balance of 50, a price of 30 stores 20 and returns true, while a
        // price of 60 logs and returns false without writing.
        if (gold <= balance)
        {
            return setBalance(balance - gold);
        }
        Debug.Log("Cant afford: " + item.Id + " price: " + gold + " balance: " + balance);
        return false;
    }

    public int getBalance()
    {
        return PlayerPrefs.GetInt(PREFS_KEY_GOLD_CHINA_BALANCE, 0);
    }

    private bool setBalance(int balance)
    {
        // This check rejects the write, so a negative balance is never stored through this path.
        if (balance < 0)
        {
            Debug.LogError("Error: Cant set balance<0");
            return false;
        }

        PlayerPrefs.SetInt(PREFS_KEY_GOLD_CHINA_BALANCE, balance);
        return true;
    }
}
