// Stands in for Unity's Renderer, SpriteRenderer and LineRenderer: they keep what they are given and draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        // As in Unity, reading the material of a renderer that has none gives it a fresh one.
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public bool useWorldSpace { get; set; } = true;
        float startWidth = 1, endWidth = 1;
        Color startColor = Color.white, endColor = Color.white;

        public void SetVertexCount(int count) { System.Array.Resize(ref positions, System.Math.Max(0, count)); }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length) throw new System.ArgumentOutOfRangeException("index", "LineRenderer.SetPosition index out of bounds");
            positions[index] = position;
        }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }
}
