/*
 * Implements the gold currency interface on top of Unibiller, using the first entry of its
 * currency list as the gold identifier. Every balance read, credit and debit goes through that
 * identifier. Negative amounts are logged and rejected, and a debit reaches Unibiller only after a
 * local balance check.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class GoldCurrencyManager : IGoldCurrencyManager
{
	public GoldCurrencyManager()
	{
		
	}
	
    public string CurrencyIdentifier
    {
        get
        {
            // Relies on the order of Unibiller.AllCurrencies, and an empty list makes this index
            // throw.
            return Unibiller.AllCurrencies[0];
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

        Unibiller.CreditBalance(CurrencyIdentifier, gold);
        Debug.Log("Success: CreditBalance: +" + gold + " GOLD");
	}

    public bool DebitBalance(int gold)
    {
        if (gold < 0)
        {
            Debug.LogError("Error: Cant Debit with<0");
            return false;
        }
        bool success = false;

        // For example, with a balance of 40, a debit of 50 logs the shortfall and returns false
        // without calling Unibiller. When the balance is enough, the result is whatever
        // Unibiller.DebitBalance reports.
        if (getBalance() >= gold)
        {
            Debug.Log("Success: DebitBalance: -" + gold + " GOLD");
            success = Unibiller.DebitBalance(CurrencyIdentifier, gold);
        }
        else
        {
            Debug.Log("Cant afford price: " + gold + " balance" + getBalance());
            success = false;
        }

        return success;
    }

    public bool purchase(ConsumablesEntry item)
    {
        return false;
    }

    public int getBalance()
    {
        // The cast to int drops any fractional part of the balance.
        return (int)Unibiller.GetCurrencyBalance(CurrencyIdentifier);
    }
}
