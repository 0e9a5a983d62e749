using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Everything about a pregame consumable. Controller and model. Finds the fitting subclass from a given config file
/// </summary>
public abstract class PreGameConsumable : InventoryItem
{
	/// <summary>
	/// Final scale before dispose. Used for Animation only
	/// </summary>
	protected const float END_SCALE = 3;
	
	/// <summary>
	/// Local pregame only price. PreGameWidget also uses it for the button.
	/// </summary>
	protected int _Price;
	
	/// <summary>
	/// Highlighted tiles needed for the bigger than life color animation
	/// </summary>
	protected List<Tile> _Highlighted;
	
	/// <summary>
	/// Sprite for the when another copy of (a second) the sprite is send flying towards the game. Done before game starts.
	/// </summary>
	protected UISprite _Sprite;
	/// <summary>
	/// Very less needed tweener. Controls the visual animation
	/// </summary>
	protected Tweener _Tween;
	protected com.valnoza.config.generated.ConsumablesEntry _Conf;
	public PreGameConsumable(com.valnoza.config.generated.ConsumablesEntry e)
	{
		_Conf		= e;
		// The price is copied from the config once, at construction.
		_Price 		= e.PriceHC;
	}
	
	public virtual void apply(GameConnect game)
	{
		Achievements.instance.accumulateBy("USE_CONSUMABLE",_Conf.Id,1);
	}
	
	public com.valnoza.config.generated.ConsumablesEntry getEntry()
	{
		return _Conf;
	}
	
	/*override from InventoryItem*/
	public override string getItemID()
	{
		return _Conf.Id;
	}
	
	/*
	 * Factory!! creates a subclass of PreGameConsumable from a given entry for the "ConsumablesManager" config!!
	 */
	public static PreGameConsumable getNewItem(com.valnoza.config.generated.ConsumablesEntry e)
	{
		// Unknown ids return null, so callers must handle a null item.
		switch(e.Id)
		{
			case "grow" 		: return new PreGrow(e);
			case "expandChorus" : return new PreExpandChorus(e);
			case "happees" 		: return new PreHappees(e);
			case "extraMoves" 	: return new PreExtraMoves(e);
			default : return null;
		}
	}
	
	/// <summary>
	/// Updates the PreGame-Highlight. 
	/// </summary>
	public virtual bool updatePregameHighlight()
	{
		// Meant to be called every frame. The first call only creates the sprite and tween and
		// returns false. The method returns true once the tween has ended.
		if(_Sprite==null)
		{
			_Sprite 				= Object.Instantiate(Resources.Load<UISprite>("PregameBooster")) as UISprite;
			_Sprite.transform.parent= GameObject.Find("UI Root").transform;
			_Sprite.transform.localScale  = Vector3.zero;
			_Sprite.transform.localPosition = Vector3.zero;
			_Sprite.spriteName		= _Conf.IconGameBG;
			_Tween					= new Tweener();
			// Scales from 0 to END_SCALE, 3, over a duration of 1.
			_Tween.easeFromTo(Vector3.zero,Vector3.one * END_SCALE,1,Easing.QuadEaseOut);
			return false;
		}

		if(_Tween.animating==true)
		{
			//update Sprite
			_Tween.update ();
			_Sprite.transform.localScale = _Tween.progression; 
			// Fades as it grows: scale 1.5 gives alpha 0.5, and scale 3 gives alpha 0.
			_Sprite.alpha				 = 1- _Tween.progression.x/END_SCALE;
			
			//update highlight
			float scaleBouncy			 = (_Tween.progressPct - 0.5f) * 2;	//-1 to 1
			// Gives 1 at the start and end and 1.3 at the midpoint. At progressPct 0.25, t is
			// -0.5, giving 1 + 0.3 × 0.75 = 1.225.
			scaleBouncy					 = ((1-scaleBouncy*scaleBouncy) * 0.3f) + 1f;
			if(_Highlighted != null)
			{
				
				for(int i = 0; i<_Highlighted.Count; i++)
				{
					_Highlighted[i].setScaleCenterPivot(scaleBouncy);
				}
			}
			return false;
		}
		else
		{
			// This nulls the sprite, so a further call after true builds a new sprite and restarts
			// the animation.
			destroyHighlights();
			return true;
		}
		
	}
	
	public void destroyHighlights()
	{

		if(_Highlighted != null)
		{
			foreach(Tile t in _Highlighted)
			{
				t.resetToStatic();
			}
		}
		
		if(_Sprite != null && _Sprite.gameObject != null)
		{
			Object.Destroy(_Sprite.gameObject);
		}
		
		_Highlighted = null;
		_Tween		 = null;
		_Sprite		 = null;		
	}
}
