// Stands in for Unity's immediate-mode GUI: calls draw nothing and no button is ever pressed.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static GUISkin skin { get; } = new GUISkin();
        // The label of the button the host presses in the next OnGUI pass (EngineHost.PressGuiButton).
        internal static string pressed;
        public static bool Button(Rect position, string text) { return text == pressed; }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public class GUISkin : Object
    {
        public GUIStyle button { get; } = new GUIStyle();
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// Copies only the font size, font style, alignment and normal text colour, where Unity's
        /// GUIStyle copy constructor copies every setting of the style.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            normal.textColor = other.normal.textColor;
        }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIContent
    {
        public GUIContent(string text) { this.text = text; }
        public string text { get; set; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
