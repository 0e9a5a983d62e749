/*
 * Tooltip telling which level unlocks a consumable, parented to the consumable's sprite, that
 * fades in over 1.2 s, fades out over 2 s and then destroys itself. Only one exists through the
 * static _Current, which create replaces; the static _CurrentDepth raises each new tooltip's depth
 * by 2 and drops back on destroy, not below 0.
 */
using com.valnoza.config.generated;
using UnityEngine;

public class LockedConsuPopper : MonoBehaviour
{
	private const int DEPTH_INCR = 2;

	private const int DEPTH_START = 10;

	public Vector3 _RelativePosition;

	public UILabel _Label;

	public UISprite _BG;

	public Tweener _Tweener;

	public bool _Complete;

	private float _WidthH;

	private Transform _Transform;

	private static LockedConsuPopper _Current;

	private static int _CurrentDepth;

	private void Update()
	{
		if (_Tweener == null)
		{
			return;
		}
		_Tweener.update(true);
		Vector3 vector;
		Vector3 progression = _Tweener.progression;
		// The tween runs x from 0 to 1 and back, so it drives both alphas.
		_Label.alpha = (_BG.alpha = progression.x);
		if (_Complete)
		{
			destroy();
		}
		if (ScreenSizer.isLandscape)
		{
			_Transform.localPosition = new Vector3(-((float)_BG.width / 2f) - 120f, _RelativePosition.x);
		}
		else
		{
			_Transform.localPosition = _RelativePosition;
		}
		if (!ScreenSizer.isLandscape)
		{
			vector = _Transform.position;
			// World x is scaled by 1024 to compare with screenHalfWidth and clamped so the tooltip
			// stays on screen: half width 512, _WidthH 200, x -400 gives -600 < -512, so x becomes
			// -312.
			vector.x *= 1024f;
			if (vector.x - _WidthH < -ScreenSizer.screenHalfWidth)
			{
				vector.x = 0f - ScreenSizer.screenHalfWidth + _WidthH;
			}
			else if (vector.x + _WidthH > ScreenSizer.screenHalfWidth)
			{
				vector.x = ScreenSizer.screenHalfWidth - _WidthH;
			}
			vector.x /= 1024f;
			_Transform.position = vector;
		}
	}

	public void destroy()
	{
		_Tweener = null;
		base.gameObject.SetActive(false);
		Object.Destroy(base.gameObject);
		_CurrentDepth -= 2;
		if (_CurrentDepth < 0)
		{
			_CurrentDepth = 0;
		}
		_Current = null;
	}

	public void set(ConsumablesEntry e, UISprite sprite)
	{
		_Transform = base.transform;
		_Tweener = new Tweener();
		_Tweener.easeFromTo(Vector3.zero, Vector3.one, 1.2f, Easing.QuintEaseOut, inDone);
		_Label.text = TextManager.Instance.getText("TID_UNLOCKED_IN_LEVEL", new string[] { e.UnlockAtLevel + string.Empty });
		base.transform.parent = sprite.transform;
		// The label sits one depth above its background, and the sprite's depth plus 10 plus the
		// running offset puts both above the sprite.
		_BG.depth = sprite.depth + DEPTH_START + _CurrentDepth;
		_Label.depth = _BG.depth + 1;
		_CurrentDepth += 2;
		_Transform.localScale = Vector3.one;
		if (ScreenSizer.isLandscape)
		{
			_Transform.localPosition = new Vector3(-((float)_BG.width / 2f) - 120f, _RelativePosition.x);
		}
		else
		{
			_Transform.localPosition = _RelativePosition;
		}
		_Label.alpha = (_BG.alpha = 0f);
		// Half the background width in screen units, used by the portrait clamp in Update.
		_WidthH = (float)_BG.width / 2f * ScreenSizer.smallWidthScale;
	}

	private void inDone()
	{
		_Tweener.easeFromTo(Vector3.one, Vector3.zero, 2f, Easing.QuintEaseIn, outDone);
	}

	private void outDone()
	{
		_Complete = true;
	}

	private void OnLevelWasLoaded(int level)
	{
		destroy();
	}

	public static LockedConsuPopper create()
	{
		if (_Current != null)
		{
			_Current.destroy();
		}

		_Current = Object.Instantiate(Resources.Load<LockedConsuPopper>("prefabs/LockedConsuPopper")) as LockedConsuPopper;
		return _Current;
	}
}
