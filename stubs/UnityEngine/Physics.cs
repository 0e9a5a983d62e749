// Stands in for Unity's ray casts: rays against the boxes of enabled BoxColliders on active objects
// (no physics engine, no rigid bodies, no contacts).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        // Every box the ray crosses, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            var hits = new List<RaycastHit>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeCached) continue;
                foreach (Component c in go.components)
                    if (c is BoxCollider box && box.enabled && box.Hit(ray, out float t))
                        hits.Add(new RaycastHit { collider = box, distance = t });
            }
            // Unity gives RaycastAll hits in no set order; this stub sorts them by distance.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);

        // Slab test in the collider's own space, where the box is center +- size/2.
        internal bool Hit(Ray ray, out float distance)
        {
            distance = 0;
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z };
            Vector3 c = center, s = size;
            float[] lo = { c.x - s.x / 2, c.y - s.y / 2, c.z - s.z / 2 }, hi = { c.x + s.x / 2, c.y + s.y / 2, c.z + s.z / 2 };
            float tmin = 0, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(dd[i]) < 1e-9f)
                {
                    if (oo[i] < lo[i] || oo[i] > hi[i]) return false;
                    continue;
                }
                float a = (lo[i] - oo[i]) / dd[i], b = (hi[i] - oo[i]) / dd[i];
                if (a > b) { float x = a; a = b; b = x; }
                tmin = System.Math.Max(tmin, a);
                tmax = System.Math.Min(tmax, b);
                if (tmin > tmax + 1e-6f) return false;
            }
            // A ray that starts inside the box hits it here at distance 0, while Unity's ray casts
            // skip colliders that hold the ray's origin.
            distance = tmin;
            return true;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }
}
