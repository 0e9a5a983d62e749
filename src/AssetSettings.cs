/// <summary>
/// Static accessors that each return the one shared settings instance, typed as a different handler
/// layer; Setup applies atlas quality.
/// </summary>
public class AssetSettings: DeviceProfileHandler
{
    public static DeviceProfileHandler deviceProfile(){return AssetSettingsBase.Instance;}
    public static ImageAssetHandler imageAssets(){return AssetSettingsBase.Instance;}
    public static AtlasAssetHandler atlasAssets(){return AssetSettingsBase.Instance;}
    public  static void Setup(){atlasAssets().setupAtlas();}
}
