// Stands in for the stand-alone Tweener script: eases a Vector3 from one value to another, stepped by hand each frame.
using UnityEngine;

public class Tweener
{
    public delegate void CallBackDelegate();
    public delegate float TweenDelegate(float t, float b, float c, float d);

    public bool sfxSent;

    float _Elapsed, _Duration;
    TweenDelegate _Easing;
    CallBackDelegate _CallBack;

    public Vector3 from { get; private set; }
    public Vector3 to { get; private set; }
    public Vector3 progression { get; private set; }
    public bool animating { get; private set; }
    public float progressPct { get; private set; }

    /// Starts over from 'from'; an easing of null is linear.
    public void easeFromTo(Vector3 from, Vector3 to, float duration = 1f, TweenDelegate easing = null, CallBackDelegate callback = null)
    {
        this.from = from;
        this.to = to;
        _Duration = duration;
        _Easing = easing ?? Easing.Linear;
        _CallBack = callback;
        _Elapsed = 0f;
        progression = from;
        progressPct = 0f;
        animating = true;
    }

    /// Advances by Time.deltaTime; at the end progression is 'to' and the callback runs (if callCallBack).
    public void update(bool callCallBack = true)
    {
        if (step() && callCallBack && _CallBack != null)
            _CallBack();
    }

    /// Like update(), and writes the progression into target before the callback runs.
    public void update(ref Vector2 target)
    {
        bool ended = step();
        target = progression;
        if (ended && _CallBack != null)
            _CallBack();
    }

    bool step()
    {
        if (!animating)
            return false;
        _Elapsed += Time.deltaTime;
        if (_Elapsed >= _Duration)
        {
            _Elapsed = _Duration;
            progression = to;
            progressPct = 1f;
            animating = false;
            return true;
        }
        progressPct = _Elapsed / _Duration;
        Vector3 f = from, t = to;
        progression = new Vector3(_Easing(_Elapsed, f.x, t.x - f.x, _Duration),
                                  _Easing(_Elapsed, f.y, t.y - f.y, _Duration),
                                  _Easing(_Elapsed, f.z, t.z - f.z, _Duration));
        return false;
    }
}
