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
                                // Sized for every usable colour; k counts the entries written,
                                // which is one fewer when the tile's colour is in the usable list.
                                int[] cArray = new int[_ConfigUsableColors.Count];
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

                                // With no other usable colour nothing is written and the tile is
                                // left unchanged but still consumed.
                                if (k > 0)
                                {
                                        int newColor = cArray[UnityEngine.Random.Range(0, k)];
                                        selection[randomIndex].setAnimState(TileAnimStates.PRESTART, _Delay);
                                        selection[randomIndex].changeColor(newColor, 0, int.MaxValue);
                                }

                                selection.RemoveAt(randomIndex);
                        }
                }
        }
}
