/*
 * Holds editor-set date fields and renders them as an unpadded ISO-style UTC timestamp.
 */
using UnityEngine;

[System.Serializable]
public class EditorDateTimeDrawer
{
	public bool _Enabled;
	
	public int _Year;
	public int _Month;
	public int _Day;
	public int _Hour;

	public string date{
		get{
			// Nothing is zero-padded, so month 3, day 7, hour 9 gives "-3-7T9:0:0.000Z" after the
			// year.
			return "" + _Year + "-" + _Month + "-" + _Day + "T" + _Hour + ":0:0.000Z" ;
		}	
	}
}
