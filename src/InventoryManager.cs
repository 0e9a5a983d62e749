using UnityEngine;
using System;
using System.Collections.Generic;

using com.valnoza.config.generated;


/// <summary>
/// Inventory manager.
/// Used to maintain, save and load player state.
/// </summary>
public class InventoryManager
{
	/// <summary>
	/// [Key name] (string) numeber_of_hard_currency
	/// </summary>
	public const string KEY_HC 			= "hardcurrency";
	
	/// <summary>
	/// (Number Value of hardcurrency)
	/// </summary>
	private int _HardCurrency;
	
	/// <summary>
	/// [Key name] (String) 	count_of_item
	/// [Value]	(Number)		Count of consumable for this key.
	/// 
	/// Key = ConsumableID, value = Amount of that consumable
	/// </summary>
	private Dictionary<string,int> _ConsumableAmounts;
	
	public InventoryManager()
	{
		/*create*/
		_ConsumableAmounts = new Dictionary<string, int>();
	}
	
	public int HardCurrency
	{ 
		// Writes to PlayerPrefs immediately. loadFromPrefs assigns the field directly, so loading
		// never writes back.
		set 
		{
			_HardCurrency = value;
			PlayerPrefs.SetInt(KEY_HC,value);
		}
		get
		{
			return _HardCurrency;
		}
	}

	
	/// <summary>
	/// Gets the count of an item.
	/// </summary>
	/// <returns>amount of inventoryItem (>= 0)</returns>
	/// <param name="item">Item.</param>
	public int getItemCount(InventoryItem item)
	{
		return getItemCount(item.getItemID());
	}
	
	public int getItemCount(string itemID)
	{
		int count = 0;
		// An unknown id leaves count at 0.
		_ConsumableAmounts.TryGetValue(itemID, out count);
		
		int fakeCount = TutorialManager.fakeConsumableAmount(itemID);
		// A negative tutorial amount hides all stock. A positive one is added, so 2 owned plus 1
		// fake gives 3.
		if(fakeCount < 0) return 0;	//No access during tutorial
		
		
		return count + fakeCount;
	}
	
	/// <summary>
	/// Removes an item permanently from the inventory and save() it !
	/// </summary>
	/// <param name="item">Item.</param>
	public void removeItem(InventoryItem item)
	{
		removeItem(item.getItemID());
	}
	
	/// <summary>
	/// Removes InventoryItem with ID permanently from the inventory
	/// </summary>
	/// <param name='id'>
	/// The ID of the item that should be removed. Meant for development to quickly remove items!
	/// </param>
	public void removeItem(string id)
	{
		// Tutorial fake items are used up first, and real stock is left untouched.
		if(TutorialManager.fakeConsumableAmount (id) > 0)
		{
			TutorialManager.useFakeConsumable();
			return;
		}
		
		int count = 0;
		// Throws if the id is absent or its count is 0. A successful decrement is saved at once.
		if(_ConsumableAmounts.TryGetValue(id, out count))
		{
			if(count > 0)
			{
				_ConsumableAmounts[id] = count - 1;
				save();
			}
			else
			{
				throw new System.InvalidOperationException(	"Trying to remove inventory item but there was 0 left");
			}
		}
		else
		{
			
			/*
			 * COULD CRASH SERVER, SINCE WE DONT VALIDATE INVENTORIES ON THE SERVER YET (except kindle!!) Crash now by locking ids!
			 * */
			
			throw new System.InvalidOperationException(	"Trying to remove inventory item but id " + id + " wasn't found in inventory");
		}
	}
	
	/// <summary>
	/// Adds an item to the inventory and save() it if not deactivated
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="amount">Amount.</param>
	/// <param name="doSave">If set to <c>true</c> do save.</param>
	public void add(InventoryItem item, int amount, bool doSave=true)
	{
		add(item.getItemID(), amount, doSave);
	}
	
	public void add(string id, int amount, bool doSave=true)
	{
		/*add*/
		int val;
		// The amount is not range-checked, so a negative amount lowers the count.
		if (_ConsumableAmounts.TryGetValue(id, out val)) // true if id is already in the collection
		{
	        _ConsumableAmounts[id] = val + amount;
	    }
		else
		{
	        _ConsumableAmounts.Add(id,amount);
	    }
		
		if(doSave)
		{
			save();
		}
	}

	/// <summary>
	/// saves all key-value pairs in PlayerPrefs.
	/// </summary>
	public void save()
	{
		
		// Each consumable is stored under its own id in PlayerPrefs. Hard currency is saved by its
		// setter, not here.
		foreach(KeyValuePair<string,int> entry in _ConsumableAmounts)
		{
			PlayerPrefs.SetInt(entry.Key, entry.Value);
		}
	}
	
	/// <summary>
	/// Initalizes an inventory for the first time
	/// </summary>
	public void initFromScratch()
	{
		/*create*/
		_ConsumableAmounts = new Dictionary<string, int>();
		
		// With an empty dictionary this writes nothing, so earlier PlayerPrefs values stay on
		// disk.
		save();
	}
	
	/// <summary>
	/// loads the complete inventory dict from PlayerPrefs
	/// </summary>
	public void loadFromPrefs()
	{
		/*HC*/
		_HardCurrency = PlayerPrefs.GetInt(KEY_HC, 0);
		
		/*Consumables*/
		_ConsumableAmounts = new Dictionary<string, int>();
		// Only ids listed in the config are reloaded. Other ids added at runtime are saved but not
		// read back.
		foreach(ConsumablesEntry ce in Config.Instance.ConsumablesManager.All)
		{
			int currKey = PlayerPrefs.GetInt(ce.Id ,0);
			_ConsumableAmounts.Add(ce.Id,currKey);
		}
	}
	

	
}
