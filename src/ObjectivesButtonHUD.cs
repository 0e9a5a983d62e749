/*
 * Shows one objective icon and its score label on the HUD. init resets it to hidden, and
 * setSpriteWithTile loads the icon for a tile bit value and marks the button as used. fadeIn then
 * makes both visible and fades their alpha from 0 to 1 over one second. When the fade ends, Update
 * notifies the tutorial manager.
 */
using UnityEngine;
	
public class ObjectivesButtonHUD : MonoBehaviour {
	public UISprite _Sprite;
	private UILabel _ScoreLabel;
	private int _TileColorBits = 0;
	private bool _Used = false;
	protected string _ObjectiveString = string.Empty;
	
	private Tweener _Tween;					
	
	public void init()
	{
		// The label is looked up once and kept across later init calls.
		if(_ScoreLabel == null) _ScoreLabel = gameObject.GetComponentInChildren<UILabel>();
		
		// Activates all direct children. From here on, visibility is controlled through the sprite
		// and label enabled flags instead.
		foreach(Transform child in gameObject.transform) child.gameObject.SetActive(true);
		
		setVisibility(false, false);
		_TileColorBits = 0;
		_ObjectiveString = string.Empty;
	}
	
	public UILabel label { get { return _ScoreLabel; } }
	
	//set the appropriate sprite and remember the tile color bits for easy animations
	public bool setSpriteWithTile(int tileBits)
	{
		_TileColorBits = tileBits;
		
		_Sprite.type = UIBasicSprite.Type.Simple;
		_Sprite.atlas = Resources.Load<UIAtlas>("UIAtlases/ChirpieIconAtlas");
		_Sprite.spriteName = ObjectivesButton.tileBitsToHUDiconName(tileBits);
			
		//must set the size here
		Utils.setUISpriteSize(_Sprite, 155, true);
		
		_Used = true;
		
		return true;
	}
	
	//some variable access
	public int TileColorBits { get { return _TileColorBits; } }
	
	public void fadeIn()
	{
		// A button that never received a sprite skips the fade and keeps its current visibility.
		if(_Used)
		{
			_Sprite.alpha = 0;
			_ScoreLabel.alpha = 0;
			setVisibility(true, true);
			
			_Tween = new Tweener();
			_Tween.easeFromTo(Vector3.zero, Vector3.one, 1f, Easing.Linear, null);
		}
	}
	
	private void Update()
	{
		if(_Tween != null)
		{
			_Tween.update();
			// Only the tween's x component is used, as a shared alpha for both the label and the
			// sprite.
			_ScoreLabel.alpha = _Sprite.alpha = _Tween.progression.x;
			
			if(!_Tween.animating) 
			{
				// The tween is cleared before the callback, so the tutorial is notified once per
				// fade.
				_Tween = null;
				TutorialManager.objectivesFadedIn();
			}
		}
	}
	
		//hide or show the icon and the label
	public void setVisibility(bool icon, bool label){
		_Sprite.enabled = icon;
		_ScoreLabel.enabled = label;
		
	}
}
