using UnityEngine;
using System.Collections.Generic;

public class RemovePieceAbility : AbilityComponent
{
        public RemovePieceAbility(GridRectangular grid, int amount, bool excludeOwn, bool specific, int bossColour) : base(grid, amount, excludeOwn, specific, bossColour)
        {
        }

        protected override void doEffect(List<Tile> selection)
        {
                // Amount of times the effect needs to replicate
                for (int i = 0; selection.Count > 0 && i < _Amount; i++)
                {
                        int selectedIndex = Random.Range(0, selection.Count);

                        // Applys to effect to a single one of the tiles
                        selection[selectedIndex].collect(TileCollectEvent.COLLECT_BREAK, null, _Delay);

                        // remove from list when completed
                        selection.RemoveAt(selectedIndex);
                }
        }
}
