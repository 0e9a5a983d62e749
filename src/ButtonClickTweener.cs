/*
 * On click, squashes the object's scale toward END_SCALE and then springs it back to one, each leg
 * taking 0.1 s, while Update writes the tween's value into localScale every frame. A PulseEffect
 * on the same object is switched off for the whole bounce and switched back on when the return leg
 * ends.
 */
using UnityEngine;

public class ButtonClickTweener : MonoBehaviour
{
    private readonly static Vector3 END_SCALE = new Vector3(1.1f, 0.9f, 1f);
    private const float DURATION = 0.1f;

    private Tweener _Tween;
    private PulseEffect _Pulse;

    private void Awake()
    {
        _Tween = new Tweener();
        _Pulse = GetComponent<PulseEffect>();
    }

    private void OnClick()
    {
        if (_Pulse != null)
        {
            _Pulse.enabled = false;
        }

        if (_Tween != null)
        {
            _Tween.easeFromTo(
                transform.localScale,
                END_SCALE,
                DURATION,
                Easing.BounceEaseOut,
                doneDown);
        }
    }

    private void doneDown()
    {
        // Chained from the end of the squash. It starts from the current scale, so the return
        // picks up exactly where the first leg stopped.
        _Tween.easeFromTo(
            transform.localScale,
            Vector3.one,
            DURATION,
            Easing.BounceEaseIn,
            doneUp);
    }

    private void doneUp()
    {
        if (_Pulse != null)
        {
            _Pulse.enabled = true;
        }
    }

    private void Update()
    {
        if (_Tween != null && _Tween.animating)
        {
            _Tween.update(true);
            transform.localScale = _Tween.progression;
        }
    }
}
