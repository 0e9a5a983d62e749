// Stands in for NGUI's UIAtlas: a blank atlas asset that may point to a replacement atlas.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public UIAtlas replacement { get; set; }
}
