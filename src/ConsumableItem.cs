/*
 * Base for in-game boosters built from a ConsumablesEntry config record; getNewItem maps five Id
 * strings to subclasses and returns null for any other Id. setGame must run before setTarget,
 * canBeSource or apply, because those read _Grid. setTarget stores the chosen tile and position
 * and then calls the subclass's highlight. The base apply only counts a USE_CONSUMABLE achievement
 * and returns false, so subclasses call it and return their own result; hasDuration and newTurn
 * let an item stay active across turns.
 */
using UnityEngine;
using com.valnoza.config.generated;

public abstract class ConsumableItem : InventoryItem
{
	protected const float BLINK_TIME = 1f;
	protected const int MILLI_S_IN_MINUTE = 1*1000*60;

	protected float	_Timer;
	
	protected ConsumablesEntry _Conf;
	protected Tile _SelectedTile;
	protected GridPos _Position;
	protected GameConnect _Game;
	protected GridRectangular _Grid;
	protected int _Price;

	public abstract void highlight();
	public abstract void update();
	public abstract void playEffect();
	
	public ConsumableItem(ConsumablesEntry e)
	{		
		_Conf = e;
		_Price = e.PriceHC;
	}

	public static ConsumableItem getNewItem(ConsumablesEntry e)
	{
		
		switch (e.Id) 
		{
		case "maraca" :
			return new Maraca(e);
		case "harp" :
			return new Harp(e);
		case "drums" :
			return new Drums(e);
		case "magicDustTriangle" :
			return new MagicDustTriangle(e);
		case "trumpetCleanser" :
			return new TrumpetCleanser (e);
		}

		return null;
	}
	
	public ConsumablesEntry getEntry()
	{
		return _Conf;
	}
	public int Price
	{
		get{return _Price; }
	}
	public bool needsConfirm
	{
		// Only a Confirm value of exactly 1 asks for confirmation; 0, 2 or any other value does
		// not.
		get{return _Conf.Confirm == 1; }
	}

	public void setGame(GameConnect game)
	{
		_Game = game;
		_Grid = game.getGrid();
	}
	public override string getItemID ()
	{
		return _Conf.Id;
	}
	public string getIcon()
	{
		return _Conf.IconGameBG;
	}
	public void setTarget(GridPos pos)
	{
		TileBase tile=_Grid.getTile(pos);
		// Becomes null when the cell is empty or holds a TileBase that is not a Tile.
		_SelectedTile=tile as Tile;
		_Position=pos;
		highlight();
	}
	public virtual bool needsPointer()
	{
		return true;
	}
	public virtual bool canBeSource(GridPos pos)
	{
		TileBase tile = _Grid.getTile (pos);
		// Rejects empty cells and tiles matching any bit of either mask.
		return tile != null && !tile.specialMatches(TileBase.SPECIAL_MASK_MULTITILE | TileBase.SPECIAL_MASK_NO_CONSU_TARGET);
	}
	public virtual bool apply()
	{
		Achievements.instance.accumulateBy("USE_CONSUMABLE", _Conf.Id, 1);
		return false;
	}
	public string getHintText()
	{
        
		return TextManager.Instance.getText(_Conf.Description, new string[]{_Conf.Power.ToString()});
	}

	public virtual bool hasDuration()
	{
		return false;
	}
	
	public virtual bool newTurn()
	{
        bool ok = true;
        return ok;
	}
}
