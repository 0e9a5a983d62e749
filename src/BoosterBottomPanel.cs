/*
 * Slides a booster panel in when setItem receives an item and out when it receives null. It does
 * this by tweening one offset between HIDDEN_COORD and VISIBLE_COORD and writing it into three
 * NGUI anchors each frame. setItem must run before the first tween ends, since it supplies the
 * booster and pause anchors that Update disables at that point. The state moves from moving to
 * settled when the tween finishes, and the yes, no and icon clicks act only while the panel is
 * fully up. A separate bubble tween scales an info bubble in, hides it after three seconds, and
 * scales it out.
 */
using UnityEngine;

public class BoosterBottomPanel : MonoBehaviour
{
	private const int STATE_DOWN = 0;
	private const int STATE_UP = 1;
	private const int STATE_MOVING_UP = 2;
	private const int STATE_MOVING_DOWN = 3;

	private const float HIDDEN_COORD = -0.15f;
	private const float VISIBLE_COORD	= 0;
	/// <summary>
	/// Holds one of the STATE_ constants and starts at 0, which is STATE_DOWN.
	/// </summary>
	private int _State;

	public UILabel _Label;
	public UISprite _ItemIcon;
	public IconButton _ItemIconButton;
	public UIAnchor _Anchor;
	public Transform _BubbleParent;

	private float _StartY;
	private Tweener _Tween;
	private float _To;
	/// <summary>
	/// Current offset, starting hidden. setAnchorValues overwrites it with the tween's x each
	/// frame, so the next tween starts from wherever the panel is.
	/// </summary>
	private float _From = HIDDEN_COORD;
	private Tweener _BubbleTween;

	public ConsumableItem _Item;

	private UIAnchor.Side _Side;
	private Quaternion _Rotation;

	private IconButton _Yes;
	private IconButton _No;
	public Transform _YesButtonT;
	public Transform _NoButtonT;
	
	private UIAnchor _BoosterAnchor;
	private UIAnchor _PauseAnchor;
	
	private void Awake()
	{
		_BubbleTween = new Tweener();
		_BubbleParent.localScale = Vector3.zero;
		_BubbleParent.gameObject.SetActive(false);

		_Yes = new IconButton("BoosterPanel.Yes", null);
		_No = new IconButton("BoosterPanel.No", null);
		_Yes.interactiveObject.addEventListener("OnClick", useBoosterClicked);
		_No.interactiveObject.addEventListener("OnClick", cancelBoosterClicked);
	}

	public bool isOpen()
	{
		return _Item != null;
	}

	public void setItem(ConsumableItem c, UIAnchor boosterAnchor, UIAnchor pauseAnchor)
	{
		_BoosterAnchor = boosterAnchor;
		_PauseAnchor = pauseAnchor;
		
		// Both anchors are enabled and set to run continuously so they follow the offsets written
		// during the tween. Update turns them off again when the tween ends.
		_BoosterAnchor.enabled = _PauseAnchor.enabled = true;
		_PauseAnchor.runOnlyOnce = _BoosterAnchor.runOnlyOnce = false;

		_Item = c;

		// Must run after _Item is assigned, because setStartValues picks the target coordinate and
		// the state from whether _Item is null.
		adjustScreenOrientation();

		_ItemIconButton = new IconButton("BoosterPanel.Icon", null);
		_ItemIconButton.interactiveObject.addEventListener("OnClick", boosterInfoClicked);
		makeTween();
	}

	private void makeTween()
	{
		_Tween = new Tweener();
		// Only the x component carries the offset, and the tween lasts 1 second with overshoot
		// easing. Calling update once right away applies the start value.
		_Tween.easeFromTo(Vector3.right * _From, Vector3.right * _To, 1f, Easing.BackEaseOut, null);
		_Tween.update();
	}

	private void setStartValues()
	{
		if(_Item == null)
		{
			// A panel already down stays STATE_DOWN; otherwise it is marked as moving. The up
			// branch below works the same way.
			if(_State != STATE_DOWN)
			{
				_State = STATE_MOVING_DOWN;
			}
			_To = HIDDEN_COORD;
		}
		else
		{
			if(_State != STATE_UP)
			{
				_State = STATE_MOVING_UP;
			}
			_To = VISIBLE_COORD;
			_ItemIcon.spriteName = _Item.getIcon();
			_Label.text = _Item.getHintText();
		}
	}

	private void Update()
	{
		if(_Tween != null)
		{
			if(_Tween.animating)
			{
				_Tween.update();
				setAnchorValues();
			}
			else
			{
				// When the tween ends, the anchors are disabled so they keep their last offsets
				// without recalculating each frame.
				_BoosterAnchor.enabled = _PauseAnchor.enabled = false;
				_Tween = null;
				if(_State == STATE_MOVING_UP)
				{
					_State = STATE_UP;
				}
				else if (_State == STATE_MOVING_DOWN)
				{
					_State = STATE_DOWN;
				}
			}
		}
		if(_BubbleTween != null && _BubbleTween.animating)
		{
			_BubbleTween.update();
			// The bubble tween's progression is used directly as a scale vector, going from zero
			// to one or back.
			_BubbleParent.localScale = _BubbleTween.progression;
		}
	}

	public void useBoosterClicked(IBaseEvent baseEvent = null)
	{
		if(_State == STATE_UP)
		{
			if(TutorialManager.handleButton("UseConsumable"))
			{
				// Applies the booster only while the inventory still holds at least one of this
				// item.
				if(PlayerProfile.Instance.Inventory.getItemCount(_Item.getItemID()) > 0)
				{
					_BubbleParent.gameObject.SetActive(false);
					GameManager.instance.game.tryApplyBooster();
				}
			}
		}
	}

	public void cancelBoosterClicked(IBaseEvent baseEvent = null)
	{
		if(_State == STATE_UP)
		{
			if(TutorialManager.handleButton("CancelConsumable"))
			{
				// Both tutorial checks must pass, the second with a null name, before the booster
				// is cancelled and the bubble hidden.
				if(TutorialManager.handleButton(null))
				{
					GameManager.instance.game.cancelBooster();
					_BubbleParent.gameObject.SetActive(false);
				}
			}
		}
	}

	public void boosterInfoClicked(IBaseEvent baseEvent = null)
	{
		if(_State == STATE_UP)
		{
			if(TutorialManager.handleButton("BoosterInfo"))
			{
				Debug.Log("CLICKED: " + _Item.getItemID());
				// Clicks are ignored while the bubble is animating. Otherwise a click toggles the
				// bubble depending on whether it is currently active.
				if(!_BubbleTween.animating)
				{
					if(_BubbleParent.gameObject.activeSelf)
					{
						hideInfoStart();
					}
					else
					{
						showStart();
					}
				}
			}
		}
	}

	private void infoShowingReady()
	{
		// Schedules the automatic hide three seconds after the bubble finishes growing.
		Invoke("hideInfoStart", 3f);
	}

	private void showStart()
	{
		_BubbleParent.gameObject.SetActive(true);
		_BubbleTween.easeFromTo(Vector3.zero, Vector3.one, 0.5f, Easing.BackEaseOut, infoShowingReady);
	}

	private void hideInfoStart()
	{
		// Cancels the pending automatic hide so an early click does not start a second hide. With
		// no arguments, this cancels every pending Invoke on this component.
		CancelInvoke();
		// Shrinks from the current scale rather than from one, so a hide can start at any point of
		// the grow animation.
		_BubbleTween.easeFromTo(_BubbleParent.localScale, Vector3.zero, .5f, Easing.BackEaseOut, infoHideReady);

	}

	private void infoHideReady()
	{
		_BubbleParent.gameObject.SetActive(false);
	}

	public void adjustScreenOrientation()
	{
		setStartValues();

		if(ScreenSizer.isLandscape)
		{
			_Side = UIAnchor.Side.Right;
			// In landscape the whole panel is rotated 90 degrees and anchored to the right side
			// instead of the bottom.
			transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
		}
		else
		{
			_Side = UIAnchor.Side.Bottom;
			transform.rotation = Quaternion.identity;
		}
		// Resets the children's world rotation so the icon, label and buttons stay upright in both
		// orientations.
		_ItemIcon.transform.rotation = Quaternion.identity;
		_Label.transform.rotation = Quaternion.identity;
		_YesButtonT.transform.rotation = _NoButtonT.transform.rotation = Quaternion.identity;
		setAnchorValues();
	}

	private void setAnchorValues()
	{
		_Anchor.side = _Side;

		if(_Tween != null)
		{
			_From = _Tween.progression.x;
		}

		if(ScreenSizer.isLandscape)
		{
			// In landscape with _From = -0.15 (hidden), the panel anchor gets x offset 0.15 and
			// the booster anchor gets max(0, -0.15 + 0.15) = 0. At _From = 0 (visible), the panel
			// offset is 0 and the booster offset is 0.15.
			_Anchor.relativeOffset = new Vector3(-Mathf.Min(0, _From), 0f);
			if(_BoosterAnchor != null)
			{
				_BoosterAnchor.relativeOffset = new Vector3(Mathf.Max(0, _From - HIDDEN_COORD), 0f);
			}
		}
		else
		{
			_Anchor.relativeOffset = new Vector3(0f, _From);
			if(_BoosterAnchor != null)
			{
				// In portrait, _From = 0 gives min(0, -0.15 - 0) = -0.15 and _From = -0.15 gives
				// 0. The booster and pause anchors therefore shift by the panel's travel with the
				// opposite sign.
				_BoosterAnchor.relativeOffset = new Vector3(0f, Mathf.Min(0, HIDDEN_COORD - _From));
			}
		}
		if(_PauseAnchor != null)
		{
			_PauseAnchor.relativeOffset = new Vector3(0f, Mathf.Min(0, HIDDEN_COORD - _From));
		}
	}
}
