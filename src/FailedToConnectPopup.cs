/*
 * Shows a failed-to-connect popup with a title, a description and an OK button whose click runs
 * the normal close path. start sets a static flag that nothing in this class resets, and
 * alreadyShown exposes it so callers can tell the popup has appeared before.
 */
using UnityEngine;

public class FailedToConnectPopup : PopupBase 
{
	public delegate void Callback();
	private static bool _AlreadyShown = false;
	
	#region internal variables
	protected Callback _OkCallback;
	protected Callback _CancelCallback;
	protected TextButton _OkButton;
	protected TextButton _CancelButton;
	protected UILabel _DescText;
	#endregion

	#region public methods
	public static bool alreadyShown
	{
		get{return _AlreadyShown;}
	}
	#endregion
	
	#region Popup overrides
	protected override void start()
	{
		base.start();
		
		_TitleLabel.text = TextManager.Instance.getText("TID_FAILED_TO CONNECT_TITLE" );
		
		_DescText = transform.Find("Bevel").Find("DescText").GetComponent<UILabel>();
		_DescText.text = TextManager.Instance.getText("TID_FAILED_TO CONNECT_DESC" );
		
		_OkButton = new TextButton("FailedToFacebookConnectPopup.OkButton","TID_OK");
		_OkButton.interactiveObject.removeAllEventListeners();
		_OkButton.interactiveObject.addEventListener("OnClick",okClickedCallback);
		
		_AlreadyShown = true;
	}

	/// <summary>
	/// Releases only the description label and OK button; the callback fields keep whatever was
	/// set.
	/// </summary>
	public override void clean()
	{
		if(_DescText != null)
		{
			_DescText = null;
		}
		if(_OkButton != null)
		{
			_OkButton.interactiveObject.removeAllEventListeners();
			_OkButton.clean();
			_OkButton = null;
		}
		base.clean();
	}
	
	/// <summary>
	/// The default null argument lets this be called directly as well as from the click event.
	/// </summary>
	private void okClickedCallback(IBaseEvent baseEvent = null)
	{
		closePressed();
	}

	protected override Vector2 getPopupSize()
	{
		return new Vector2(1200,1000);
	}
	#endregion
}
