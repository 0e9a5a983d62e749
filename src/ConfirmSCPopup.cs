/*
 * Builds the confirmation dialog for a purchase made through one priced middle button, with the
 * same layout, free-price fade and tutorial gating as ConfirmHCPopup. initBG finds the widgets by
 * child name, optionally swaps in an icon atlas loaded from Resources, hides whatever has null
 * text and starts the fade when _Free is set. update then steps the fade each frame until it
 * finishes. Each button runs its callback with this popup when one is given, otherwise it hides
 * the top bar and closes.
 */
using UnityEngine;

public class ConfirmSCPopup : ConfirmPurchasePopupBase
{
	protected override void initBG()
	{
		base.initBG();
		
		if(_ShowTopBar && !TutorialManager.preventTopBarInPopup())
		{
			showTopbar();
		}

		// The close button's visibility follows _ShowX, but it is registered either way.
		ct.gameObject.SetActive(_ShowX);
		addButton(ct.gameObject, true);                 
		
		_MiddleButton = transform.FindChild("MiddleButton").GetComponent<UIButton>();
		addButton(_MiddleButton.gameObject, true);
		
		_MiddleButtonLabel = _MiddleButton.transform.FindChild("Label").GetComponent<UILabel>();
		_MiddleButtonLabelValue = _MiddleButton.transform.FindChild("LabelValue").GetComponent<UILabel>();
		_MiddleButtonLabelIcon = _MiddleButton.transform.FindChild("Coin").GetComponent<UISprite>();
		_MiddleButtonLabelFree = _MiddleButton.transform.FindChild("LabelFree").GetComponent<UILabel>();
		_MiddleButtonLabelFree.enabled = false;
		
		_Bevel = transform.FindChild("Bevel").GetComponent<UISprite>();
		_Icon = _Bevel.transform.FindChild("Icon").GetComponent<UISprite>();
		_Description = _Bevel.transform.FindChild("DescText").GetComponent<UILabel>();

		// Without an atlas name the icon keeps its current atlas and only the sprite name changes.
		if(_IconAtlasName != null)
		{
			_Icon.atlas = (UIAtlas)Resources.Load(_IconAtlasName, typeof(UIAtlas));
		}

		_Icon.spriteName = _IconSpriteName;
		
		if(_MiddleButtonText == null)
		{
			_MiddleButton.gameObject.SetActive(false);
		}
		else
		{
			_MiddleButtonLabel.text = _MiddleButtonText;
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
		
		if(_AdditionalValue == null)
		{
			_MiddleButtonLabelValue.gameObject.SetActive(false);
		}
		else
		{
			_MiddleButtonLabelValue.text = _AdditionalValue.ToString();
		}

		if(_Free)
		{
			_MiddleButtonLabelFree.enabled = true;
			_MiddleButtonLabelFree.text = TextManager.Instance.getText("TID_BUTTON_FREE");
			
			_MiddleButtonLabelFree.alpha = 0.0f;
			_MiddleButtonLabel.alpha = 1.0f;
			_MiddleButtonLabelValue.alpha = 1.0f;
			_MiddleButtonLabelIcon.alpha = 1.0f;
			
			_FreeTween = new Tweener();
			
			// The tween goes from zero to one over FREE_FADE_DURATION with an exponential ease-in,
			// so most of the crossfade happens near the end.
			_FreeTween.easeFromTo(Vector3.zero, Vector3.one, FREE_FADE_DURATION, Easing.ExpoEaseIn);
		}
		
		_Particles.Add(GameObject.Find("CoinSparkle"));
		_Particles.Add(GameObject.Find("ConsumableSparkle"));				
	}
	
	protected override void update()
	{
		base.update();
		
		if(_Free && _FreeTween != null)
		{
			_FreeTween.update(true);
			_MiddleButtonLabelFree.enabled = true;
			_MiddleButtonLabelFree.text = TextManager.Instance.getText("TID_BUTTON_FREE");
			// The free label's alpha follows progression.x, while the price label, value and coin
			// get 1 minus it; at 0.6 that is 0.6 against 0.4.
			_MiddleButtonLabelFree.alpha = _FreeTween.progression.x;
			_MiddleButtonLabel.alpha = 1.0f - _FreeTween.progression.x;
			_MiddleButtonLabelValue.alpha = 1.0f - _FreeTween.progression.x;
			_MiddleButtonLabelIcon.alpha = 1.0f - _FreeTween.progression.x;
			
			if(!_FreeTween.animating)
			{
				_FreeTween = null;
			}
		}
	}
    
    public void leftClicked()
    {
        if (_LeftCall != null)
        {
            _LeftCall(this);
        }
        else
        {
            hideTopbar();
            closePopup();
        }
    }
    
    public void middleClicked()
    {
        if (_MiddleCall != null)
        {
			if(TutorialManager.handleButton("MiddleButton"))
			{
				hideTopbar();
				_MiddleCall(this);
			}
        }
        else
        {
            hideTopbar();
            closePopup();
        }
    }
    
    public void rightClicked()
    {
        if (_RightCall != null)
        {
            _RightCall(this);
        }
        else
        {
            hideTopbar();
            closePopup();
        }
    }
    
    protected override Vector2 getPopupSize()
    {
        return new Vector2(1200, 1050);
    }
	
	public override void closePressed()
	{
		// The close button is honoured only when the tutorial allows the 'ClosePopup' action.
		if(TutorialManager.handleButton("ClosePopup"))
		{
			base.closePressed();
		}
	}
}
