using UnityEngine;

/// <summary>
/// One NGUI reference atlas and its high, medium and low resolution variants; AtlasAssetHandler
/// points the reference at the variant of the device's quality.
/// </summary>
[System.Serializable]
public class AtlasQualitySettings
{
    public enum Quality { High, Medium, Low };

    public UIAtlas ReferenceAtlas;
    public UIAtlas HiRes;
    public UIAtlas MeRes;
    public UIAtlas LoRes;
    public Quality CurrentSelected = Quality.Low;
}
