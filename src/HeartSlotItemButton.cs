/*
 * Shop entry for heart-slot items. setHCItem shows the item name in upper case and its localized
 * price, with a fixed placeholder when the price string is empty. It then makes the entry visible
 * and logs the item.
 */
using UnityEngine;

public class HeartSlotItemButton : ShopItemButton 
{
	
	public HeartSlotItemButton(GameObject gameobj):base(gameobj)
	{
	}
	
	public override void setHCItem(PurchasableItemMulti item)
	{
		_HCItem = item;
		_AmountLabel.text = _HCItem.name.ToUpper();
		_CostLabel.text = _HCItem.localizedPriceString;
		if(_CostLabel.text == string.Empty)
		{
			_CostLabel.text = "€$£¥";			
		}
		
		_MainObj.SetActive(true);
		Debug.Log("Show Item In Shop: Id: " + item.Id + " Name: " + item.name + " Price: " + item.localizedPriceString);
	}
}
