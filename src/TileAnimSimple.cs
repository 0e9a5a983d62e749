/*
 * Shows a tile's state by switching fixed SpriteRenderers on and off instead of driving an
 * Animator: one sprite for chain or touch, one for every other state, and two optional extra
 * sprites for the sleep states. init puts the sprites in their resting look, and changeState
 * rewrites them only when the state differs and the object is active.
 */
using UnityEngine;

public class TileAnimSimple : TileAnimBase
{
    public
    SpriteRenderer
    _Active,
    _Normal,
    _Z1,
    _Z2;

    bool
    _InChain;

    /// <summary>
    /// base.init is not called, so _Anim stays null; inherited dim and unDim then only recolour the
    /// child sprites.
    /// </summary>
    public override void
    init()
    {
        _Enabled =
        true;

        // No real state matches this, so the next changeState always applies.
        _State =
        int.MinValue;

        transform.localScale =
        Vector3.one;

        if (
        _Z1 != null
        && _Z2 != null )
        {
            _Z1.enabled =
            _Z2.enabled =
            false;
        }

        if (
        _Active != null )
        {
            _Active.enabled =
            false;
        }

        if (
        _Normal != null )
        {
            _Normal.enabled =
            true;
        }
    }

    /// <summary>
    /// Empty, so nothing times out or falls back to static on its own.
    /// </summary>
    protected override void
    update()
    {
    }

    void LateUpdate()
    {
        update();
    }

    public override void
    changeState( int state )
    {
        if (
        state
        !=
        _State
        && gameObject.activeInHierarchy )
        {
            // Unlike init, this branch reads _Normal and _Active without null checks, so both must
            // be assigned.
            if (
            state == STATE_IN_CHAIN
            || state == STATE_TOUCHED )
            {
                _Normal.enabled =
                false;

                _Active.enabled =
                true;
            }
            else
            {
                _Normal.enabled =
                true;

                _Active.enabled =
                false;
            }

            if (
            _Z1 != null
            && _Z2 != null )
            {
                // Deep sleep shows both extra sprites, shallow sleep only _Z1, any other state
                // neither.
                if (
                state
                ==
                STATE_SLEEP_1_DEEP )
                {
                    _Z1.enabled =
                    _Z2.enabled =
                    true;
                }
                else if (
                state
                ==
                STATE_SLEEP_2_SHALLOW )
                {
                    _Z1.enabled =
                    true;

                    _Z2.enabled =
                    false;
                }
                else
                {
                    _Z1.enabled =
                    false;

                    _Z2.enabled =
                    false;
                }
            }


            _State =
            state;
        }
    }
}
