// Stands in for NGUI's UILabel: keeps text and style; the printed size is estimated from the text and font size.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ResizeFreely }
    public enum Effect { None }

    string mText = "";
    int mFontSize = 16;
    Overflow mOverflow;

    public Effect effectStyle { get; set; }
    public Color effectColor { get; set; } = Color.black;
    public Vector2 effectDistance { get; set; } = Vector2.one;
    public bool applyGradient { get; set; }
    public Color gradientTop { get; set; } = Color.white;
    public Color gradientBottom { get; set; } = Color.white;
    public int spacingX { get; set; }
    public int spacingY { get; set; }
    public int maxLineCount { get; set; }

    public string text { get { return mText; } set { mText = value ?? ""; Process(); } }
    public int fontSize { get { return mFontSize; } set { mFontSize = value; Process(); } }
    public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; Process(); } }

    // Each glyph is taken as half the font size wide and one font size high.
    public Vector2 printedSize
    {
        get
        {
            string[] lines = mText.Split('\n');
            int n = maxLineCount > 0 ? Mathf.Min(lines.Length, maxLineCount) : lines.Length, longest = 0;
            for (int i = 0; i < n; i++) longest = Mathf.Max(longest, lines[i].Length);
            // Unlike NGUI, which measures the text with the label's font and wraps it to the
            // widget, this stub never wraps and uses only line lengths, font size and spacing.
            Vector2 size = new Vector2(longest * (mFontSize * 0.5f + spacingX), n * mFontSize + (n - 1) * spacingY);
            if (mOverflow == Overflow.ShrinkContent && size.x > 0f && size.y > 0f)
                size *= Mathf.Min(1f, Mathf.Min(width / size.x, height / size.y));
            return size;
        }
    }

    void Process()
    {
        if (mOverflow != Overflow.ResizeFreely) return;
        Vector2 size = printedSize;
        width = Mathf.CeilToInt(size.x);
        height = Mathf.CeilToInt(size.y);
    }
}
