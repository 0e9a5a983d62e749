/*
 * Holds one in-app purchase row. The constructor copies its nine arguments straight into settable
 * properties without checks. Every field is a string except Amount, which is an int, and the price
 * is kept as prebuilt text in LocalisedPriceString rather than as a number.
 */
using UnityEngine;

namespace com.valnoza.config.generated{
	public class ChinaIAPEntry
	{
		public ChinaIAPEntry(string id,string productId,string type,string consumableType,string localisedPriceString,int amount,string currencyIcon,string tid,string description)
		{
			this.Id = id;
			this.ProductId = productId;
			this.Type = type;
			this.ConsumableType = consumableType;
			this.LocalisedPriceString = localisedPriceString;
			this.Amount = amount;
			this.CurrencyIcon = currencyIcon;
			this.Tid = tid;
			this.Description = description;
		}
		public string Id{ get; set; }

		public string ProductId{ get; set; }

		public string Type{ get; set; }

		public string ConsumableType{ get; set; }

		public string LocalisedPriceString{ get; set; }

		public int Amount{ get; set; }

		public string CurrencyIcon{ get; set; }

		public string Tid{ get; set; }

		public string Description{ get; set; }

	}
}
