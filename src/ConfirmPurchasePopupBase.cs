/*
 * Holds the widget fields and free-price state shared by ConfirmSCPopup and ConfirmHCPopup;
 * setFree must be called before initBG for the fade to start.
 */
using UnityEngine;

public class ConfirmPurchasePopupBase : GenericPopupBase
{
	protected const float FREE_FADE_DURATION = 3.0f;
	
	protected UISprite _Bevel; 
	protected UISprite _Icon;
	protected UILabel _Description;
	
	protected UIButton _MiddleButton;
	protected UILabel _MiddleButtonLabel;
	protected UILabel _MiddleButtonLabelValue;
	protected UILabel _MiddleButtonLabelFree;
	protected UISprite _MiddleButtonLabelIcon;
	protected bool _Free = false;
	protected Tweener _FreeTween;
	
	public void setFree()
	{
		_Free = true;
	}
}
