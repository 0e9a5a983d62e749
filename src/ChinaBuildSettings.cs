/*
 * Lazily created, cached settings object holding three asset paths for the app icon, splash screen
 * and override splash screen, each empty by default, obtained through
 * SerializedSettings.createInstance as BuildSettings.asset.
 */
using UnityEngine;
using System;

public class ChinaBuildSettings : SerializedSettings
{
	public const string ASSET_FILENAME = "BuildSettings";
	
	private static ChinaBuildSettings instance;
	
	[SerializeField]
	public string appIconSrc = String.Empty;
	[SerializeField]
	public string appSplashScreen = String.Empty;
	[SerializeField]
	public string appOverrideSplashScreen = String.Empty;
	
	public static ChinaBuildSettings Instance
   	{
      	get
      	{
			string root = "ChinaBuildSettings";
	  		string absolutePath = root + "/Resources";
			string ext = ".asset";
			
         if (instance != null) return instance;
		 
		 return instance = SerializedSettings.createInstance<ChinaBuildSettings>(root, absolutePath, ASSET_FILENAME, ext);
      }
   }
	
}
