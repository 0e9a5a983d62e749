// Stands in for NGUI's UIPanel: keeps depth, alpha and clipping; the final clip region is the base region moved by the clip offset.
using UnityEngine;

public class UIPanel : UIRect
{
    public int depth { get; set; }
    public bool widgetsAreStatic { get; set; }
    public UIDrawCall.Clipping clipping { get; set; }
    public Vector4 baseClipRegion { get; set; }
    public Vector2 clipOffset { get; set; }

    public Vector4 finalClipRegion
    {
        get { Vector4 r = baseClipRegion; return new Vector4(r.x + clipOffset.x, r.y + clipOffset.y, r.z, r.w); }
    }
}
