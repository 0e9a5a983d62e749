/*
 * Extension shorthands over SinoMoGoMiniJSON for encoding tables and dictionaries and for decoding
 * strings.
 */
using System.Collections;
using System.Collections.Generic;

public static class SinoMoGoMiniJSONExtensions
{
	public static string toSinoMoGoJson( this Hashtable obj )
	{
		return SinoMoGoMiniJSON.jsonEncode( obj );
	}

	public static string toSinoMoGoJson( this Dictionary<string, string> obj )
	{
		return SinoMoGoMiniJSON.jsonEncode( obj );
	}


	public static ArrayList arrayListFromJson( this string json )
	{
		// The as cast yields null when the decoded value is not an ArrayList.
		return SinoMoGoMiniJSON.jsonDecode( json ) as ArrayList;
	}


	public static Hashtable hashtableFromJson( this string json )
	{
		return SinoMoGoMiniJSON.jsonDecode( json ) as Hashtable;
	}

}
