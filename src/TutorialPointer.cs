/*
 * Bouncing tutorial arrow. Each frame it moves between its starting local position and a point 30
 * right and 100 up, and sets its alpha from a tweener. show and hide retarget that tweener to 1 or
 * 0 over 0.5 s, starting from the current alpha.
 */
using UnityEngine;

public class TutorialPointer : MonoBehaviour {

    public UISprite _Arrow;

    private Vector3 _ArrowOriginalPos;
    private Vector3 _TempVector;
    private Tweener _Tween;

    private const float FADE = 0.5f;
    private const float SPEED = 3f;
    private const float X_DELTA = 30f;
    private const float Y_DELTA = 100f;

    public int depth { set { _Arrow.depth = value; } }
	
    void Awake()
    {
        _Tween = new Tweener();
        _ArrowOriginalPos = _Arrow.transform.localPosition;
        _TempVector = Vector3.zero;
    }

	// Update is called once per frame
	void Update () {

        // Absolute sine of real time repeats about every 1.05 s, and real time keeps it moving
        // while the game is paused.
        float t = Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup * SPEED));
        
        _TempVector.x = t * X_DELTA + _ArrowOriginalPos.x;
        _TempVector.y = t * Y_DELTA + _ArrowOriginalPos.y;

        _Arrow.transform.localPosition = _TempVector;

        _Tween.update(true);
        // Only the x component of the tween is used, as alpha.
        _Arrow.alpha = _Tween.progression.x;
	}

    public void show()
    {
        _Tween.easeFromTo(Vector3.one * _Arrow.alpha, Vector3.one, FADE, null, null);
    }
    
    public void hide()
    {
        _Tween.easeFromTo(Vector3.one * _Arrow.alpha, Vector3.zero, FADE, null, null);        
    }
}
