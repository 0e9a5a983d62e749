/*
 * Pops up a score label that grows from zero to full scale while rising by MOVEMENT, fading out
 * near the end; showScore sets the text and starts the tween, Update applies it each frame, and
 * the doneUp callback deactivates the object.
 */
using UnityEngine;

public class ChirpieScore : MonoBehaviour
{
	const int FONT_SIZE = 90;
	const float DURATION = 0.85f;
	const float FADE_DELAYER = 0.15f;
	const float INV_FADE_DELAYER = 1 / FADE_DELAYER;

	public UILabel _Label;

	Tweener _PosTween;
	Vector3 _Pos;

	private static readonly Vector3 MOVEMENT = new Vector3(0, 100, 0);

	public void showScore(Vector3 pos, int score)
	{
		if(_PosTween == null) 
		{
			_PosTween = new Tweener();
		}

		_Pos = pos;
		_Label.text = " " + score + " ";
		_Label.fontSize = FONT_SIZE;
		transform.localPosition = pos;
		_PosTween.easeFromTo(Vector3.zero, Vector3.one, DURATION, Easing.QuintEaseOut, doneUp);
		transform.localPosition = _Pos;
		_Label.alpha = 1;
		transform.localScale = Vector3.zero;
		gameObject.SetActive(true);
	}

	void doneUp()
	{
		gameObject.SetActive(false);
	}

	void Update()
	{
		if(_PosTween.animating)
		{
			_PosTween.update();
			transform.localPosition = _PosTween.progression.x * MOVEMENT + _Pos;
			// Alpha stays 1 until progressPct passes DURATION (0.85); at 0.925 it is 1 - 0.075 *
			// 6.667 = 0.5.
			_Label.alpha = 1 - Mathf.Max(0, (_PosTween.progressPct - DURATION) * INV_FADE_DELAYER);
			transform.localScale = _PosTween.progression;
		}
	}
}
