/*
 * Draws the overlay for one grid cell background and animates it in and out. setType maps an exact
 * type value to a sprite through a static dictionary that is built on first use and shared by all
 * instances. A matched type shows the sprite and grows it. Any other value hides it, shrinking
 * first only when the previous type was magic dust. Update drives the scale tween and deactivates
 * the object once a shrink ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridCellBGGraphic : MonoBehaviour
{
    #region Public Members

    public SpriteRenderer _SpriteRenderer;

    #endregion

    #region Private members
    private static Dictionary<int, Sprite> _sSpriteDict;

    private bool _Activating;

    private Tweener _Tween = new Tweener();
    private bool _Temporary;
    private int _Type;
    #endregion

    // Changes the graphics.
    public void setType(int type, bool temporary = false)
	{
        _Temporary = temporary;
        if (temporary)
        {
            _Activating = false;
        }
		if (_sSpriteDict == null)
		{
			_sSpriteDict = new Dictionary<int, Sprite>();
            _sSpriteDict.Add(TileBase.BG_BITS_PURPLE_GOO, GameModeAssets.get()._PurpleGoo);
            _sSpriteDict.Add(TileBase.BG_BITS_MAGIC_DUST, GameModeAssets.get()._MagicDust);
		}
		

		Sprite sprite = null;

		// Only the two single-bit keys match, so a type of 0 or a value with both bits set takes
		// the hide branch.
		if (_sSpriteDict.TryGetValue(type, out sprite))
		{
			_SpriteRenderer.sprite = sprite;
            gameObject.SetActive(true);
            setLayer(type);
            
			// run the first time
            if (_Activating == false)
            {
                _Activating = true;
                transform.localScale = Vector3.zero;

                _Tween.easeFromTo(transform.localScale, Vector3.one, 0.7f, Easing.CircEaseOut, null);
            }
		}
		else
		{
            AudioManager.sendSFXCollectFlower();
            _Activating = false;
            // _Type still holds the previous type at this point, because it is only updated at the
            // end of the method.
            if (_Type == TileBase.BG_BITS_MAGIC_DUST)
            {
                transform.localScale = Vector3.one;
                _Tween.easeFromTo(transform.localScale, Vector3.zero, 0.7f, Easing.CircEaseIn, null);
            }
            else
            {
                gameObject.SetActive(false);
            }
		}
		_Type = type;
	}

    private void Update()
    {
        if (_Tween.animating)
        {
            _Tween.update();
            transform.localScale = _Tween.progression;
            // Deactivation waits for the shrink to finish. During a grow _Activating is true, so
            // the object stays on.
            if (_Activating == false && _Tween.animating == false)
            {
                gameObject.SetActive(false);
            }
        }
    }
    
    private void setLayer(int type)
    {
        if (type == TileBase.BG_BITS_MAGIC_DUST)
        {
            // Dust sorts at 0 and goo at 4, so goo draws above dust.
            _SpriteRenderer.sortingOrder = 0;
        }
        else
        {
            _SpriteRenderer.sortingOrder = 4;
        }
    }

    public void reset()
    {
        _Activating = false;
    }
}
