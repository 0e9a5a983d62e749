// Stands in for the Easing functions paired with Tweener (Penner equations: t elapsed, b start, c change, d duration).
using System;

public static class Easing
{
    const float BACK = 1.70158f;

    public static float Linear(float t, float b, float c, float d) { return c * t / d + b; }

    public static float QuadEaseIn(float t, float b, float c, float d) { t /= d; return c * t * t + b; }
    public static float QuadEaseOut(float t, float b, float c, float d) { t /= d; return -c * t * (t - 2) + b; }

    public static float CubicEaseOut(float t, float b, float c, float d) { t = t / d - 1; return c * (t * t * t + 1) + b; }

    public static float QuintEaseIn(float t, float b, float c, float d) { t /= d; return c * t * t * t * t * t + b; }
    public static float QuintEaseOut(float t, float b, float c, float d) { t = t / d - 1; return c * (t * t * t * t * t + 1) + b; }

    public static float CircEaseIn(float t, float b, float c, float d) { t /= d; return -c * ((float)Math.Sqrt(1 - t * t) - 1) + b; }
    public static float CircEaseOut(float t, float b, float c, float d) { t = t / d - 1; return c * (float)Math.Sqrt(1 - t * t) + b; }
    public static float CircEaseInOut(float t, float b, float c, float d)
    {
        t /= d / 2;
        if (t < 1) return -c / 2 * ((float)Math.Sqrt(1 - t * t) - 1) + b;
        t -= 2;
        return c / 2 * ((float)Math.Sqrt(1 - t * t) + 1) + b;
    }

    public static float ExpoEaseIn(float t, float b, float c, float d) { return t == 0 ? b : c * (float)Math.Pow(2, 10 * (t / d - 1)) + b; }
    public static float ExpoEaseOut(float t, float b, float c, float d) { return t == d ? b + c : c * (1 - (float)Math.Pow(2, -10 * t / d)) + b; }

    public static float BackEaseIn(float t, float b, float c, float d) { t /= d; return c * t * t * ((BACK + 1) * t - BACK) + b; }
    public static float BackEaseOut(float t, float b, float c, float d) { t = t / d - 1; return c * (t * t * ((BACK + 1) * t + BACK) + 1) + b; }
    public static float BackEaseInOut(float t, float b, float c, float d)
    {
        float s = BACK * 1.525f;
        t /= d / 2;
        if (t < 1) return c / 2 * (t * t * ((s + 1) * t - s)) + b;
        t -= 2;
        return c / 2 * (t * t * ((s + 1) * t + s) + 2) + b;
    }

    public static float BounceEaseOut(float t, float b, float c, float d)
    {
        t /= d;
        if (t < 1 / 2.75f) return c * (7.5625f * t * t) + b;
        if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return c * (7.5625f * t * t + 0.75f) + b; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return c * (7.5625f * t * t + 0.9375f) + b; }
        t -= 2.625f / 2.75f;
        return c * (7.5625f * t * t + 0.984375f) + b;
    }
    public static float BounceEaseIn(float t, float b, float c, float d) { return c - BounceEaseOut(d - t, 0, c, d) + b; }

    public static float ElasticEaseOut(float t, float b, float c, float d)
    {
        if (t == 0) return b;
        t /= d;
        if (t == 1) return b + c;
        float p = d * 0.3f, s = p / 4;
        return c * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * d - s) * (2 * Math.PI) / p) + c + b;
    }
}
