/*
 * Drives the boss animator by sending states 1, 16, 17 and 18 back to 0 on the next update. It
 * switches the Animator off once state 0 has lasted longer than DISABLE_TIME.
 */
using UnityEngine;

 public class SuperGrumpyTileAnim : TileAnimBase
{
    public SuperGrumpyTileAnim() {}

    override public void changeState(int state)
    {
        base.changeState(state);
    }

    override protected void  update()
    {
        if ((_Anim != null) && (_Anim.gameObject.activeInHierarchy))
        {
            if (_State == 1 || _State == 17 || _State == 18 || _State == 16)
            { 
                changeState(0);
            }

            if (_State == 0)
            {
                _EnabledTimer += Time.deltaTime;
                if (_EnabledTimer > DISABLE_TIME)
                {
                    _Anim.enabled = false;
                }
            }
        }
    }
}
