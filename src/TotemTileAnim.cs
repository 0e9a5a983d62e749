/*
 * Animation whose changeState simply forwards to TileAnimBase.
 */
using UnityEngine;

public class TotemTileAnim : TileAnimBase 
{
    public override void changeState(int state)
    {
        base.changeState(state);
    }
}
