/*
 * Shows one level objective as an icon with a score label, plus an animation when the required
 * count has been lowered. setSpriteWithTile stores the tile bits and picks the icon. setScore
 * formats the label and records whether the requirement was reduced. startHalveAnim then launches
 * a ghost label showing the reduction, which Update drifts upward and fades while the main label
 * counts the requirement down. Tile bits must be set before setScore for the boss text to be
 * chosen, and _ScoreLabelGhost must be assigned before the animation starts.
 */
using System;
using UnityEngine;

public class ObjectivesButton : MonoBehaviour
{
	protected string _ObjectiveString = string.Empty;

	protected const float START_ALPHA = 0.7f;
	protected const float GHOST_DURATION = 1.5f;
    protected const float GHOST_OFFSET = 120f;

	protected UISprite _Sprite;
	protected UILabel _ScoreLabel;
    /// <summary>
    /// Set by setSpriteWithTile; setScore checks it against the multitile mask.
    /// </summary>
    protected int _TileColorBits;

	/// <summary>
	/// True when setScore received an originalRequired larger than required; startHalveAnim does
	/// nothing otherwise.
	/// </summary>
	protected bool _HalveAnim;
	protected bool _HalveAnimStarted;
	protected int _Required;
	protected int _OrigRequired;

	public UILabel _ScoreLabelGhost;

	protected Tweener _Tween;

    protected virtual void Awake()
    {
        getReferences();
    }

	public virtual void getReferences()
	{
		_Sprite = gameObject.GetComponent<UISprite>();
		_ScoreLabel = gameObject.GetComponentInChildren<UILabel>();
		// The label stays hidden until setScore shows it.
		_ScoreLabel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Every tile value maps to the same atlas path; the parameter is not used.
	/// </summary>
	public static string tileBitsToIconAtlasName(int tileBits)
	{
		return "UIAtlases/ChirpieIconAtlas";
	}
	
	public static string tileBitsToHUDiconName(int tileBits)
	{
		// The colour icon name is built first from the colour entry found for these bits. It is
		// replaced only when the bits exactly equal one of the special values below; any other
		// value keeps the colour name.
		string name = "chirpiee_icon01_" + com.valnoza.config.generated.Config.Instance.TileColorsManager.FindByBits(tileBits).Id.ToLower() + "01";

        if (tileBits == TileBase.SPECIAL_BITS_ICE)
        {
            name = "ice_cube_01";
        }
        else if (tileBits == TileBase.SPECIAL_BITS_DELIVER)
        {
            name = "chirpiee_icon01_deliver01";
        }
        else if (tileBits == TileBase.SPECIAL_BITS_SLEEPEE)
        {
            name = "VFX_Z_256x256";
        }
        else if (tileBits == TileBase.SPECIAL_BITS_GRUMPEE)
        {
            name = "chirpiee_icon01_grumpee01";
        }
        else if (tileBits == TileBase.SPECIAL_BITS_SUPER_GRUMPY)
        {
            name = "grumpeebattle_icon";
        }
        else if (tileBits == TileBase.SPECIAL_BITS_HAPPEE)
        {
            name = "chirpiee_icon01_happiee01";
        }
        else if (tileBits == TileBase.SPECIAL_BITS_FLEA)
        {
            name = "timer";    
        }
        else if (tileBits == TileBase.SPECIAL_BITS_BOSS)
        {
            name = "witch_icon";
        }
        else if( tileBits == TileBase.BG_BITS_PURPLE_GOO )
        {
            name = "goo_icon";
        }
        return name;
    }

    public virtual void setScore(int collected, int required, bool color = true, int originalRequired = 0)
    {
        // With no requirement the label is white and shows only the count, or the boss text for
        // multitile objectives.
        if (required == 0)
        {
            _ScoreLabel.color = Color.white;
            if ((_TileColorBits & TileBase.SPECIAL_MASK_MULTITILE) != 0)
            {
                _ScoreLabel.text = TextManager.Instance.getText("TID_DEFEAT_BOSS_OBJECTIVE");
            }
            else
            {
                _ScoreLabel.text = collected.ToString();
            }
        }
        else
        {
            if (color)
            {
                // Integer division: 3/5 is 0 and gives red, while 5/5 and 7/5 are 1 and give
                // green. For positive values the label is red exactly while collected < required.
                _ScoreLabel.color = collected / required < 1 ? GameModeAssets.get()._ObjectiveTextRed : GameModeAssets.get()._ObjectiveTextGreen;
            }
            else
            {
                _ScoreLabel.color = Color.white;
            }

            // Example: originalRequired 40 and required 20 make the label read "collected/40", so
            // the animation can count down to 20. The default originalRequired of 0 never arms it.
            _HalveAnim = (originalRequired > required);
            _Required = required;
            _OrigRequired = originalRequired;

            if ((_TileColorBits & TileBase.SPECIAL_MASK_MULTITILE) != 0)
            {
                _ScoreLabel.text = TextManager.Instance.getText("TID_DEFEAT_BOSS_OBJECTIVE");
            }
            else if (_HalveAnim)
            {
                _ScoreLabel.text = collected + "/" + originalRequired;
            }
            else
            {
                _ScoreLabel.text = collected + "/" + required;
            }
        }

        _ScoreLabel.gameObject.SetActive(true);
    }

	private void doHalveReqs()
	{
		// The ghost shows the amount removed: 40 - 20 gives "20" in the example.
		_ScoreLabelGhost.text = (_OrigRequired - _Required).ToString();

		// Matching parent, scale and depth lets Update place the ghost by adding an offset to the
		// main label's local position.
		_ScoreLabelGhost.transform.parent = _ScoreLabel.transform.parent;
		_ScoreLabelGhost.transform.localScale = _ScoreLabel.transform.localScale;
		_ScoreLabelGhost.depth = _ScoreLabel.depth;
		_ScoreLabelGhost.alpha = START_ALPHA;
		_ScoreLabelGhost.gameObject.SetActive(true);

		_Tween = new Tweener();
		// The offset runs from zero to 120 units up over 1.5 seconds with a circular ease-out.
		_Tween.easeFromTo(Vector3.zero, new Vector3(0, GHOST_OFFSET, 0), GHOST_DURATION, Easing.CircEaseOut);
	}

	protected virtual void Update()
	{
		if(_HalveAnim && _HalveAnimStarted)
		{
			_Tween.update(true);

			// The ghost rises with the tween, and its alpha falls from 0.7 to 0 as progress goes
			// from 0 to 1.
			_ScoreLabelGhost.transform.localPosition = _ScoreLabel.transform.localPosition + _Tween.progression;

			_ScoreLabelGhost.alpha = (1 - _Tween.progressPct) * START_ALPHA;

			int diff = _OrigRequired - _Required;

			// The requirement counts from the original toward the reduced value: from 40 to 20,
			// the label reads "0/30" at 50% and "0/20" at 100%. The collected part is shown as 0
			// throughout, and the cast truncates, so 30.6 becomes 30.
			_ScoreLabel.text = 0 + "/" + (int)(_OrigRequired - _Tween.progressPct * diff);
		}
	}

	public bool setSpriteWithTile(int tileBits)
    {
        _TileColorBits = tileBits;

		// Fetches the sprite here if Awake has not run yet, so the icon can be set before Awake.
		if(_Sprite == null)
		{
			_Sprite = GetComponent<UISprite>();
		}
		_Sprite.atlas = Resources.Load<UIAtlas> (tileBitsToIconAtlasName(tileBits));
        _Sprite.spriteName = tileBitsToHUDiconName(tileBits);
        Utils.setUISpriteSize(_Sprite, 220);
        return true;
    }

    public int TileColorBits { get { return _TileColorBits; } }

	public void startHalveAnim()
	{
		// Acts only when the last setScore reduced the requirement; calling it again restarts the
		// ghost and the tween.
		if(_HalveAnim)
		{
			_HalveAnimStarted = true;
			doHalveReqs();
		}
	}

	public void hideLabel()
	{
		_ScoreLabel.gameObject.SetActive(false);
	}
}
