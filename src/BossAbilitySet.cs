/*
 * Builds up to two ability components from one boss config entry and applies them in slot order to
 * one shared pool of the grid's normal tiles. The factory maps each slot's type string to a
 * component class. Unrecognised types yield null and are left out, so a set can hold zero, one or
 * two components.
 */
using UnityEngine;
using System.Collections.Generic;
using com.valnoza.config.generated;

public class BossAbilitySet
{
        protected const string                          NO_COMPONENT            = "NONE";

        protected BossAbilitiesEntry                    _Entry;
        protected List<AbilityComponent>                _Components;
        protected int                                   _BossColour;
        protected GridRectangular                       _Grid;

        public BossAbilitySet(BossAbilitiesEntry e, GridRectangular grid, int bossColour)
        {
                _Entry = e;
                _BossColour = bossColour;
                _Grid = grid;
                _Components = new List<AbilityComponent>();

                // Slot 1 is added before slot 2, which fixes the order in which the components act
                // in apply.
                var comp = getComponent(grid, e.Type1, e.Amount1, e.ExcludeOwnClour1, e.SpecificColour1, bossColour);

                if (comp != null)
                {
                        _Components.Add(comp);
                }

                comp = getComponent(grid, e.Type2, e.Amount2, e.ExcludeOwnClour2, e.SpecificColour2, bossColour);

                if (comp != null)
                {
                        _Components.Add(comp);
                }
        }

        public void apply()
        {
                // A single list is passed to every component, so tiles the first component acted
                // on are no longer available to the second.
                var usableTiles = _Grid.getAllNormalTiles(true);

                foreach (var cmp in _Components)
                {
                        cmp.apply(usableTiles);
                }
        }

        // Return the components
        public static AbilityComponent getComponent(GridRectangular grid, string type, int amount, int excludeOwn, int specific, int bossColour)
        {
                // The integer flags count as true only when exactly 1; any other value, such as 2,
                // is false.
                switch (type)
                {
                        case "removePiece":             return new RemovePieceAbility(grid, amount, excludeOwn == 1, specific == 1, bossColour);
                        case "switchColour":            return new SwitchColorAbility(grid, amount, excludeOwn == 1, specific == 1, bossColour);
                        case "switchToGrumpy":          return new GrumpyAbility(grid, amount, excludeOwn == 1, specific == 1, bossColour);
                        case "healSelf":                return new HealSelfAbility(grid, amount, excludeOwn == 1, specific == 1, bossColour);
                        case "giveFleas":               return new FleaAbility(grid, amount, excludeOwn == 1, specific == 1, bossColour);

                        default:                        return null;
                }
        }

}
