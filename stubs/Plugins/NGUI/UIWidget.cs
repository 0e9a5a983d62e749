// Stands in for NGUI's UIWidget: keeps colour, size, depth and pivot; draws nothing.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Center, BottomLeft, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    int mWidth = 100, mHeight = 100;
    float mAspect = 1f;
    AspectRatioSource mKeep;

    public Color color { get; set; } = Color.white;
    public int depth { get; set; }
    public Pivot pivot { get; set; } = Pivot.Center;

    public override float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    public AspectRatioSource keepAspectRatio
    {
        get { return mKeep; }
        set { if (mKeep == AspectRatioSource.Free) mAspect = (float)mWidth / mHeight; mKeep = value; }
    }

    public virtual int width
    {
        get { return mWidth; }
        set
        {
            mWidth = Mathf.Max(value, 2);
            if (mKeep == AspectRatioSource.BasedOnWidth) mHeight = Mathf.Max(Mathf.RoundToInt(mWidth / mAspect), 2);
            else if (mKeep == AspectRatioSource.Free) mAspect = (float)mWidth / mHeight;
        }
    }

    public virtual int height
    {
        get { return mHeight; }
        set
        {
            mHeight = Mathf.Max(value, 2);
            if (mKeep == AspectRatioSource.BasedOnHeight) mWidth = Mathf.Max(Mathf.RoundToInt(mHeight * mAspect), 2);
            else if (mKeep == AspectRatioSource.Free) mAspect = (float)mWidth / mHeight;
        }
    }

    public Vector2 localSize { get { return new Vector2(width, height); } }

    // Bounds of the widget rectangle in its own space, placed by the pivot.
    public Bounds CalculateBounds()
    {
        float px = pivot == Pivot.BottomRight ? 1f : pivot == Pivot.Center ? 0.5f : 0f;
        float py = pivot == Pivot.TopLeft ? 1f : pivot == Pivot.Center ? 0.5f : 0f;
        return new Bounds(new Vector3((0.5f - px) * width, (0.5f - py) * height, 0f), new Vector3(width, height, 0f));
    }

    /// <summary>
    /// This stub's body is empty, while NGUI's version rounds the widget's position to whole
    /// pixels.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}
