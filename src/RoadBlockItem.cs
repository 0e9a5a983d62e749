/*
 * Controls one road block on the map: its fog area, fog items, unlock button, and the popup opened
 * from it. DisableFog either hides everything at once or starts a two-second linear tween from one
 * to zero. Update steps that tween each frame while no popup is open and sets every collected
 * sprite's alpha to the tween value minus a sine flicker. When the tween stops animating, the fog
 * objects and this object are deactivated.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadBlockItem : MonoBehaviour
{
	public int _Id;
	public GameObject _FogArea;
	public GameObject _FogItems;
	public GameObject _BlockButton;
	
	/// <summary>
	/// The flicker advances 10 radians per second of fade time, a period of about 0.63 s, and
	/// shifts alpha by up to 0.3 either way.
	/// </summary>
	private const float SINE_SPEED = 10.0f;
	private const float SINE_DEPTH = 0.3f;
    private Tweener _RemoveTween;
    private float _FadeTimer;
    
    private List<UISprite> _Faders;
		
	private void Start()
	{
	}
	
	private void Update()
	{
        // The fade pauses while any popup is open, because neither the timer nor the tween
        // advances.
        if (_RemoveTween != null && !PopupManager.instance.isPopupOpen())
        {
            _FadeTimer += Time.deltaTime;
            float s = (Mathf.Sin(_FadeTimer * SINE_SPEED) * SINE_DEPTH);
            _RemoveTween.update(true);
            
            for (int i=0; i<_Faders.Count; i++)
            {
                // Only the tween's x is used; halfway through, x = 0.5 and s = 0.3 give alpha 0.2.
                _Faders[i].alpha = _RemoveTween.progression.x - s;
            }

            if (!_RemoveTween.animating)
            {
                disableElements();
            }
        }
	}

	public void OpenRoadBlock()
	{
		Debug.Log("OPEN ROADBLOCK... ?");
		PopupManager.instance.openPopup<RoadBlockPopup>(PopupManager.POPUP_ROADBLOCK);
	}
	
	public void EnableFog()
	{
		_FogArea.gameObject.SetActive(true);
		_FogItems.gameObject.SetActive(true);
	}
	
	public void DisableFog(bool immediate)
	{
		// Once a fade has started, later calls return here, whether immediate or not.
		if (_RemoveTween != null)   
        {
            return;
        }
        
		if (immediate)
		{
            disableElements();
		}
		else
		{
        	_RemoveTween = new Tweener();
			_RemoveTween.easeFromTo(Vector3.one, Vector3.zero, 2.0f, Easing.Linear);

            UISprite[] areaSprite = _FogArea.GetComponentsInChildren<UISprite>();
            UISprite[] itemSprites = _FogItems.GetComponentsInChildren<UISprite>();
            UISprite[] buttonSprite = _BlockButton.GetComponentsInChildren<UISprite>();

            _Faders = new List<UISprite>(areaSprite);
            _Faders.AddRange(areaSprite);
            _Faders.AddRange(itemSprites);
            _Faders.AddRange(buttonSprite);

            _FadeTimer = 0;
		}
	}

    private void disableElements()
    {
        _FogArea.gameObject.SetActive(false);
        _FogItems.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void EnableRBButton()
    {
		_BlockButton.gameObject.SetActive(true);
    }

    public void DisableRBButton()
    {
		_BlockButton.gameObject.SetActive(false);
    }

	void OnClick()
	{
		Debug.Log("aasdjf");
	}
}
