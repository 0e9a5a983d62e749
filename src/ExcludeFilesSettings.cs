/*
 * Lazily created, cached list of files, each with an original and a current source, used to tell
 * which files are excluded.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExcludeFilesSettings : SerializedSettings
{
	static ExcludeFilesSettings instance;
	
	[SerializeField]
	public List<ExcludedFile> FilesList = new List<ExcludedFile>();
	
	public static ExcludeFilesSettings Instance(string filename)
   	{
		string root = "ExcludeFilesFromBuild";
	  	string absolutePath = root + "/Resources";
		string ext = ".asset";
			
        // Only the first call uses filename; later calls return the cached instance whatever name
        // they pass.
        if (instance != null) return instance;
		 
		return instance = SerializedSettings.createInstance<ExcludeFilesSettings>(root, absolutePath, filename, ext);
   }
	
	/// <summary>
	/// A file counts as excluded when its current source differs from its original; i must be a
	/// valid FilesList index.
	/// </summary>
	public static bool isExcludedAt(int i, ExcludeFilesSettings instance)
	{
		if(instance.FilesList[i].currentSrc == instance.FilesList[i].originalSrc)
		{
			return false;
		}
		else
			return true;
	}
}
