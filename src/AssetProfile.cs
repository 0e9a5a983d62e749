/*
 * Serializable profile of feature flags plus atlas and image quality levels, chosen per device by
 * DeviceProfileHandler.
 */
using UnityEngine;

[System.Serializable]
public class AssetProfile
{
    public Devices.DevicesProfiles[] devicesList;
    /// <summary>
    /// False on a default instance, so getAssetProfile keeps searching until it holds a profile
    /// with this set.
    /// </summary>
    public bool Init;
    public bool UseParticles = false;
    public bool UseAnimationsMap = false;
    public bool UseFogInMap = false;
    public bool UseAnimationsGame = false;
    public string ProfileName = "Empty";
    public AtlasQualitySettings.Quality AtlasQuality = AtlasQualitySettings.Quality.Low;
    public ImageQualitySetting.Quality ImagesQuality = ImageQualitySetting.Quality.Low;
}
