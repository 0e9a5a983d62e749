/*
 * Builds a purchase confirmation dialog with one priced middle button, an optional close button
 * and an optional top bar, and can fade the price out in favour of a 'free' label. initBG resolves
 * the child widgets by name, loads the icon atlas when one is named, hides parts whose text is
 * null, and starts the fade tween when setFree was called beforehand. update advances that tween
 * each frame until it ends. The middle and close buttons ask TutorialManager first and do nothing
 * when it refuses.
 */
using UnityEngine;

public class ConfirmHCPopup : ConfirmPurchasePopupBase
{
	protected override void initBG()
	{
		base.initBG();
		
		// The top bar appears only when requested and the tutorial does not forbid it; the click
		// handlers hide it again before closing.
		if(_ShowTopBar && !TutorialManager.preventTopBarInPopup())
		{
			showTopbar();
		}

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
		
		// _AdditionalValue is the amount printed on the button; with none, its label is hidden
		// entirely.
		if(_AdditionalValue == null)
		{
			_MiddleButtonLabelValue.gameObject.SetActive(false);
		}
		else
		{
			_MiddleButtonLabelValue.text = _AdditionalValue.ToString();
		}

		// Starting alphas: the free label is invisible and the price label, value and coin are
		// fully visible; update then crosses them over.
		if(_Free)
		{
			_MiddleButtonLabelFree.enabled = true;
			_MiddleButtonLabelFree.text = TextManager.Instance.getText("TID_BUTTON_FREE");
			
			_MiddleButtonLabelFree.alpha = 0.0f;
			_MiddleButtonLabel.alpha = 1.0f;
			_MiddleButtonLabelValue.alpha = 1.0f;
			_MiddleButtonLabelIcon.alpha = 1.0f;
			
			_FreeTween = new Tweener();
			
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
			// progression.x runs from 0 to 1, so the free label fades in as the other three fade
			// out by the same amount: at 0.25 the free label sits at 0.25 and the rest at 0.75.
			_MiddleButtonLabelFree.alpha = _FreeTween.progression.x;
			_MiddleButtonLabel.alpha = 1.0f - _FreeTween.progression.x;
			_MiddleButtonLabelValue.alpha = 1.0f - _FreeTween.progression.x;
			_MiddleButtonLabelIcon.alpha = 1.0f - _FreeTween.progression.x;
			
			// Dropping the tween once it stops leaves the final alphas in place and ends the
			// per-frame work.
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
			// When a middle callback exists it runs only if the tutorial lets this button through;
			// otherwise the click is ignored and the popup stays open.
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
		if(TutorialManager.handleButton("ClosePopup"))
		{
			base.closePressed();
		}
	}
}
