/*
 * Defines the device profile slots and sorts the running screen into one of them by resolution and
 * DPI.
 */
using UnityEngine;

public class Devices : ScriptableObject
{
    public enum DevicesProfiles { Add_Device, UnityEditor, IPhone_1920, IPhone_1024, IPhone_Low, Android_1920, Android_1024, Android_Low , Android_1024_TABLET}
    public static int getDevicesLenght() { return System.Enum.GetNames(typeof(DevicesProfiles)).Length; }

    public static DevicesProfiles getCurrentDeviceProfile() 
    {
		int res = 0;
		// Uses height in portrait and width otherwise: 1920 or more gives Android_1920; 1024–1919
		// gives Android_1024_TABLET at 200 dpi or less, else Android_1024; below that,
		// Android_Low. Example: landscape 1280 at 160 dpi gives tablet.
		if(Screen.orientation == ScreenOrientation.Portrait)
			res =  Screen.height;
        else
			res = Screen.width;

		if (res >= 1920)
        {
            return DevicesProfiles.Android_1920;
        }
		else if (res >= 1024)
        {
            if (Screen.dpi <= 200)
            {
                return DevicesProfiles.Android_1024_TABLET;
            }
            else
            {
                return DevicesProfiles.Android_1024;
            }
        }
        else
        {
            return DevicesProfiles.Android_Low;
        }
    }
}
