/*
 * Wraps a shop entry's game object so it can show either a hard-currency store item or a
 * soft-currency config entry. The last setter called decides which one and clears the other. The
 * object stays hidden until a setter fills its amount and cost labels.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class ShopItemButton  {
	
	protected GameObject    _MainObj;
	protected PurchasableItemMulti _HCItem;
	protected com.valnoza.config.generated.SoftCurrencyEntry _SCItem;
	
	protected InteractiveObject _InteractiveObject;
	protected UILabel       _AmountLabel;
	protected UILabel 		_CostLabel;

	public ShopItemButton(GameObject gameobj){
		
		_MainObj = gameobj;
		_MainObj.SetActive(false);

		_AmountLabel 	= _MainObj.transform.Find("AmounLabel").GetComponent<UILabel>();
		_AmountLabel.text = string.Empty;

        _CostLabel = _MainObj.transform.Find("CostLabel").GetComponent<UILabel>();
        _CostLabel.text = string.Empty;
		
		_InteractiveObject = _MainObj.GetComponent<InteractiveObject>();
	}
	
	public virtual void setHCItem(PurchasableItemMulti item){

		_SCItem = null;
		_HCItem = item;

		// The amount is the first run of digits in the item name, so a name containing "500 Coins"
		// gives "500". A name without digits gives an empty label.
		_AmountLabel.text = Regex.Match(_HCItem.name, @"\d+").Value;
		_CostLabel.text = _HCItem.localizedPriceString;

		// When there is no localized price, a row of currency symbols is shown in its place.
		if(_CostLabel.text == string.Empty){
			_CostLabel.text = "€$£¥";
		}

		_MainObj.SetActive(true);

		Debug.Log("Show Item In Shop: Id: " + item.Id + " Name: " + item.name + " Price: " + item.localizedPriceString);
	}
	
	public virtual void setSCItem(com.valnoza.config.generated.SoftCurrencyEntry item){

		_SCItem = item;
		_HCItem = null;
		
		_AmountLabel.text = _SCItem.Amount.ToString();
		// Soft-currency items are priced in gold, so the cost label shows GoldPrice.
		_CostLabel.text = _SCItem.GoldPrice.ToString();
		
		_MainObj.SetActive(true);
	}
	
	public PurchasableItemMulti getHCItem(){
		return _HCItem;
	}

	public com.valnoza.config.generated.SoftCurrencyEntry getSCItem(){
		return _SCItem;
	}
	
	public InteractiveObject interactiveObject{
		get{
			return _InteractiveObject;
		}
	}
	
	public GameObject main{
		get{
			return _MainObj;
		}
	}
		
	/// <summary>
	/// Drops every reference without deactivating or destroying the object; afterwards every getter
	/// returns null.
	/// </summary>
	public void clean() {
		_MainObj = null;
		_HCItem = null;
		_SCItem = null;
		
		_InteractiveObject = null;
		_AmountLabel = null;
		_CostLabel = null;
	}

}
