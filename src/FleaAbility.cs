using UnityEngine;
using System.Collections.Generic;

public class FleaAbility : AbilityComponent
{
        public FleaAbility(GridRectangular grid, int amount, bool excludeOwn, bool specific, int bossColour) : base(grid, amount, excludeOwn, specific, bossColour)
        {
        }

        protected override void doEffect(List<Tile> selection)
        {
                // Amount of times the effect needs to replicate
                for (int i = 0; selection.Count > 0 && i < _Amount; i++)
                {
                        int selectedIndex = Random.Range(0, selection.Count);

                        // First set animation since we are going to replace the tile with a flea.
                        selection[selectedIndex].setAnimState(TileAnimStates.PRESTART, _Delay);

                        // Applys to effect to a single one of the tiles
                        selection[selectedIndex].giveFleas();

                        // remove from list when completed
                        selection.RemoveAt(selectedIndex);
                }
        }
}
