// Stands in for Unity's Camera: orthographic projection only (looking along its forward axis), no drawing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        // The active camera tagged MainCamera, else one named "Main Camera".
        public static Camera main
        {
            get
            {
                Camera named = null;
                foreach (GameObject go in Engine.objects)
                {
                    if (go.destroyed || !go.activeCached) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c == null || !c.enabled) continue;
                    if (go.tag == "MainCamera") return c;
                    if (named == null && go.name == "Main Camera") named = c;
                }
                return named;
            }
        }

        // World units per screen pixel, and the centre of the viewport in pixels.
        float Scale(out float cx, out float cy)
        {
            Rect r = rect;
            float w = Screen.width, h = Screen.height;
            cx = (r.x + r.width / 2) * w;
            cy = (r.y + r.height / 2) * h;
            return 2 * orthographicSize / (r.height * h);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Transform.Inverse(transform.rotation) * (position - transform.position);
            float u = Scale(out float cx, out float cy);
            return new Vector3(cx + v.x / u, cy + v.y / u, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float u = Scale(out float cx, out float cy);
            return transform.position + transform.rotation * new Vector3((position.x - cx) * u, (position.y - cy) * u, position.z);
        }

        // Starts on the near plane and points along the camera's forward axis.
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.rotation * new Vector3(0, 0, 1));
        }
    }
}
