/*
 * Animates the tutorial guide character and its speech bubble. setGuyPlacement picks a screen side
 * and a text. When the side changes, the guide slides out with hide and back in with show; when
 * only the text changes, the bubble just shrinks and regrows. Update ticks the in, out and bubble
 * Tweeners each frame, writing their progress into the anchor offset and the bubble scale. After a
 * delay it also enables a Next button, and any tap while that button is visible goes to
 * TutorialManager.okPressed. Start must run first so the anchor has its UI container.
 */
using UnityEngine;

public class TutorialInstructor : MonoBehaviour
{
    /// <summary>
    /// Last requested text; setGuyPlacement compares against it to decide whether the bubble must
    /// be shrunk and regrown.
    /// </summary>
    private string _Text = "TEST TES TSETS ETSE SET SE TSE TSETES ";

	private  const int DUDE_TILT = 0;
	private const int POPUP_MARGIN = 70;
	
	/// <summary>
	/// The bubble sits in local coordinates: the sign of x picks the side, y 180 is the bottom row
	/// and y 400 the top row.
	/// </summary>
	private static readonly Vector3 BUBBLE_BOT_RIGHT = new Vector3(1000, 180, 0);
	private static readonly Vector3 BUBBLE_TOP_RIGHT = new Vector3(1000, 400, 0);
	private static readonly Vector3 BUBBLE_BOT_LEFT = new Vector3(-1000, 180, 0);
	private static readonly Vector3 BUBBLE_TOP_LEFT = new Vector3(-1000, 400, 0);

	public const int INDENT_X = 0;
	public const int INDENT_Y_SMALL = 0;
	
    /// <summary>
    /// Starts at -1, which matches none of the four place constants, so the first setGuyPlacement
    /// call always runs the slide-in path.
    /// </summary>
    private int _Place = -1;
	private int _BubblePlace = -1;

	private const float TWEEN_IN_DURATION = 0.5f;
	private const float TWEEN_OUT_DURATION = 0.2f;
	private const float TWEEN_BUBBLE_DURATION = 0.3f;

	public const int TOP_LEFT 	= 0;
	public const int TOP_RIGHT 	= 1;
	public const int BOT_LEFT 	= 2;
	public const int BOT_RIGHT 	= 3;
	
	 
	/// <summary>
	/// CircEaseOut makes the slide-in decelerate into place; CircEaseIn makes the slide-out
	/// accelerate away.
	/// </summary>
	private static readonly Tweener.TweenDelegate EASING_IN = Easing.CircEaseOut;
	private static readonly Tweener.TweenDelegate EASING_OUT = Easing.CircEaseIn;

	private const float BUTTON_TIME = 0.8f;
	/// <summary>
	/// The button stays hidden while _UseButton is set, until _ButtonTimer drops below zero.
	/// </summary>
	private bool _UseButton = false;
	private float _ButtonTimer = 0;	
	

    public  BubbleScript _Bubble;
    public UISprite      _Character;
    public UIAnchor      _Anchor;

    public  Tweener      _InTween;
    public  Tweener      _OutTween;
    public  Tweener      _BubbleTween;

	public GameObject _Button;
	
	
	// Use this for initialization
	void Start () 
	{
		// The anchor positions against UI Root, or against its Camera/Panel child in the Map
		// scene; both child lookups must exist there.
		_Anchor.container = GameObject.Find("UI Root");

		if (Application.loadedLevelName == "Map"){
			_Anchor.container = _Anchor.container.transform.FindChild("Camera").transform.FindChild("Panel").gameObject;
		}
		_Character.depth = 13;
		
		_Button.transform.FindChild("Label").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_BUTTON_NEXT");
	}
	
	// Update is called once per frame
	void Update () 
	{
        // The out tween drives the offset only while it is animating; afterwards the in tween
        // takes over again, so a hide followed by show resumes cleanly.
        if (_OutTween != null && _OutTween.animating)
        {
            _OutTween.update();
            _Anchor.pixelOffset = _OutTween.progression;
        }
        else if (_InTween != null)
        {
            _InTween.update();
            _Anchor.pixelOffset = _InTween.progression;
        }

        if (_BubbleTween != null)
        {
		    _BubbleTween.update ();
            _Bubble.transform.localScale = _BubbleTween.progression;
        }

		// The timer counts down every frame even when unused; it only matters while _UseButton is
		// set.
		_ButtonTimer -= Time.deltaTime;
		
		if (_UseButton && _ButtonTimer < 0)
		{	
			_Button.SetActive(true);
			_UseButton = false;
		}

		if (_Button.activeSelf)
		{
			// Any click or touch anywhere counts as OK once the button is visible, not only a
			// press on the button itself.
			if (Input.GetMouseButtonDown(0) ||Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
			{
				okPressed();
			}
		}		
	}
	
	/// <summary>
	/// Any value other than TOP_LEFT, TOP_RIGHT or BOT_RIGHT, including BOT_LEFT and the initial
	/// -1, falls through to BUBBLE_BOT_LEFT.
	/// </summary>
	private void setBubblePlacement(int place)
	{
		if (place == TOP_LEFT)
		{
			_Bubble.transform.localPosition = BUBBLE_TOP_LEFT;
		} else 
		if (place == TOP_RIGHT)
		{
			_Bubble.transform.localPosition = BUBBLE_TOP_RIGHT;
		} else 
		if (place == BOT_RIGHT)
		{
			_Bubble.transform.localPosition = BUBBLE_BOT_RIGHT;
		} else
		{
			_Bubble.transform.localPosition = BUBBLE_BOT_LEFT;
		}
	}
	
    public void setGuyPlacement(int place, int bubblePlacement, string text, bool showButton)
    {
        // A side change with the anchor already enabled slides out first and passes show as the
        // completion callback, so the new side, bubble place and text are applied only after the
        // exit. With the anchor disabled, show runs at once.
        if (place != _Place)
        {
            _Text = text;
            _Place = place;
            _BubblePlace = bubblePlacement;
            if (_Anchor.enabled)
            {
                hide(show);
            }
            else
            {
                show();
            }
        }
        else if (_Text != text)
        {
            _Text = text;
            // A text change on the same side shrinks the bubble to zero; bubbleOut then swaps in
            // the text and grows it back.
            _BubbleTween = new Tweener();
            _BubbleTween.easeFromTo(_Bubble.transform.localScale, Vector3.zero, TWEEN_BUBBLE_DURATION, Easing.CircEaseOut, bubbleOut);

         }
		 
		_UseButton = showButton;
		// The button is hidden here; _UseButton with _ButtonTimer
		// only turns it on after BUTTON_TIME, 0.8 s.
		_Button.gameObject.SetActive(false);
		
		
		
		// The countdown restarts only when a button is wanted; with showButton false, the button
		// stays hidden from the SetActive call above.
		if (showButton)
		{
			_ButtonTimer = BUTTON_TIME;
		}
	}
	
	void setText()
	{
        _Bubble._Label.text = _Text;
		// The bubble sprite is sized to the label plus POPUP_MARGIN; for example, a 100-pixel
		// label gives a 170-pixel bubble.
		_Bubble._BubbleSprite.height = _Bubble._Label.height + POPUP_MARGIN;
	}
	
	public void bubbleOut()
	{
		setText();
		_BubbleTween.easeFromTo( Vector3.zero, Vector3.one, TWEEN_BUBBLE_DURATION, Easing.CircEaseOut, null);
	}
	
    public void hide(Tweener.CallBackDelegate cbd)
    {
        _OutTween = new Tweener();
        Vector3 offset = _Anchor.pixelOffset;

        // Left-side places slide out to -DEV_RESOLUTION_W and right-side places to
        // +DEV_RESOLUTION_W, keeping the current y offset.
        if (_Place == TOP_LEFT || _Place == BOT_LEFT)
        {
            offset.x = -ScreenSizer.DEV_RESOLUTION_W;
        }
        else
        {
            offset.x = ScreenSizer.DEV_RESOLUTION_W;
        }

        _OutTween.easeFromTo((Vector3)_Anchor.pixelOffset, offset, TWEEN_OUT_DURATION, EASING_OUT, cbd);
    }

	public void okPressed()
	{
		TutorialManager.okPressed();
	}	
		
    [ContextMenu("show")]
    void show()
    {
        _InTween = new Tweener();

        setText();
        setBubblePlacement(_BubblePlace);

        // Left places anchor bottom-left with normal scale. Right places anchor bottom-right and
        // mirror the character's parent on x. Each starts DEV_RESOLUTION_H pixels off its own side
        // and eases to zero offset.
        if (_Place == TOP_LEFT || _Place == BOT_LEFT)
        {
            _Anchor.side = UIAnchor.Side.BottomLeft;
            _Character.transform.parent.localScale = Vector3.one;
			_Character.transform.parent.rotation = Quaternion.AngleAxis(DUDE_TILT, Vector3.forward);
			_InTween.easeFromTo(new Vector3(0 - ScreenSizer.DEV_RESOLUTION_H, 0, 0), new Vector3(0, 0, 0), TWEEN_IN_DURATION, EASING_IN, null);
        }
        else
        {
            _Anchor.side = UIAnchor.Side.BottomRight;
            _Character.transform.parent.localScale = new Vector3(-1, 1, 1);
			_Character.transform.parent.rotation = Quaternion.AngleAxis(DUDE_TILT, Vector3.forward);
			_InTween.easeFromTo(new Vector3(0 + ScreenSizer.DEV_RESOLUTION_H, 0, 0), new Vector3(0, 0, 0), TWEEN_IN_DURATION, EASING_IN, null);
        }

        // An enabled anchor is what setGuyPlacement reads as "already showing" when it chooses
        // between hide-then-show and a direct show.
        _Anchor.enabled = true;
    }
	
}
