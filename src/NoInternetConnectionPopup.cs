/*
 * Sets up a no-connection popup from inherited text, icon and callback fields once the base layout
 * has run. Each of the three buttons is shown only when its text is non-null, and a click runs the
 * matching inherited callback with this popup or, when none is set, closes the popup. A static
 * flag records that at least one instance has been initialized.
 */
using UnityEngine;

public class NoInternetConnectionPopup : GenericPopupBase
{
	protected UISprite _Bevel;
	protected UISprite _Icon;
	protected UILabel _Description;
	protected UIButton _LeftButton;
	protected UIButton _MiddleButton;
	protected UIButton _RightButton;
	protected UILabel _LeftButtonLabel;
	protected UILabel _MiddleButtonLabel;
	protected UILabel _RightButtonLabel;

	/// <summary>
	/// Static, so it is shared by every instance. It is private, and this class only ever sets it
	/// to true.
	/// </summary>
	private static bool _AlreadyShown;
	
	public static bool alreadyShown
	{
		get 
		{
			return _AlreadyShown;
		}
	}
	
	protected override void initBG()
	{
		base.initBG();

		// The close button shows only when _ShowX is set. This line assumes base.initBG found a
		// CloseButton child, because ct is used without a null check.
		ct.gameObject.SetActive(_ShowX);

		_LeftButton = transform.FindChild("LeftButton").GetComponent<UIButton>();
		addButton(_LeftButton.gameObject);
		_LeftButtonLabel = _LeftButton.transform.GetComponentInChildren<UILabel>();
		_MiddleButton = transform.FindChild("MiddleButton").GetComponent<UIButton>();
		addButton(_MiddleButton.gameObject);
		_MiddleButtonLabel = _MiddleButton.transform.GetComponentInChildren<UILabel>();
		_RightButton = transform.FindChild("RightButton").GetComponent<UIButton>();
		addButton(_RightButton.gameObject);
		_RightButtonLabel = _RightButton.transform.GetComponentInChildren<UILabel>();
		_Bevel = transform.FindChild("Bevel").GetComponent<UISprite>();
		_Icon = _Bevel.transform.FindChild("Icon").GetComponent<UISprite>();
		_Description = _Bevel.transform.FindChild("DescText").GetComponent<UILabel>();


        // The title bar is forced on here and then hidden again further down when _TitleText is
        // null.
        _TitleBar.gameObject.SetActive(true);
		_Description.gameObject.SetActive(true);

		// Each button is hidden only on null text; an empty string still shows the button, with a
		// blank label.
		_Icon.spriteName = _IconSpriteName;
		
		if (_LeftButtonText == null)
		{
			_LeftButton.gameObject.SetActive(false);
		}
		else
		{
			_LeftButtonLabel.text = _LeftButtonText;
		}
		
		if(_MiddleButtonText == null)
		{
			_MiddleButton.gameObject.SetActive(false);
		}
		else
		{
			_MiddleButtonLabel.text = _MiddleButtonText;
		}
		if(_RightButtonText == null)
		{
			_RightButton.gameObject.SetActive(false);
		}
		else
		{
			_RightButtonLabel.text = _RightButtonText;
		}
		
		if (_TitleText == null)
		{
			if (_TitleBar != null)
			{
				_TitleBar.gameObject.SetActive(false);
			}
		}
		else if (_TitleLabel != null)
		{
			_TitleLabel.text = _TitleText;
		}
		if (_DescText == null)
		{
			if (_Description != null)
			{
				_Description.gameObject.SetActive(false);
			}
		}
		else if (_Description != null)
		{
			_Description.text = _DescText;
		}

		_AlreadyShown = true;
	}
	public void closeConnectionPopup()
	{
		// Closes every popup the manager holds, not just this one.
		PopupManager.instance.closeAllPopups();
	}
	
	public void leftClicked()
	{
		Debug.Log("LEFT");
		// A null callback falls back to the normal animated closePopup.
		if (_LeftCall != null)
		{
			_LeftCall(this);
		}
		else
		{
			closePopup();
		}
	}
	
	public void middleClicked()
	{
		if (_MiddleCall != null)
		{
			_MiddleCall(this);
		}
		else
		{
			closePopup();
		}
	}

	public void rightClicked()
	{
		Debug.Log("RIGHT");
		if (_RightCall != null)
		{
			_RightCall(this);
		}
		else
		{
			closePopup();
		}
	}
	
	protected override Vector2 getPopupSize()
	{
		return new Vector2(1200,800);
	}
}
