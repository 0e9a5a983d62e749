/*
 * Animates a flea tile through an Animator integer parameter named by _AnimPrefix plus "state".
 * Scale and offset are fixed in init, and colour changes are ignored.
 */
using UnityEngine;

public class FleaTileAnim : TileAnimBase
{
    public FleaTileAnim() {}

    override public void init()
    {
        base.init();

        transform.localScale = Vector3.one * 756.0f;
        transform.localPosition = new Vector3(-40.0f, -30.0f, 0.0f);
     }

    override public void setColor(int color,int special, int health)
    {

    }

    override public void changeState(int state)
    {
        // The parameter hash is computed on the first call and cached for every later one.
        if (!_StateIntPointerFetched)
        {
            _StateIntPointer = Animator.StringToHash(_AnimPrefix + "state");
            _StateIntPointerFetched = true;
        }

        if ((_Anim != null) && (_Anim.gameObject.activeInHierarchy))
        {
            _State = _Anim.GetInteger(_StateIntPointer);

            if (!_Dimmed)
            {
                 if (state != _State)
                 {
                        // State 1 can only be entered from state 0. With the animator at 2, a
                        // request for 1 is dropped, while from 0 it is applied.
                        if  (state != 1 || _State == 0)
                        {
                            _Anim.enabled = true;
                            _Anim.SetInteger(_StateIntPointer, state);

                            if (state == 0)
                            {
                                _EnabledTimer = 0.0f;
                            }

                            _State = state;
                        }
                 }
            }
        }
    }
}
