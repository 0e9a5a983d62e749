/*
 * Pre-game consumable that, after the base apply, sets alwaysSuperChorus on the game.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class PreExpandChorus : PreGameConsumable {

    public PreExpandChorus(ConsumablesEntry e) : base(e)
    {
     }
    
    public override void apply(GameConnect game)
    {
        base.apply(game);
        game.alwaysSuperChorus = true;
    }
}
