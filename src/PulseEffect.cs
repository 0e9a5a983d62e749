/*
 * Makes the object pulse. OnEnable resets the scale and restarts the phase. Every frame, x and y
 * then follow a sine around ScreenSizer.smallWidthScale, using real time so the pulse is
 * unaffected by Time.timeScale.
 */
using UnityEngine;

public class PulseEffect : MonoBehaviour 
{
    private const float PRC_SCALE_AMOUNT_X = 0.05f;
	private const float PRC_SCALE_AMOUNT_Y = 0.1f;
    private const float SPEED = 3.0f;

    private float _TimeOffset;

    private Vector3 _TempScale;

    ////////////////////////
    private void Awake()
    {
        _TempScale = transform.localScale;
    }

    ////////////////////////
    private void Update()
    {
        float s = Mathf.Sin((Time.realtimeSinceStartup - _TimeOffset) * SPEED);
        // With smallWidthScale 1, s running from -1 to 1 gives 0.95 to 1.05, one cycle every 2π/3
        // ≈ 2.1 s; z keeps the value cached in Awake.
        _TempScale.y = _TempScale.x = (1.0f*ScreenSizer.smallWidthScale) + (PRC_SCALE_AMOUNT_X * s);
        transform.localScale = _TempScale;
    }

    ////////////////////////
    private void OnEnable()
    {
        transform.localScale = Vector3.one;
        _TimeOffset = Time.realtimeSinceStartup;
    }
}
