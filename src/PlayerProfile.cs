using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// This wraps the actual save.. searches for key
/// </summary>
public class PlayerProfile
{
	/*String keys for Player Prefs*/
	protected const string KEY_SAVE_VERSION = "saveversion";
	protected const string KEY_PROFILE = "playerprofile";
	
	private static PlayerProfile _Instance;
	
	private InventoryManager _Inventory; 
	
	//Special god damn Facebook Blinking Consumables
	private List<PreGameConsumable> _PreGameConsus;
		
	public PlayerProfile()
	{
		_Inventory = new InventoryManager();
		// Loads and then saves at once, so every configured consumable has a PlayerPrefs key after
		// first access.
		_Inventory.loadFromPrefs();
		this.save();
	}
	
	/// <summary>
	/// returns a list of pregame consumables that should be executed on next game build up!
	/// 
	/// (Used as exchange for social input "source" and game build up)
	/// </summary>
	public List<PreGameConsumable> getAndClearPreGameConsus()
	{
		// Returns null when nothing is queued. Each queued list is handed out only once.
		List<PreGameConsumable> ret = _PreGameConsus;
		_PreGameConsus = null;
		return ret;
	}
	
	public void addPreGameBooster(PreGameConsumable c)
	{
		if(_PreGameConsus == null)
		{
			_PreGameConsus = new List<PreGameConsumable>();
		}
		_PreGameConsus.Add(c);
	}
	
	/// <summary>
	/// I own money to my Inventory class, give it to me!
	/// </summary>
	/// <value>The inventory.</value>
	public InventoryManager Inventory
	{
		get
		{
			return _Inventory;
		}
	}
	
	/// <summary>
	/// I am the singleton master motherfucker!
	/// </summary>
	/// <value>The instance.</value>
	public static PlayerProfile Instance
	{
		get 
		{
			// Created lazily on first access, which also loads the inventory from PlayerPrefs.
			if (_Instance == null)
			{
				_Instance = new PlayerProfile();
			}
			return _Instance;
		}
	}
	
	/// <summary>
	/// Save to Inventory! 
	/// 
	/// Nothing else to save !!
	/// </summary>
	public void save()
	{
		_Inventory.save();
	}
	
	public int getLevel()
	{
		// Always 1.
		return 1; 
	}
	
	public InventoryManager getInventory()
	{
		return _Inventory;
	}
}
