/*
 * Sets up a popup with up to three buttons, an icon, a title and a description from settings held
 * in the base class, and routes each button click to a matching callback. initBG looks up the
 * children by name, registers the three buttons, and hides any button, title bar or description
 * whose text is null. Each click handler passes this popup to its callback if one is set, and
 * otherwise closes the popup.
 */
using UnityEngine;

public class QuitLevelPopup : GenericPopupBase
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


	protected override void initBG()
	{
        base.initBG();
        
		ct.gameObject.SetActive(_ShowX);

		/** - Make sure the proper object is referenced in case some1 changes the
            ** hierarchy of this popup
            */
		_LeftButton = transform.FindChild("LeftButton").GetComponent<UIButton>();
        // Buttons are registered with addButton before their visibility is decided below, so a
        // button that ends up hidden is still registered.
        addButton(_LeftButton.gameObject, true);
		_LeftButtonLabel = _LeftButton.transform.GetComponentInChildren<UILabel>();

		_MiddleButton = transform.FindChild("MiddleButton").GetComponent<UIButton>();
        addButton(_MiddleButton.gameObject, true);
		_MiddleButtonLabel = _MiddleButton.transform.GetComponentInChildren<UILabel>();

		_RightButton = transform.FindChild("RightButton").GetComponent<UIButton>();
        addButton(_RightButton.gameObject, true);
		_RightButtonLabel = _RightButton.transform.GetComponentInChildren<UILabel>();

		_Bevel = transform.FindChild("Bevel").GetComponent<UISprite>();
		_Icon = transform.FindChild("PopupTitleBar").transform.FindChild("Icon").GetComponent<UISprite>();
		
		/** - Make sure the proper object is referenced here in case some1 changes the
            ** hierarchy of this popup
            */
		_Description = _Bevel.transform.FindChild("DescText").GetComponent<UILabel>();

		_Icon.spriteName = _IconSpriteName;

		// Only a null text hides a button; an empty string still shows it with a blank label.
		if (_LeftButtonText == null)
		{
			_LeftButton.gameObject.SetActive(false);
		}
		else
		{
			_LeftButtonLabel.text = _LeftButtonText;
		}

		if (_MiddleButtonText == null)
		{
			_MiddleButton.gameObject.SetActive(false);
		}
		else
		{
			_MiddleButtonLabel.text = _MiddleButtonText;
		}

		if (_RightButtonText == null)
		{
			_RightButton.gameObject.SetActive(false);
		}
		else
		{
			_RightButtonLabel.text = _RightButtonText;
		}

        // A null title hides the whole title bar when one exists; otherwise the label is written
        // only if it was found.
        if (_TitleText == null)
        {
            if (_TitleBar != null)
            {
                _TitleBar.gameObject.SetActive(false);
            }
        }
        else if(_TitleLabel != null)
        {
			_TitleLabel.text = _TitleText;
		}

        // A null description hides the description label; a missing label is skipped in both
        // cases.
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
    }

	public void leftClicked()
	{
        Debug.Log("LEFT");
		// When a callback is set, the popup is not closed here, so closing is left to the
		// callback.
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
		// Same rule as leftClicked: the callback gets this popup, and with no callback the popup
		// closes.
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
        // Same rule for the right button.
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
		return new Vector2(1200, 1000);
	}
}
