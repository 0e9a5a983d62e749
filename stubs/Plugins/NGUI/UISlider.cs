// Stands in for NGUI's UISlider: keeps its value in 0..1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    float mValue = 1f;

    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}
