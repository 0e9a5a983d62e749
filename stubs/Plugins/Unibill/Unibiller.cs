// Stands in for Unibill (Unibiller, PurchasableItem, UnibillState): no store behind it, so nothing is ever bought; the virtual currency is kept in memory.
using System.Collections.Generic;
using UnityEngine;

public enum UnibillState { UNINITIALISED, INITIALISED, INIT_FAILED, CRITICAL_ERROR }

/// A store item; the stand-in never lists any, so none is ever made.
public class PurchasableItem
{
    PurchasableItem() { }

    public string Id { get; private set; }
    public decimal localizedPrice { get; private set; }
    public decimal priceInLocalCurrency { get; private set; }
    public string isoCurrencySymbol { get; private set; }
    public string receipt { get; private set; }
}

public static class Unibiller
{
    static readonly Dictionary<string, decimal> _Balances = new Dictionary<string, decimal> { { "gold", 0m } };

    public static string[] AllCurrencies { get { return new List<string>(_Balances.Keys).ToArray(); } }

    public static void CreditBalance(string currencyId, decimal amount)
    {
        _Balances[currencyId] = GetCurrencyBalance(currencyId) + amount;
        Debug.Log("Unibiller: " + currencyId + " +" + amount + " = " + _Balances[currencyId]);
    }

    /// false, and nothing taken, when the balance is too low.
    public static bool DebitBalance(string currencyId, decimal amount)
    {
        decimal balance = GetCurrencyBalance(currencyId);
        if (balance < amount) return false;
        _Balances[currencyId] = balance - amount;
        Debug.Log("Unibiller: " + currencyId + " -" + amount + " = " + _Balances[currencyId]);
        return true;
    }

    public static decimal GetCurrencyBalance(string currencyId)
    {
        decimal b;
        return _Balances.TryGetValue(currencyId, out b) ? b : 0m;
    }
}
