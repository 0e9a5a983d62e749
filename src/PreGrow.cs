/*
 * Pre-game consumable that turns up to Power tiles into supers before play and records them in
 * _Highlighted. When the tutorial supplies special coordinates, exactly those tiles are converted
 * and Power is not used. Otherwise eligible tiles are picked at random from a shuffled draw,
 * objective tiles first and then the rest.
 */
using com.valnoza.config.generated;
using System.Collections.Generic;
using UnityEngine;

public class PreGrow : PreGameConsumable
{
    public PreGrow(ConsumablesEntry e) : base(e)
    {  }

    public override void apply(GameConnect game)
    {
        base.apply(game);
        if (TutorialManager.getSpecialCoordinates() != null)
        {
            _Highlighted = new List<Tile>();
            foreach (GridPos pos in TutorialManager.getSpecialCoordinates())
            {
                Tile t = game.getGrid().getNonEmptyTile(pos.x, pos.y);
                _Highlighted.Add(t);
                t.makeSuper(0f);
            }
        }
        else
        {
            Dictionary<int, int> objectives =  GameManager.instance.currentLevel.objectives;
            int objBits = 0;
            // Only objectives with a remaining count above 0 add their key bits; keys 1 and 4 with
            // counts 2 and 0 give objBits 1.
            foreach (KeyValuePair<int, int> kp in objectives)
            {
                if (kp.Value > 0)
                {
                    objBits |= kp.Key;
                }
            }
            _Highlighted = new List<Tile>();
            List<Tile> objectiveTiles = new List<Tile>();
            List<Tile> otherTiles = new List<Tile>();
            foreach (Tile t in game.getGrid().getAllNonEmptyTiles())
            {
                if (t != null)
                {
                    // Tiles with any SPECIAL_MASK_CANT_BE_SUPER bit are never considered.
                    if ((t.getSpecialBits() & TileBase.SPECIAL_MASK_CANT_BE_SUPER) == 0)
                    {
                        // A tile is an objective tile if its colour or special bits overlap
                        // objBits.
                        if ((t.getColorBits() & objBits) > 0 || (t.getSpecialBits() & objBits) > 0)
                        {
                            objectiveTiles.Add(t);
                        }
                        else
                        {
                            otherTiles.Add(t);
                        }
                    }
                }
            }
            int cnt = _Conf.Power;

            // cnt is shared by both loops: with Power 3 and two objective tiles, both are
            // converted and then one other tile; Power 0 converts nothing.
            while (objectiveTiles.Count > 0 && --cnt >= 0)
            {
                // The integer Random.Range excludes its upper bound, so ind is a valid index;
                // removing the pick stops it being chosen twice.
                int ind = Random.Range(0, objectiveTiles.Count);
                Tile toConvert = objectiveTiles[ind];
                objectiveTiles.RemoveAt(ind);
                toConvert.makeSuper(0f);
                _Highlighted.Add(toConvert);
            }
            while (otherTiles.Count > 0 && --cnt >= 0)
            {
                int ind = Random.Range(0, otherTiles.Count);
                Tile toConvert = otherTiles[ind];
                otherTiles.RemoveAt(ind);
                toConvert.makeSuper(0f);
                _Highlighted.Add(toConvert);
            }
        }
    }
}
