/*
 * Lazily creates and caches the single AssetSettings instance that every handler layer and
 * AssetSettings accessor returns, through SerializedSettings.createInstance.
 */
using UnityEngine;

public class AssetSettingsBase : SerializedSettings
{
	private static AssetSettings instance;
    	
   	public static AssetSettings Instance
   	{
      	get
      	{
			string root = "DeviceAssetSettings";
	  		string absolutePath = root + "/Resources";
			string filename = "AssetSettings";
			string ext = ".asset";
			
         // Only the first access calls createInstance; later ones return the cached object.
         if (instance != null) return instance;
		 
		 return instance = SerializedSettings.createInstance<AssetSettings>(root, absolutePath, filename, ext);
      }
   }
}
