/*
 * Asks the player to confirm a disconnect, with yes and no buttons built in start. The OK button
 * runs the callback given to addOkCallback and then closes; the cancel button just closes. clean
 * drops the listeners and button wrappers before the base cleanup.
 */
using UnityEngine;

public class DisconnectPopup : PopupBase
{
	public delegate void Callback();
	
	protected Callback _OkCallback;
	protected Callback _CancelCallback;

	protected TextButton _OkButton;
	protected TextButton _CancelButton;
	protected UILabel _DescText;
	
	protected override void start()
	{
		base.start();		
		
		_TitleLabel.text = TextManager.Instance.getText("TID_CONFIRM_DISCONNECT_TITLE");
		_DescText = transform.Find("Bevel").Find("DescText").GetComponent<UILabel>();
		_DescText.text = TextManager.Instance.getText("TID_CONFIRM_DISCONNECT_DESC");
		
		_OkButton = new TextButton("DisconnectPopup.LeftButton", "TID_DISCONNECT_YES");
		// Existing listeners are removed first so that only this popup's handler responds to the
		// click.
		_OkButton.interactiveObject.removeAllEventListeners();
		_OkButton.interactiveObject.addEventListener("OnClick", okClickedCallback);
		
		_CancelButton = new TextButton("DisconnectPopup.RightButton", "TID_DISCONNECT_NO");
		_CancelButton.interactiveObject.removeAllEventListeners();
		_CancelButton.interactiveObject.addEventListener("OnClick", cancelClickedCallback);
	}
	
	/// <summary>
	/// Only one callback is kept; a second call replaces the first.
	/// </summary>
	public void addOkCallback(Callback callback)
	{
		_OkCallback = callback;
	}
	
	public override void clean()
	{
		if(_CancelButton != null)
		{
			_CancelButton.interactiveObject.removeAllEventListeners();
			_CancelButton.clean();
			_CancelButton = null;
		}
		
		if(_OkButton != null)
		{
			_OkButton.interactiveObject.removeAllEventListeners();
			_OkButton.clean();
			_OkButton = null;
		}
		
		if(_DescText != null)
		{
			_DescText = null;
		}
		
		base.clean();		
	}
	
	private void okClickedCallback(IBaseEvent baseEvent = null)
	{
		// Without a callback, the OK click neither runs anything nor closes the popup.
		if(_OkCallback != null)
		{
			_OkCallback();
			closePressed();
		}
	}

	private void cancelClickedCallback(IBaseEvent baseEvent = null)
	{
		closePressed();
	}

	protected override Vector2 getPopupSize()
	{
		return new Vector2(1200, 1000);
	}
}
