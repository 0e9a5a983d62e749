/*
 * Abstract popup base that holds the texts, icon, atlas name and callbacks for a generic dialog
 * with up to three buttons (left, right and middle). setParams only stores the values in fields;
 * nothing in this class reads them back.
 */
using UnityEngine;

public abstract class GenericPopupBase : PopupBase
{
	/// <summary>
	/// Callback signature taking a PopupBase, shared by the left, right and middle buttons.
	/// </summary>
	public delegate void popupCallback(PopupBase p);
	
	protected popupCallback _LeftCall;
	protected popupCallback _RightCall;
	protected popupCallback _MiddleCall;

	protected bool _ShowX;
	protected string	_TitleText;
	protected string	_DescText;
	protected string	_IconSpriteName;
	protected string	_IconAtlasName;
	protected string	_LeftButtonText;
	protected string	_RightButtonText;
	protected string	_MiddleButtonText;
	protected string	_AdditionalValue;
	protected bool		_ShowTopBar;
	
	#region Popup overrides
	protected GenericPopupBase(){}

	/// <summary>
	/// The optional arguments default to no middle button, no X, no extra value, the top bar shown
	/// and no atlas name.
	/// </summary>
	public virtual void setParams(string titleText,string descText,string iconSpriteName,string leftButtonText,string rightButtonText, 
	                      popupCallback leftCallback, popupCallback rightCallback,string middleButtonText = null, popupCallback middleCallback = null, bool showX = false, string additionalValue = null, bool showTopBar = true,string atlasName = null)
	{
		_TitleText = titleText;
		_DescText = descText;
		_IconSpriteName = iconSpriteName;
		_LeftButtonText = leftButtonText;
		_RightButtonText = rightButtonText;
		_MiddleButtonText = middleButtonText;
		_AdditionalValue = additionalValue;
		_ShowTopBar = showTopBar;

		_LeftCall = leftCallback;
		_RightCall = rightCallback;
		_MiddleCall = middleCallback;
		_IconAtlasName = atlasName;
		_ShowX = showX;
	}

	protected override Vector2 getPopupSize()
	{
		return new Vector2(1200,1400);
	}
	#endregion
}
