using UnityEngine;

/// <summary>
/// Bobbing arrow that flips toward the screen centre depending on which quadrant the target is in.
/// </summary>
public class ConsumablePointer : MonoBehaviour
{
	const float SPEED = 3;
	const float X_DELTA = 30;
	const float Y_DELTA = 100;
	public UISprite _Arrow;
	public UISprite _Bracet;
	public UISprite _Icon;

	Vector3 _ArrowOriginalPos;
	Vector3 _TempVector;

	Vector2 _Pos;
	bool _Set = false;

	void Awake()
	{
		_ArrowOriginalPos = _Arrow.transform.localPosition;
		_TempVector = Vector3.zero;
	}

	void Update()
	{
		// Abs keeps the bob on one side of the rest position, with period π/3 ≈ 1.05 s.
		float delta = Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup * SPEED));
		_TempVector.x = delta * X_DELTA + _ArrowOriginalPos.x;
		_TempVector.y = delta * Y_DELTA + _ArrowOriginalPos.y;
		_Arrow.transform.localPosition = _TempVector;
	}

	public void setup(Vector2 pos, Vector3 scl, bool active, string icon, bool forceVisible)
	{
		_Pos = pos;
		_Set = true;
		transform.localPosition = pos;
		if(forceVisible) 
			gameObject.SetActive(true);

		//arrow and icon need to appear outside the top right quad dependent
		//upon whether the thing is in a right or left quad.  Technically
		//the direction of the Pointer call can be arbitrary based on pos.
		_Icon.spriteName = icon;
		Vector3 sclButMaybeFlip = scl;
		Vector3 flipIcon = Vector3.one;
		// Half a tile (93) is the threshold; the pointer is mirrored, and the icon is
		// counter-mirrored so it is not drawn flipped.
		if(pos.x >= 186 * 0.5f)
		{
			sclButMaybeFlip.x = -Mathf.Abs(sclButMaybeFlip.x);
			flipIcon.x = -Mathf.Abs(flipIcon.x);
		}
		else
		{
			sclButMaybeFlip.x = Mathf.Abs(sclButMaybeFlip.x);
			flipIcon.x = Mathf.Abs(flipIcon.x);
		}
		if(pos.y >= 186 * 0.5f)
		{
			sclButMaybeFlip.y = -Mathf.Abs(sclButMaybeFlip.y);
			flipIcon.y = -Mathf.Abs(flipIcon.y);
		}
		else
		{
			sclButMaybeFlip.y = Mathf.Abs(sclButMaybeFlip.y);
			flipIcon.y = Mathf.Abs(flipIcon.y);
		}
		transform.localScale = sclButMaybeFlip;
		_Icon.transform.localScale = flipIcon;
	}

	public void hide()
	{
		_Set = false;

		gameObject.SetActive(false);
	}
}
