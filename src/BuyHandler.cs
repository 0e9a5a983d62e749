/*
 * Spends gold-currency balance through Payments. The heart refill runs only while hearts are not
 * full, and each method returns true only when the debit succeeds.
 */
using UnityEngine;

using com.valnoza;

public struct BuyHandler
{
	public static bool buyHeartRefill()
	{
		
		if(HeartManager.instance.isHeartsFull() == false)
		{
            decimal heartRefillCost = GeneralManager.HEART_REFILL_COST;
			string currency = Payments.currencyGoldIdentifier; //Refill with HardCurrency, this could be changed to BUY-consumable. Whatever.
			// Hearts are filled only after the debit succeeds, so a failed debit returns false and
			// leaves hearts unchanged.
			if(Payments.DebitBalance(currency, heartRefillCost))
			{
				HeartManager.instance.fillHearts();
				return true;
			}
		}
		return false;
	}
	
	public static bool buyConsu(decimal price)
	{

		string currency = Payments.currencyGoldIdentifier;
		if(Payments.DebitBalance(currency, price))
		{
			return true;
		}
		
		return false;
	}
}
