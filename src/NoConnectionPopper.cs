/*
 * Shows a transient message banner. show instantiates the prefab from Resources, and setMode
 * parents it under the UI root and picks a text and icon for the mode. The anchor's pixel offset
 * is tweened from one background height below to zero over half the duration, then fadeOut tweens
 * it back down over the other half. Update writes each tween step to the anchor and destroys the
 * object once the tween reports it is no longer animating.
 */
using UnityEngine;
	
public class NoConnectionPopper : MonoBehaviour {
	
	private const string PREFAB_NAME = "NoConnectionPopper";
	private const string ICON_FB = "facebook_disconnect";
	private const string ICON_CONNECTION = "no_connection_01";
	
	public const int MODE_FB_PROBLEM = 0;
	public const int MODE_NO_INTERNET = 1;
	public const int MODE_DISCONNECT_ERROR = 2;
	public const int MODE_DISCONNECT_NO_NETWORK = 3;
	
	public UISprite _Icon;
	public UILabel _Label;
	public UISprite _BG;
	public UIAnchor _Anchor;
	
	private Tweener _Tween;
	private float _Duration;
	
	//STATIC CALLS
	public static void show(int mode, float duration = 1)
	{
		// show's default duration of 1 overrides setMode's default of 2, so with defaults each
		// half lasts 0.5 seconds.
		NoConnectionPopper o = Instantiate(Resources.Load<NoConnectionPopper>(PREFAB_NAME)) as NoConnectionPopper;
		o.setMode(mode, duration);
	}
	
	private void setMode(int mode, float duration = 2)
	{
		_Duration = duration;
		_Anchor.container = GeneralManager.getUIParent().gameObject;
		_Anchor.uiCamera = GeneralManager.getUIParent().GetComponent<Camera>();
		
		transform.parent = _Anchor.container.transform;
		transform.localScale = Vector3.one;
		
		// Starts the offset one background height down so the first frame matches the tween's
		// start value.
		_Anchor.pixelOffset = new Vector2(0, -_BG.height);
		
		_Tween = new Tweener();
		// fadeOut is passed as the completion callback, chaining the return movement onto the
		// arrival.
		_Tween.easeFromTo(new Vector2(0, -_BG.height), Vector2.zero, _Duration * .5f, Easing.QuintEaseOut, fadeOut);
	
		// A mode outside the four constants leaves the prefab's own text and icon.
		if(mode == MODE_FB_PROBLEM)
		{
			_Label.text = TextManager.Instance.getText("TID_FAILED_TO CONNECT_DESC");
			_Icon.spriteName = ICON_FB;
		}
		else if(mode == MODE_NO_INTERNET)
		{
			_Label.text = TextManager.Instance.getText("TID_TITLE_CONNECTION_LOST");
			_Icon.spriteName = ICON_CONNECTION;
		}
		else if(mode == MODE_DISCONNECT_ERROR)
		{
			_Label.text = TextManager.Instance.getText("TID_DISCONNECT_FAIL_SERVER_ERROR");
			_Icon.spriteName = ICON_CONNECTION;
		}
		else if(mode == MODE_DISCONNECT_NO_NETWORK)
		{
			_Label.text = TextManager.Instance.getText("TID_DISCONNECT_FAIL_NO_CONNECTION");
			_Icon.spriteName = ICON_CONNECTION;
		}
		 
		
		//scale the icon
		Utils.setUISpriteSize(_Icon, 80, true);
	} 
	
	private void fadeOut()
	{
		_Tween.easeFromTo(Vector2.zero, new Vector2(0, -_BG.height), _Duration * .5f, Easing.QuintEaseIn, null);
	}
	
	
	private void Update()
	{
		if(_Tween != null)
		{
			_Tween.update();
			_Anchor.pixelOffset = _Tween.progression;
			
			if(!_Tween.animating) Destroy(gameObject);
		}
	}
}
