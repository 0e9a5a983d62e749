/*
 * Base class for boss abilities that act on a shared pool of grid tiles. apply pulls the tiles the
 * ability may act on out of the pool, hands them to the subclass's doEffect, then puts back
 * whatever doEffect left in the selection. Selection works in one of two ways. In specific mode it
 * picks one random colour that is both allowed by config and present on the grid, and takes every
 * tile of exactly that colour. Otherwise it takes every tile, skipping tiles that share a bit with
 * the boss colour when own-colour exclusion is on. The allowed-colour list is built in the
 * constructor, before any selection can run.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AbilityComponent
{
        protected int       _Amount;
        protected List<int> _ConfigUsableColors;
        protected bool      _SpecificColour;
        protected bool      _ExcludeOwnColor;
        protected int       _BossColour;
        /// <summary>
        /// Delay passed to the tile animations and collects that subclasses start.
        /// </summary>
        protected float     _Delay       = 1;

        protected GridRectangular _Grid;

        public AbilityComponent(GridRectangular grid, int amount, bool excludeOwn, bool specific, int bossColour)
        {
                _Grid = grid;
                _Amount = amount;
                _SpecificColour = specific;
                _BossColour = bossColour;
                _ExcludeOwnColor = excludeOwn;

                // This virtual call runs from the base constructor, so an override executes before
                // the subclass constructor body. HealSelfAbility overrides it with an empty body,
                // which leaves _ConfigUsableColors null.
                parseUsableColors(excludeOwn, bossColour);
        }


        public void apply(List<Tile> remainingGridTiles)
        {
                // Overrides may return null, as HealSelfAbility does; hence the null check below.
                List<Tile> selectedTiles = chooseApplicableTilesFrom(remainingGridTiles);

                doEffect(selectedTiles);

                if (selectedTiles != null)
                {
                        foreach (var s in selectedTiles)
                        {
                                // Subclasses remove each tile they act on from the selection, so
                                // only untouched tiles go back to the end of the pool. Later
                                // components in the same set can then still pick them.
                                remainingGridTiles.Add(s);
                        }

                        selectedTiles.Clear();
                }
        }



        protected abstract void doEffect(List<Tile> selection);



        // OVERRIDE THIS IF YOU DONT WANT SELECTPIECE EFFECT
        protected virtual List<Tile> chooseApplicableTilesFrom(List<Tile> tiles)
        {
                List<Tile> sel = new List<Tile>();

                if (_SpecificColour)
                {
                        // SELECT COLOR
                        var availableColors = getUsableColorsOnGrid();

                        if (availableColors.Count > 0)
                        {
                                int randomColor = availableColors[Random.Range(0, availableColors.Count)];

                                int i = 0;

                                while (i < tiles.Count)
                                {
                                        // Exact equality, so a tile whose colour bits include
                                        // extra bits beyond randomColor is not taken.
                                        if (tiles[i].getColorBits() == randomColor)
                                        {
                                                sel.Add(tiles[i]);
                                                // i is not advanced after a removal because the next
                                                // tile has shifted into slot i. For [R,R,B], slot 0
                                                // is removed twice and then B is skipped.
                                                tiles.RemoveAt(i);
                                        }
                                        else
                                        {
                                                i++;
                                        }
                                }
                        }
                }
                else
                {
                        int i = 0;

                        while (i < tiles.Count)
                        {
                                // Bitwise test: with boss colour 0100, a tile of 0110 shares a bit
                                // and stays in the pool, while 0011 is taken.
                                if (!_ExcludeOwnColor || (tiles[i].getColorBits() & _BossColour) == 0)
                                {
                                        sel.Add(tiles[i]);
                                        tiles.RemoveAt(i);
                                }
                                else
                                {
                                        i++;
                                }
                        }
                }

                return sel;
        }

        protected List<int> getUsableColorsOnGrid()
        {
                var update = new List<int>();

                // Presence is checked against every normal tile on the grid, not the passed pool.
                // A colour whose tiles an earlier component already took can still be chosen, and
                // that gives an empty selection.
                var allTiles = _Grid.getAllNormalTiles(true);

                for (int i = 0; i < _ConfigUsableColors.Count; i++)
                {
                        var cfgColor = _ConfigUsableColors[i];

                        for (int j = 0; j < allTiles.Count; j++)
                        {
                                if (cfgColor == allTiles[j].getColorBits())
                                {
                                        update.Add(cfgColor);
                                        // Stops at the first match, so each configured colour is
                                        // listed at most once, in config order.
                                        break;
                                }
                        }
                }
                return update;
        }

        protected virtual void parseUsableColors(bool excludeOwn, int bossColour)
        {
                _ConfigUsableColors = new List<int>();

                var cfgColors = com.valnoza.config.generated.Config.Instance.TileColorsManager.All;

                for (int i = 0; i < cfgColors.Count; i++)
                {
                        // Only config entries whose Special is 0 can become usable colours.
                        if (cfgColors[i].Special == 0)
                        {
                                if (!excludeOwn || (cfgColors[i].Bits & bossColour) == 0)
                                {
                                        _ConfigUsableColors.Add(cfgColors[i].Bits);
                                }
                        }
                }
        }

}
