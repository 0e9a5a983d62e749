// Stands in for Unity's Material: it keeps its texture placement and shades nothing.
namespace UnityEngine
{
    public class Material : Object
    {
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public Vector2 mainTextureOffset { get; set; }
    }
}
