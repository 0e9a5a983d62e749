/*
 * Base for settings assets. Subclasses load the named asset from Resources and fall back to a
 * fresh instance when none is found.
 */
using UnityEngine;
using System;

public class SerializedSettings : ScriptableObject
{

	protected static T createInstance<T>(string directory, string resourceDirectory, string assetName, string assetFileEnding) where T : ScriptableObject 
	{
		if (directory == null && resourceDirectory == null && assetName == null && assetFileEnding == null)
		{
			Debug.LogError("One of the params is NULL!!");
			return null;
		}
		
		T asset = Resources.Load(assetName) as T;
		
		if (asset == null) 
		{
			try 
			{
				// This fallback instance is never written to disk here, so it lives only in
				// memory.
				asset = CreateInstance<T>();
			}
			catch (Exception e)
			{
				Debug.LogError("Could not Create Instance: " + e.ToString());
				asset = null;
			}
		}
		return asset;
	}
}
