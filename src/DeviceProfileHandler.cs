/*
 * Manages the list of asset profiles and works out which one the current device uses; the atlas
 * and image handlers read their quality from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeviceProfileHandler : ImageAssetHandler
{
    /// <summary>
    /// Starts as a default profile with Init false, so the first getAssetProfile call searches;
    /// once an initialised profile is stored, later calls reuse it.
    /// </summary>
    private static AssetProfile ASSET_PROFILE_IN_USE = new AssetProfile();
    
    public AssetProfile getAssetProfile()
    {
        if (ASSET_PROFILE_IN_USE == null || !ASSET_PROFILE_IN_USE.Init)
        {
            if (profileList.Count > 0)
            {
				for ( int i = 0; i < profileList.Count; i++)
				{
					// Picks the first profile whose devicesList slot for the current device is not
					// Add_Device, so each devicesList must reach that index; Android_1024, for
					// example, checks devicesList[6].
					if(profileList[i].devicesList[(int)Devices.getCurrentDeviceProfile()] != Devices.DevicesProfiles.Add_Device)
					{
						Debug.Log("DeviceAssetHandler: Found Profile: " + profileList[i].ProfileName + " for Device: " + Devices.getCurrentDeviceProfile());
						ASSET_PROFILE_IN_USE = profileList[i];
						break;
					}
				}
                
				// With no match, the default profile with Low qualities is returned, and the
				// search runs again on the next call.
				if(ASSET_PROFILE_IN_USE == null || !ASSET_PROFILE_IN_USE.Init)
					Debug.LogWarning("DeviceAssetHandler: Could Not Find Asset Profile for Device: " + Devices.getCurrentDeviceProfile());
            }
        }
        return ASSET_PROFILE_IN_USE;
    }

    public List<AssetProfile> profileList
    {
        get { return _ProfileList; }
    }

    AssetProfile _Temp;
    [SerializeField]
    public List<AssetProfile> _ProfileList = new List<AssetProfile>();

    public void createNewEmptyProfile()
    {
        _Temp = new AssetProfile();
        _Temp.ProfileName = "Empty Profile";
        // Init true lets this profile stay cached once it has been selected.
        _Temp.Init = true;

        profileList.Add(_Temp);
    }

    public void RemoveProfileAt(int i)
    {
        profileList.RemoveAt(i);
    }
}
