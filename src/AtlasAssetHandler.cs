/*
 * Keeps a list of atlas quality entries and, in setupAtlas, points each entry's reference atlas at
 * the high, medium or low resolution atlas that matches the current device profile's AtlasQuality.
 * Entries without a reference atlas are skipped. A missing resolution atlas is logged and stored
 * in the static ErrorText, which each success clears, so it reflects only the last processed
 * entry. createNewEmptyAtlas and removeAtlasAt edit the list, and unused assets are unloaded after
 * the pass.
 */
using System.Collections.Generic;
using UnityEngine;

public class AtlasAssetHandler : AssetSettingsBase
{
    /// <summary>
    /// Shared across instances and exposed through ErrorText; empty means the last processed entry
    /// resolved.
    /// </summary>
    private static string _ErrorText = string.Empty;
    private AtlasQualitySettings _TempQuality;

    [SerializeField]
    public List<AtlasQualitySettings> AtlasReferencesList = new List<AtlasQualitySettings>();

    public void setupAtlas()
    {
        for (int i = 0; i < AtlasReferencesList.Count; i++)
        {
            AtlasQualitySettings refAtlas = AtlasReferencesList[i];
            if (refAtlas.ReferenceAtlas != null)
            {
                // Quality comes from the cached device profile, and the entry is written back into
                // the list before the switch reads it.
                refAtlas.CurrentSelected = AssetSettings.deviceProfile().getAssetProfile().AtlasQuality;
                AtlasReferencesList[i] = refAtlas;

                switch (refAtlas.CurrentSelected)
                {
                    case AtlasQualitySettings.Quality.High:

                        if (AtlasReferencesList[i].HiRes != null)
                        {
                            AtlasReferencesList[i].ReferenceAtlas.replacement = AtlasReferencesList[i].HiRes;
                            setErrorText(string.Empty);
                        }else
                            setErrorText(" High Res Reference Atlas!", i);
                        
                        break;
                    case AtlasQualitySettings.Quality.Medium:

                        if (AtlasReferencesList[i].MeRes != null)
                        {
                            AtlasReferencesList[i].ReferenceAtlas.replacement = AtlasReferencesList[i].MeRes;
                            setErrorText(string.Empty);
                        }
                        else
                            setErrorText(" Medium Res Reference Atlas!", i);

                        break;
                    // Low and any other quality value fall back to the low resolution atlas.
                    default:

                        if (AtlasReferencesList[i].LoRes != null)
                        {
                            AtlasReferencesList[i].ReferenceAtlas.replacement = AtlasReferencesList[i].LoRes;
                            setErrorText(string.Empty);
                        }
                        else
                            setErrorText(" Low Res Reference Atlas!", i);

                        break;
                }
            }
        }
        // Runs once after the loop so that atlases no longer used as replacements can be released.
        Resources.UnloadUnusedAssets();
    }

    public List<AtlasQualitySettings> list
    {
        get { return AtlasReferencesList; }
    }

    public void createNewEmptyAtlas()
    {
        _TempQuality = new AtlasQualitySettings();
        AtlasReferencesList.Add(_TempQuality);
    }

    public void removeAtlasAt(int i)
    {
        AtlasReferencesList.RemoveAt(i);
    }


    /// <summary>
    /// A negative index only stores the text, which is how success clears it; a real index builds a
    /// message such as "Reference 2 Missing: ..." and logs it as an error.
    /// </summary>
    private void setErrorText(string value, int i = -1)
    {
        if (i < 0)
            _ErrorText = value;
        else
        {
            _ErrorText = "Reference " + i + " Missing: " + value;
			Debug.LogError("AtlasAssetManager " + _ErrorText);
        }
    }

    public static string ErrorText { get { return _ErrorText; } }
}
