/*
 * Static wrapper over an Android Java payment plugin. On any other platform every call returns at
 * once and the plugin object is never fetched.
 */
using UnityEngine;

public class SinoMoGoPay {
	static AndroidJavaObject _plugin = null;
	public static void init()
	{
		if( Application.platform != RuntimePlatform.Android )
			return;
		
		_plugin.Call("init");
	}
	
	public static void pay(string productId, int count)
	{
		if( Application.platform != RuntimePlatform.Android )
			return;
		
		_plugin.Call("pay",productId,count);
	}
	
	public static void destroy()
	{
		if( Application.platform != RuntimePlatform.Android )
			return;
		
		_plugin.Call("destroy");
	}
	
	static SinoMoGoPay()
	{
		if( Application.platform != RuntimePlatform.Android )
			return;
		// The plugin's static instance method supplies the object, and using disposes the class
		// handle afterward.
		using( var pluginClass = new AndroidJavaClass( "com.smartions.sinomogo.pay.plugin.SinoMoGoPayPlugin" ) )
			_plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
	}
}
