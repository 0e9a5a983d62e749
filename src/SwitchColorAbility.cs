using UnityEngine;
using System.Collections.Generic;
using System;

public class SwitchColorAbility : AbilityComponent
{
        public SwitchColorAbility(GridRectangular grid, int amount, bool excludeOwn, bool specific, int bossColour) : base(grid, amount, excludeOwn, specific, bossColour)
        {
        }

        /// <summary>
        /// Recolours up to _Amount distinct random tiles, each to a random usable colour other than
        /// its current one.
        /// </summary>
        protected override void doEffect(List<Tile> selection)
        {
                if (selection.Count > 0)
                {
                        // Amount of times the effect needs to replicate
                        for (int i = 0; selection.Count > 0 && i < _Amount; i++)
                        {
                                // Applys to effect to a single one of the tiles
                                int randomIndex = UnityEngine.Random.Range(0, selection.Count);

                                int currentColor = selection[randomIndex].getColorBits();
                                // Sized for exactly one match to be skipped. If the tile's colour
                                // is not in the usable list, all entries are written and k runs
                                // past the end.
                                int[] cArray = new int[_ConfigUsableColors.Count - 1];
                                int k = 0;

                                int j = 0;

                                // FIND COLOR
                                for (j = 0; j < _ConfigUsableColors.Count; j++)
                                {
                                        if (_ConfigUsableColors[j] != currentColor)
                                        {
                                                cArray[k++] = _ConfigUsableColors[j];
                                        }
                                }

                                // With a single usable colour the array is empty and the tile is
                                // left unchanged but still consumed.
                                if (cArray.Length > 0)
                                {
                                        int newColor = cArray[UnityEngine.Random.Range(0, cArray.Length)];
                                        selection[randomIndex].setAnimState(TileAnimStates.PRESTART, _Delay);
                                        selection[randomIndex].changeColor(newColor, 0, int.MaxValue);
                                }

                                selection.RemoveAt(randomIndex);
                        }
                }
        }
}
