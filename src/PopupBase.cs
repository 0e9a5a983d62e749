/*
 * Abstract base for popups. Unity's Awake, Start, Update and LateUpdate are forwarded to
 * overridable lower-case methods. awake parents the popup under a scene container and moves its
 * anchor offset to an off-screen start. start hides the top bar and calls initBG, which sizes the
 * background, places the title and close button, creates a dark fade sprite, and starts the fade
 * and slide-in tweens that update advances each frame. closePopup disables the registered buttons
 * and runs both tweens in reverse; when the slide ends, the fade is destroyed and PopupManager
 * removes the popup. Colliders registered through addButton are switched on and off by
 * becameCurrentPopup and becameBackgroundPopup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class PopupBase : MonoBehaviour
{
	private const int TITLE_TEXT_W = 745;
	private const int TITLE_TEXT_H = 150;
	/// <summary>
	/// Applied in initBG, together with shrink-to-fit overflow, so long titles scale down instead
	/// of spilling.
	/// </summary>
	private const int TITLE_TEXT_FONT_SIZE = 130;
	
	
	protected const int REQ_SPACING = 260;
	protected const float TRANSITION_DURATION = 0.5f; //time in seconds
	protected const float FADE_SIZE_MULTIPLIER = 1.2f;
	protected const string FADE_SPRITE_NAME = "dark_background_01";
	protected const int CORNER_ROUNDING = 50; //50 px corner rounding
	protected const int CORNER_ROUNDING_2X = 100;
	
	/// <summary>
	/// The anchor's relative offset from the prefab, captured in awake before it is overwritten; it
	/// is the resting position the slide-in heads for.
	/// </summary>
	protected Vector3 _SavedRelativePos;
	
	protected UISprite _BGRect;

	protected UIAnchor _MainAnchor;

	protected UISprite _TitleBar;
	protected UILabel _TitleLabel;
	
	/// <summary>
	/// The close button; stays null when the popup has no CloseButton child.
	/// </summary>
	protected UIButton ct;
	
	protected UISprite _Fade;

	protected UIPanel _Panel;

	protected Tweener _FadeTween;

	protected Tweener _TransitionTween;
	
	/// <summary>
	/// Set by the slide-in tween's completion callback and consumed on the next update, so
	/// transitionInEnded runs from update one frame after the slide finishes.
	/// </summary>
	protected bool _TransitionedInThisUpdate;
	
	protected List<Collider> _Buttons;

	protected List<GameObject> _Particles;

	public bool transitioning
	{
		get
		{
			// False until initBG creates the tween, and false again once the tween stops
			// animating.
			return _TransitionTween != null && _TransitionTween.animating;
		}
	}
	
	protected virtual Vector3 getStartOffsetPosition()
	{
		// Shifts x by -1 relative unit from the resting offset, so the popup starts and ends to
		// the left of its rest position.
		return Vector3.left + _SavedRelativePos;
	}

	protected abstract Vector2 getPopupSize();
	
	protected int _Depth;
	public int depth
	{
		get
		{
			return _Depth;
		}
	}

    private void Awake()
	{
		awake();
	}

	private void Start()
	{
		start();
	}
	
	private void Update()
	{
		update();
	}

	private void LateUpdate()
	{
		lateUpdate();
	}

	public virtual void clean()
	{

    }

	public virtual void setDepth(int i)
	{
		// Relies on awake having already set _Panel.
		_Panel.depth = i;
		_Depth = i;
	}
	
	protected virtual void awake()
	{
		_Buttons = new List<Collider>();
		
		_Particles = new List<GameObject>();

        _Panel = GetComponent<UIPanel>();
		_MainAnchor = GetComponent<UIAnchor>();

        GameObject anchorParent = null;

		// Popups on the Map scene anchor to the object named Panel; every other scene uses UI
		// Root.
		if (Application.loadedLevelName == "Map")
        	anchorParent = GameObject.Find("Panel");
		else 
			anchorParent = GameObject.Find("UI Root");

		_MainAnchor.container = anchorParent;

		transform.parent = _MainAnchor.container.transform;
		transform.localScale = Vector3.one;

		_MainAnchor.uiCamera = GameObject.Find("Camera").GetComponent<Camera>();

		// Must be read before the next line replaces relativeOffset with the start offset.
		_SavedRelativePos = (Vector3)_MainAnchor.relativeOffset;
		
		_MainAnchor.relativeOffset = (Vector2)getStartOffsetPosition();
		_MainAnchor.enabled = true;
	}
	
	protected virtual void start()
	{
		hideTopbar();
		initBG();

		transform.localScale = new Vector3(ScreenSizer.smallWidthScale, ScreenSizer.smallWidthScale, ScreenSizer.smallWidthScale);
	}

	protected virtual void hideTopbar()
	{
		GeneralManager.instance.dispatch(new BaseEvent("HideTopBar"));
	}

	protected virtual void showTopbar()
	{
		GeneralManager.instance.dispatch(new BaseEvent("ShowTopBar"));
	}

	protected virtual void transitionInEnded()
	{
		TutorialManager.reportPopupOpened(this.GetType());
    }
    
    protected virtual void transitionOutEnded()
    {
        Destroy(_Fade.gameObject);
        PopupManager.instance.closePopupImmediate(this);
        TutorialManager.reportPopupClosedOut(this.GetType());
    }

	protected virtual void update()
	{
		// The fade tween runs on a Vector3 from 0 to 1 (or back), and only its x component drives
		// alpha.
		if (_FadeTween != null && _FadeTween.animating)
		{
			_FadeTween.update();
			_Fade.alpha = _FadeTween.progression.x;
		}
		
		if (_TransitionedInThisUpdate)
        {
            transitionInEnded();
            _TransitionedInThisUpdate = false;
		}
		
		if (_TransitionTween != null && _TransitionTween.animating)
		{
			// The tween writes straight into the anchor's offset through ref, which moves the
			// popup.
			_TransitionTween.update(ref _MainAnchor.relativeOffset);
		}
	}

	protected void delayedTransitionInEnded()
	{
		_TransitionedInThisUpdate = true;
	}

	protected virtual void lateUpdate()
	{
		
	}

	protected virtual void initBG()
	{
		transform.parent = _MainAnchor.transform;
		
		Transform tTransform = transform.FindChild("PopupTitleBar");
		
		if (tTransform != null)
		{
			_TitleBar = tTransform.GetComponent<UISprite>();
			
			tTransform = tTransform.FindChild("TitleText");
			
			if (tTransform != null)
			{
				_TitleLabel = tTransform.GetComponent<UILabel>();
				_TitleLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
				_TitleLabel.fontSize = TITLE_TEXT_FONT_SIZE;
			}
		}
		
		tTransform = transform.FindChild("CloseButton");
		if (tTransform != null)
		{
			ct = tTransform.GetComponent<UIButton>();
		}

		// A child named BG is required; its sprite is sized to getPopupSize, for example 1200 by
		// 800.
		_BGRect = transform.FindChild("BG").GetComponent<UISprite>();
		
		_BGRect.width = (int)getPopupSize().x;
		_BGRect.height = (int)getPopupSize().y;

		if (_TitleBar != null)
		{
			placeTitleBar();
		}
		
		if (ct != null)
		{
			addButton(ct.gameObject);
			setCloseButtonPlacement();
		}


		_FadeTween = new Tweener();
		_FadeTween.easeFromTo(Vector3.zero, Vector3.one, TRANSITION_DURATION, Easing.QuadEaseOut);

		_TransitionTween = new Tweener();
		Vector3 tMove = _SavedRelativePos;
		// The rest x is divided by bigWidthScale: a saved x of 0.2 with a scale of 2 becomes 0.1.
		// adjustOritentation and closePopup use the same value.
		tMove.x = _SavedRelativePos.x / ScreenSizer.bigWidthScale;
		_TransitionTween.easeFromTo(getStartOffsetPosition(), tMove, TRANSITION_DURATION, getTransitionInEasing(), delayedTransitionInEnded);
		// makeFade reads _BGRect's depth and atlas, so it must run after the BG lookup above.
		makeFade();


		transform.localScale = Vector3.one * ScreenSizer.smallWidthScale;
	}

	protected virtual void placeTitleBar()
	{
		// Places the title 30 units above the top edge; an 800-high popup gives y = 430.
		_TitleBar.transform.localPosition = new Vector3(0, getPopupSize().y/2 + 30, 0);
	}
	
	protected virtual void setCloseButtonPlacement()
	{
		// Places the close button on the right edge, 50 units below the top; 1200 by 800 gives
		// (600, 350).
		ct.transform.localPosition = new Vector3(getPopupSize().x/2, getPopupSize().y/2 - 50, 0);
	}
	
	protected void addButton(GameObject g, bool scale = true)
	{
		Collider tButton = g.GetComponent<Collider>();

		// Objects without a Collider are ignored, and a collider is registered only once.
		// ColliderScaler is added only when scaling is requested and none is already present.
		if (tButton != null && !_Buttons.Contains(tButton))
		{
			_Buttons.Add(tButton);
			
			if (scale && tButton.gameObject.GetComponent<ColliderScaler>() == null)
			{
				tButton.gameObject.AddComponent<ColliderScaler>();
			}
		}
	}
	
	public virtual void adjustOritentation()
	{
		transform.localScale = Vector3.one * ScreenSizer.smallWidthScale;
		
		adjustFadeSize();
		
		// While sliding, the tween owns the offset, so the rest position is reapplied only when no
		// transition is running.
		if (!transitioning)
		{
			Vector3 tMove = _SavedRelativePos;
			tMove.x = _SavedRelativePos.x / ScreenSizer.bigWidthScale;
			
			_MainAnchor.relativeOffset = (Vector2)(tMove);
		}
	}

	protected void adjustFadeSize()
	{
		if (_Fade != null)
		{
			_Fade.transform.localPosition = Vector3.zero;
			// The height is twice the development height, and the width is that times widthScale,
			// so the fade covers the screen around the popup.
			_Fade.width = (int)(ScreenSizer.DEV_RESOLUTION_H * 2 * ScreenSizer.widthScale);
			_Fade.height = (int)ScreenSizer.DEV_RESOLUTION_H * 2;
		}
	}

	protected void makeFade()
	{
		_Fade  = (new GameObject("Fade")).AddComponent<UISprite>();
		
		_Fade.gameObject.layer = LayerMask.NameToLayer("UILayerOnTop");
		
		UIAnchor tAnchor = _Fade.gameObject.AddComponent<UIAnchor>();
		tAnchor.runOnlyOnce = false;
		tAnchor.side = UIAnchor.Side.Center;


		_Fade.type = UIBasicSprite.Type.Simple;

		// Two below the background's depth, so the dark sprite draws behind the popup; it starts
		// transparent and fades in.
		_Fade.depth =  _BGRect.depth - 2;
		_Fade.transform.parent = transform;
		_Fade.transform.localScale = Vector3.one;
		_Fade.atlas = _BGRect.atlas;
		_Fade.gameObject.name = _Fade.spriteName = FADE_SPRITE_NAME;
		_Fade.alpha = 0;
		adjustFadeSize();
    }
    
	public virtual void closePressed()
	{
		// Close requests are ignored mid-transition, but the click sound still plays.
		if (!transitioning)
		{
			closePopup();
			hideTopbar();
		}
		AudioManager.sendSFXGenericClick();
	}

	public virtual void closePopup()
	{
		AudioManager.sendPopupVisible(false);

		// Disables this popup's colliders so nothing can be clicked while it slides out.
		becameBackgroundPopup();

		_FadeTween = new Tweener();
		_FadeTween.easeFromTo(Vector3.one, Vector3.zero, TRANSITION_DURATION, Easing.QuadEaseOut);

		_TransitionTween = new Tweener();
		Vector3 tMove = _SavedRelativePos;
		tMove.x = _SavedRelativePos.x / ScreenSizer.bigWidthScale;
		// Runs the slide in reverse; at the end, transitionOutEnded destroys the fade and asks
		// PopupManager to remove this popup.
		_TransitionTween.easeFromTo(tMove, getStartOffsetPosition(), TRANSITION_DURATION, getTransitionOutEasing(), transitionOutEnded);

		clean();
		TutorialManager.reportPopupClosed(this.GetType());
	}
    
    protected virtual Tweener.TweenDelegate getTransitionOutEasing()
    {
        return Easing.BackEaseIn;
    }
    
    protected virtual Tweener.TweenDelegate getTransitionInEasing()
    {
        return Easing.BackEaseOut;
    }

	public virtual void becameCurrentPopup()
	{
		// Null entries, such as destroyed colliders or particles, are skipped rather than removed.
		for (int i = 0; i < _Buttons.Count; i++)
		{
			Collider tButton = _Buttons[i];
			
			if (tButton != null)
			{
				tButton.enabled = true;
			}
		}

		for (int i = 0; i < _Particles.Count; i++)
		{
			GameObject tParticle = _Particles[i];
			
			if (tParticle != null)
			{
				tParticle.SetActive(true);
			}
		}
	}
	
	public virtual void becameBackgroundPopup()
	{
		for (int i = 0; i < _Buttons.Count; i++)
		{
			Collider tButton = _Buttons[i];
			
			if (tButton != null)
			{
				tButton.enabled = false;
			}
		}

		for (int i = 0; i < _Particles.Count; i++)
		{
			GameObject tParticle = _Particles[i];
			
			if (tParticle != null)
			{
				tParticle.SetActive(false);
			}
		}
	}
}
