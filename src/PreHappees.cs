/*
 * Pre-game consumable that turns up to Power random plain tiles, those with no special bits, into
 * happees and records them in _Highlighted.
 */
using com.valnoza.config.generated;
using System.Collections.Generic;

class PreHappees : PreGameConsumable
{
	public PreHappees (ConsumablesEntry e) :base(e)
	{
	}
	
	public override void apply(GameConnect game)
	{
		base.apply(game);
		_Highlighted = new List<Tile>();
		List<Tile> tiles = new List<Tile>();
		foreach (Tile t in game.getGrid().getAllNonEmptyTiles())
		{
			if(t != null && t.getSpecialBits()==0)
			{
				tiles.Add(t);
			}
		}
		int cnt = _Conf.Power;
        // The decrement comes first, so Power 2 with five candidates converts exactly two.
        while (--cnt >= 0 && tiles.Count > 0)
        {
            int ind=UnityEngine.Random.Range(0, tiles.Count);
            Tile pr = tiles[ind]; 
            tiles.RemoveAt(ind);
            pr.changeSpecial(TileBase.SPECIAL_BITS_HAPPEE);
			_Highlighted.Add(pr);
        }
	}
}
