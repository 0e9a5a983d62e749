// Stands in for NGUI's UIScrollView: keeps its drag amount; nothing scrolls.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    Vector2 mDrag;

    public void SetDragAmount(float x, float y, bool updateScrollbars) { mDrag = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y)); }

    public void ResetPosition() { mDrag = Vector2.zero; }
}
