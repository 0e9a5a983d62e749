/*
 * Keeps tagged image entries, each holding one path per quality level, and turns a tag into a
 * Resources-relative path for the current profile's image quality. Every lookup goes through the
 * shared AssetSettings instance, which reads ImagesQuality from the device profile.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImageAssetHandler : AtlasAssetHandler
{
    public static string getImagePath(string tag)
    {
        string path = string.Empty;

        for (int i = 0; i < AssetSettings.imageAssets().imageSettingsList.Count; i++)
        {
            if (AssetSettings.imageAssets().imageSettingsList[i].Tag == tag)
            {
                // The quality value indexes QualityReferences (High 0, Medium 1, Low 2), which
                // matches the retina, med, low order set in createNewEmptyImage, so the array
                // needs all three entries.
                path = AssetSettings.imageAssets().imageSettingsList[i].QualityReferences[(int)AssetSettings.imageAssets().getQuality()];
                Debug.Log("ImageAssetHandler Tag: " + tag + " Image: (" + path + ")");

                // Stripping the prefix and extension gives a Resources-relative path:
                // Assets/Resources/Images/low/icon.png becomes Images/low/icon. Replace removes
                // every occurrence, not only the ends.
                path = path.Replace("Assets/Resources/", string.Empty);

                path = path.Replace(".png", string.Empty);

                return path;
            }
        }

        // Only the first matching tag is used; an unknown tag logs an error and returns an empty
        // string.
        Debug.LogError("Could not find image for Tag: " + tag);
        return string.Empty;
    }

    public ImageQualitySetting.Quality getQuality()
    {
        return AssetSettings.deviceProfile().getAssetProfile().ImagesQuality;
    }

    public void setTag(int i, string tag)
    {
        ImageQualitySetting refAtlas = imageSettingsList[i];
        refAtlas.Tag = tag;
        imageSettingsList[i] = refAtlas;
    }

    public string getTag(int i)
    {
        return imageSettingsList[i].Tag;
    }

    public List<ImageQualitySetting> imageSettingsList
    {
        get { return _ImageSettingsList; }
    }

    [SerializeField]
    public List<ImageQualitySetting> _ImageSettingsList = new List<ImageQualitySetting>();

    public void createNewEmptyImage()
    {
        ImageQualitySetting _Temp = new ImageQualitySetting();
        _Temp.Tag = "New";
        _Temp.QualityReferences = new string[3] { "Images/retina/", 
												 "Images/med/", 
												 "Images/low/"};

        _ImageSettingsList.Add(_Temp);
    }

    public void RemoveImageAt(int i)
    {
        _ImageSettingsList.RemoveAt(i);
    }
}
