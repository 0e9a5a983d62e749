/*
 * Shows a dialog with up to three buttons, an icon, a title and a description, all filled from
 * fields the base popup holds before initBG runs. initBG looks up each child by name, hides any
 * button, title bar or description whose text is null, and then raises a static flag that other
 * code can read through alreadyShown. Each click handler runs the matching callback with this
 * popup, or closes the popup when no callback was given.
 */
using UnityEngine;

public class ClientVersionErrorPopup : GenericPopupBase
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
    /// Static, so it is shared by every instance and set once any instance has been built; nothing
    /// in this class clears it.
    /// </summary>
    private static bool _AlreadyShown = false;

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
		
		_LeftButton = transform.FindChild("LeftButton").GetComponent<UIButton>();
		addButton(_LeftButton.gameObject, true);                                         
		_LeftButtonLabel = _LeftButton.transform.GetComponentInChildren<UILabel>();
		
		_MiddleButton = transform.FindChild("MiddleButton").GetComponent<UIButton>();
		addButton(_MiddleButton.gameObject, true);
		_MiddleButtonLabel = _MiddleButton.transform.GetComponentInChildren<UILabel>();
		
		_RightButton = transform.FindChild("RightButton").GetComponent<UIButton>();
		addButton(_RightButton.gameObject, true);
		_RightButtonLabel = _RightButton.transform.GetComponentInChildren<UILabel>();
		
		_Bevel = transform.FindChild("Bevel").GetComponent<UISprite>();
		_Icon = _Bevel.transform.FindChild("Icon").GetComponent<UISprite>();
		_Description = _Bevel.transform.FindChild("DescText").GetComponent<UILabel>();

		// Both are switched on here so the null checks below decide the final state: a null title
		// or description text turns them back off.
		_TitleBar.gameObject.SetActive(true);
		_Description.gameObject.SetActive(true);
		
		_Icon.spriteName = _IconSpriteName;
		
		// A null text means the button is not wanted, so it is hidden rather than shown with an
		// empty label.
		if(_LeftButtonText == null)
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

		if(_TitleText == null)
		{
			if(_TitleBar != null)
			{
				_TitleBar.gameObject.SetActive(false);
			}
		}
		else if(_TitleLabel != null)
		{
			_TitleLabel.text = _TitleText;
		}
		
		if(_DescText == null)
		{
			if(_Description != null)
			{
				_Description.gameObject.SetActive(false);
			}
		}
		else if(_Description != null)
		{
			_Description.text = _DescText;
		}

        _AlreadyShown = true;
	}
	
	public void closeConnectionPopup()
	{	
		PopupManager.instance.closeAllPopups();
	}
	
	/// <summary>
	/// With no left callback the button just closes the popup; middleClicked and rightClicked
	/// follow the same rule.
	/// </summary>
	public void leftClicked()
	{     
        Debug.Log("LEFT");
		if(_LeftCall != null)                                                         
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
		if(_MiddleCall != null)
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
		if(_RightCall != null)                                                         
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
		return new Vector2(1200, 1000);
	}
}
