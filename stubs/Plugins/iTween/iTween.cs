// Stands in for iTween's PointOnPath: a point along a Catmull-Rom spline through the given points.
using System;
using UnityEngine;

public class iTween
{
    /// percent 0..1 runs from the first to the last point; the ends are clamped.
    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        int n = path.Length;
        if (n == 1) return path[0];
        float t = Math.Max(0f, Math.Min(1f, percent)) * (n - 1);
        int i = Math.Min((int)t, n - 2);
        float u = t - i;
        Vector3 a = path[Math.Max(i - 1, 0)], b = path[i], c = path[i + 1], d = path[Math.Min(i + 2, n - 1)];
        return new Vector3(spline(a.x, b.x, c.x, d.x, u), spline(a.y, b.y, c.y, d.y, u), spline(a.z, b.z, c.z, d.z, u));
    }

    static float spline(float a, float b, float c, float d, float u)
    {
        return 0.5f * ((-a + 3 * b - 3 * c + d) * u * u * u + (2 * a - 5 * b + 4 * c - d) * u * u + (-a + c) * u + 2 * b);
    }
}
