/*
 * Log discards its input. LogError rebuilds a shared static buffer, adds the type when given and
 * prefixes the object's name, then sends the text to Unity's error log.
 */
using UnityEngine;

public class Console
{
	public const string NULL = "";
	public const string INIT = "Init";
	public const string EVENT = "Event";
	public const string TRACKING = "Tracking";
	public const string LOADING = "Loading";
	private static string OUTPUT = string.Empty;

	public static void Log(object message, string type = NULL)
	{
	}

	public static void LogError(object message, string type = NULL, UnityEngine.Object obj = null)
	{
		OUTPUT = string.Empty;
		OUTPUT += message;
		
		if(type != string.Empty)
			OUTPUT += ", Type: " + type;
		
		if(obj != null) {
			OUTPUT = obj.name + ": " + OUTPUT;
			Debug.LogError(OUTPUT, obj);
		}
		else {
			Debug.LogError(OUTPUT);
		}
		
		
	}
}
