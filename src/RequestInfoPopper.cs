/*
 * Shows a temporary banner that summarises how many pending level results reached the server
 * during a disconnect. The static show method loads and instantiates the prefab, and set attaches
 * it to the UI parent and picks the message. Update then drives a slide-in, slide-out tween and
 * destroys the object when the tween stops.
 */
using UnityEngine;
using SimpleJSON;

/// <summary>
/// UI attached to a prefab.
/// Description: reports to the user of the ammount of information that couldn't be send to the server when doing a disconnect.
/// </summary>
public class RequestInfoPopper : MonoBehaviour 
{
	private const string PREFAB_NAME = "RequestInfoPopper";

	public UILabel _Label;
	public UISprite _BG;
	public UIAnchor _Anchor;
	
	private Tweener _Tween;
	
	private void set(int success, JSONArray fails)
	{
		_Anchor.container = GeneralManager.getUIParent().gameObject;
		_Anchor.uiCamera = GeneralManager.getUIParent().GetComponent<Camera>();
		transform.parent = _Anchor.container.transform;
		transform.localScale = Vector3.one;
		
		// Start one background height below the anchor, so the banner slides up from off screen.
		_Anchor.pixelOffset = new Vector2(0, -_BG.height);
		
		// Slide up over 3 seconds, then fadeOut slides it back down over 2 seconds; Update
		// destroys the object once that second ease stops animating.
		_Tween = new Tweener();
		_Tween.easeFromTo(new Vector2(0, -_BG.height),
			Vector2.zero,
			3f,
			Easing.QuintEaseOut,
			fadeOut);
		
		
		// Only the number of failures matters here, not their contents; any failure adds the
		// reason text to the message.
		if(fails.Count == 0)
		{
			_Label.text = TextManager.Instance.getText("TID_REQUEST_INFO_ALL_SUCCESS");
		}
		else
		{
			if(success == 0)
				_Label.text = TextManager.Instance.getText("TID_REQUEST_INFO_ALL_FAIL");
			else
				_Label.text = TextManager.Instance.getText("TID_REQUEST_INFO", new string[]{ success.ToString() });
		
			_Label.text += "\n\n" + TextManager.Instance.getText("TID_REQUEST_FAIL_REASON");
		}
	}
	
	private void fadeOut()
	{
		_Tween.easeFromTo(Vector2.zero,
			new Vector2(0, -_BG.height),
			2f,
			Easing.QuintEaseIn);
	}
	
	private void Update()
	{
		if(_Tween != null)
		{
			_Tween.update(true);
			
			_Anchor.pixelOffset = _Tween.progression;
			
			if(!_Tween.animating)
			{
				Destroy(gameObject);
			}
		}
	}
	
	/// <summary>
	/// Register message function
	/// </summary>
	public static void show(int success, JSONArray fails)
	{
		// Relies on a prefab named PREFAB_NAME in a Resources folder that carries this component.
		GameObject go = GameObject.Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
		RequestInfoPopper rip = go.GetComponent<RequestInfoPopper>();
		rip.set(success, fails);
	}
}
