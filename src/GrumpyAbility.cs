using UnityEngine;
using System.Collections.Generic;

public class GrumpyAbility : AbilityComponent
{
        public GrumpyAbility(GridRectangular grid, int amount, bool excludeOwn, bool specific, int bossColour) : base(grid, amount, excludeOwn, specific, bossColour)
        {
        }

        protected override void doEffect(List<Tile> selection)
        {
                // Amount of times the effect needs to replicate
                for (int i = 0; selection.Count > 0 && i < _Amount; i++)
                {
                        int selectedIndex = Random.Range(0, selection.Count);

                        // First set animation since we are going to turn the tile grumpy.
                        selection[selectedIndex].setAnimState(TileAnimStates.PRESTART, _Delay);

                        // Applys to effect to a single one of the tiles
                        selection[selectedIndex].changeSpecial(TileBase.SPECIAL_BITS_GRUMPEE);

                        // remove from list when completed
                        selection.RemoveAt(selectedIndex);
                }
        }
}
