// Stands in for NGUI's UIBasicSprite: the base of sprites and textures (type, fill amount).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced }

    float mFill = 1f;

    public Type type { get; set; }
    public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}
