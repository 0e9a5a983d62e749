/*
 * Boss ability that heals the boss by at most _Amount and never past its maximum health. It
 * selects no tiles and skips colour parsing, so apply passes null to doEffect and puts nothing
 * back into the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealSelfAbility : AbilityComponent
{
        public HealSelfAbility(GridRectangular grid, int amount, bool excludeOwn, bool specific, int bossColour) : base(grid, amount, excludeOwn, specific, bossColour)
        {
        }

        protected override void doEffect(List<Tile> selection)
        {
                int bossDif = GameManager.instance.game.bossTile.getMaxHealth() - GameManager.instance.game.bossTile.getHealth();

                // With max 100, health 90 and amount 25, the gap of 10 is kept and the boss heals
                // 10. With health 50, the gap of 50 is capped to 25.
                if (bossDif > _Amount)
                {
                        bossDif = _Amount;
                }

                GameManager.instance.game.bossTile.addHealth(bossDif);
        }

        protected override List<Tile> chooseApplicableTilesFrom(List<Tile> tiles)
        {
                return null;
        }

        protected override void parseUsableColors(bool excludeOwn, int bossColour)
        {

        }

}
