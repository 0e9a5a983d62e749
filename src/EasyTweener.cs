/*
 * Awake stores the placed local position as the target, then moves the object to _From. Over _Time
 * the object slides back with a back-out ease, and Update copies each tween step into the
 * position.
 */
using UnityEngine;

public class EasyTweener : MonoBehaviour 
{
	public enum _EasingType{
		BOUNCE_IN,
		BOUNCE_OUT
	};

	Tweener _Tween;
	Tweener.TweenDelegate _Easing;
	public Vector3 _From;
	Vector3 _To;
	public float _Time;

	void Awake()
	{
		_Tween = new Tweener();
		_To = transform.localPosition;
		transform.localPosition = _From;
		start ();
	}

	public void start()
	{
		_Tween.easeFromTo(_From, _To, _Time, Easing.BackEaseOut);
	}

	void Update()
	{
		if(_Tween.animating)
		{
			_Tween.update();
			
			transform.localPosition = _Tween.progression;
		}
	}
}
