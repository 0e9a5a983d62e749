/*
 * Serializable tagged image entry holding one asset path per quality level, indexed by Quality.
 */
using UnityEngine;

[System.Serializable]
public class ImageQualitySetting
{
    public enum Quality { High, Medium, Low };

    public string Tag;
    public string[] QualityReferences;
    public Quality CurrentSelected = Quality.Low;
}
