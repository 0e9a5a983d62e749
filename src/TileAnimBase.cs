/*
 * Drives a tile's on-screen animation through a Unity Animator, or through a plain SpriteRenderer
 * when the object has no Animator. Callers pick a state with changeState, which writes one integer
 * parameter whose name is AnimPrefix plus "state". Each LateUpdate returns idle and drop-through
 * states to static, and after a while in static it switches the Animator off. dim and unDim
 * recolour every child sprite and pause or resume the Animator, and while dimmed changeState makes
 * no change. init must run, directly or through the AnimPrefix setter, before the Animator is
 * used.
 */
using UnityEngine;
using System;
using com.valnoza.config.generated;

public class
TileAnimBase
    :
    MonoBehaviour
{
    /// <summary>
    /// Seconds a tile may stay in STATE_STATIC, counted in update, before its Animator is disabled.
    /// </summary>
    public const float
    DISABLE_TIME =
    3.7f;

    /// <summary>
    /// Setting the prefix also refreshes the capitalised copy, drops the cached parameter hash so
    /// the next changeState hashes the new name, and re-runs the virtual init. The value needs at
    /// least one character, since its first character is read.
    /// </summary>
    public string
    AnimPrefix
    {
        get
        { 
            return _AnimPrefix;
        }
        set
        {
            _AnimPrefix =
            value;

            _CapAnimPrefix =
            char.ToUpper( value [ 0 ] ) +
            value.Substring( 1 );

            _StateIntPointerFetched =
            false;

            init();
        }
    }

    /// <summary>
    /// Values written to the Animator's integer state parameter; the animator controller decides
    /// what each value plays.
    /// </summary>
    public const int
    STATE_STATIC =
    0,
    STATE_IDLE =
    1,
    STATE_FREEZE =
    2,
    STATE_SLEEP_1_DEEP =
    3,
    STATE_IN_CHAIN =
    4,
    STATE_DROP_THRU =
    5,
    STATE_TIMER =
    6,
    STATE_TOUCHED =
    7,
    STATE_BOSS_DAMAGE =
    8,
    STATE_BOSS_ATTACK =
    9,
    STATE_BOSS_IDLE_DAMAGED_1 =
    10,
    STATE_BOSS_IDLE_DAMAGED_2 =
    11,
    STATE_BOSS_IDLE_2 =
    12,
    STATE_SLEEP_2_SHALLOW =
    13,
    STATE_BOSS_DEATH =
    14,
    STATE_GRANDE_FINALE =
    15,
    STATE_SUPER_GRUMPY_DAMAGE =
    16,
    STATE_SUPER_GRUMPY_IDLE_1 =
    17,
    STATE_SUPER_GRUMPY_IDLE_2 =
    18,
    STATE_FLEA_REMOVE =
    19;

    // The boss animator's state names from when this class was TileAnim, as used by BossTileAnim.
    public const int
    STATE_STILL = STATE_STATIC,
    STATE_REGULAR_IDLE = STATE_IDLE,
    STATE_BOSS_TAKE_DAMAGE = STATE_BOSS_DAMAGE,
    STATE_BOSS_TELEGRAPH = STATE_BOSS_ATTACK,
    STATE_BOSS_IDLE_DAMAGED = STATE_BOSS_IDLE_DAMAGED_1,
    STATE_BOSS_IDLE = STATE_BOSS_IDLE_2,
    STATE_BOSS_FLOP = 20;

    /// <summary>
    /// Last state known to be in the Animator; changeState refreshes it from the parameter before
    /// comparing.
    /// </summary>
    protected
    int
    _State;

    protected
    bool
    _Enabled;

    /// <summary>
    /// Seconds spent in STATE_STATIC; reset only when changeState applies STATE_STATIC.
    /// </summary>
    protected
    float
    _EnabledTimer;

    /// <summary>
    /// Child sprites found on the first dim or unDim call and reused afterwards.
    /// </summary>
    protected
    SpriteRenderer []
    _Renderers;

    /// <summary>
    /// While true, changeState leaves the Animator parameter untouched.
    /// </summary>
    protected
    bool
    _Dimmed;

    protected
    Animator
    _Anim;

    protected
    SpriteRenderer
    _Sprite;

    /// <summary>
    /// White at half alpha, applied to every child sprite by dim.
    /// </summary>
    protected
    Color
    _DimmedColor =
    new Color( 1, 1, 1, 0.5f );

    protected
    string
    _AnimPrefix = "boss",
    _CapAnimPrefix = "Antagonist";

    /// <summary>
    /// Hash of _AnimPrefix + "state"; valid only while _StateIntPointerFetched is true.
    /// </summary>
    protected
    int
    _StateIntPointer;

    protected
    bool
    _StateIntPointerFetched;

    /// <summary>
    /// With a null or empty prefix nothing is set up. With a prefix, an Animator is used if
    /// present; otherwise a SpriteRenderer is required and its absence throws, so a prefab needs
    /// one of the two.
    /// </summary>
    public virtual void
    init()
    {
        if (
        _AnimPrefix != null
        && _AnimPrefix != string.Empty )
        {
            _Anim =
            gameObject.GetComponent<Animator>();

            if (
            _Anim != null )
            {
                _Anim.transform.localScale =
                Vector3.one;
            }
            
            _Enabled =
            true;
            
            if (
            _Anim == null )
            {
                _Sprite =
                gameObject.GetComponent<SpriteRenderer>();

                if (
                _Sprite == null )
                {
                    throw
                    new ArgumentNullException(
                    "no sprite and no aimation found on a TileAnim. Check the prefab" );
                }

                _Sprite.transform.localScale =
                Vector3.one;
            }
        }
    }

    /// <summary>
    /// Unity calls this after every Update in the frame; it forwards to the virtual update so
    /// subclasses can replace the per-frame work.
    /// </summary>
    void LateUpdate()
    {
        update();
    }

    public virtual void
    dim()
    {
        if (
        _Renderers == null )
        {
            _Renderers =
            gameObject.
            GetComponentsInChildren<SpriteRenderer>();
        }

        // The Animator is switched off first; otherwise its curves could overwrite the dimmed
        // colour on the next frame. Sprite-only tiles have no Animator to switch off.
        if (
        _Anim != null )
        {
            _Anim.enabled =
            false;
        }

        int
        i =
        _Renderers.Length;

        // Walks the array from last to first; an empty array leaves the loop at once.
        while(
        --i
        >=
        0 )
        {
            _Renderers[ i ].color =
            _DimmedColor;
        }

        _Dimmed =
        true;
    }

    public virtual void
    unDim()
    {
        if (
        _Renderers == null )
        {
            _Renderers =
            gameObject.
            GetComponentsInChildren<SpriteRenderer>();
        }

        // Also re-enables an Animator that update switched off after DISABLE_TIME.
        if (
        _Anim != null )
        {
            _Anim.enabled =
            true;
        }

        int
        i =
        _Renderers.Length;

        while(
        --i
        >=
        0 )
        {
            _Renderers[ i ].color =
            Color.white;
        }

        _Dimmed =
        false;
    }

    /// <summary>
    /// Runs only while the Animator exists and its object is active. Example: a tile left in
    /// STATE_IDLE is sent to STATE_STATIC on the next frame, then the timer grows by each frame's
    /// delta until it passes 3.7 seconds and the Animator is disabled.
    /// </summary>
    protected virtual void
    update()
    {
        if ( _Anim != null
            && _Anim.gameObject.activeInHierarchy
            )
        {
            // changeState re-reads the real state from the Animator, so the parameter only changes
            // when the request passes its checks there.
            if (
            _State
            ==
            STATE_IDLE
            || _State
            ==
            STATE_BOSS_IDLE_2
            || _State
            ==
            STATE_DROP_THRU
            )
            {
                changeState( STATE_STATIC );
            }

            if (
            _State
            ==
            STATE_STATIC )
            {
                _EnabledTimer +=
                Time.deltaTime;

                if (
                _EnabledTimer
                >
                DISABLE_TIME )
                {
                    _Anim.enabled =
                    false;
                }
            }
        }
    }

    protected virtual void
    sendFallThroughSFX()
    {
        AudioManager.sendSFXLeaf();
    }

    public virtual void
    changeState( int state )
    {
        if (
        !_StateIntPointerFetched )
        {
            // The hash of the prefix plus "state" is computed once and cached until AnimPrefix
            // is set again.
            _StateIntPointer =
            Animator.StringToHash( _AnimPrefix + "state" );

            _StateIntPointerFetched =
            true;
        }

        if (
        _Anim != null
        && _Anim.gameObject.activeInHierarchy )
        {
            // Reading back the parameter means the comparison below uses what the Animator holds,
            // not the last request made here.
            _State =
            _Anim.GetInteger(
            _StateIntPointer );

            if (
            !_Dimmed
            && state
            != _State )
            {
                // STATE_IDLE is accepted only from STATE_STATIC; any other state is accepted from
                // any state. Example: from STATE_IN_CHAIN (4) a request for STATE_IDLE (1) is
                // dropped, while from 0 it is applied.
                if (
                state
                !=
                STATE_IDLE

                || _State
                ==
                STATE_STATIC )
                {
                    // Turned back on in case update disabled it after the static timeout.
                    _Anim.enabled =
                    true;

                    _Anim.SetInteger(
                    _StateIntPointer,
                    state );

                    // Restarts the static countdown so the Animator gets the full DISABLE_TIME
                    // again.
                    if (
                    state
                    ==
                    STATE_STATIC )
                    {
                        _EnabledTimer =
                        0f;
                    }

                    _State =
                    state;
                }
            }
        }
    }

    /// <summary>
    /// Empty hook; subclasses that show colour, special kind or health can override it.
    /// </summary>
    public virtual void
    setColor(
    int color,
    int special,
    int health )
    {
    }

    int
    _Layer;

    /// <summary>
    /// Moves every direct child's sprite to the sorting layer "Chirpies" followed by the number,
    /// e.g. 2 gives "Chirpies2". A repeated call with the number last applied returns at once.
    /// </summary>
    public void
    setLayer( int i )
    {
        if (
        _Layer == i )
        {
            return;
        }

        string
        s =
        "Chirpies" + i;

        foreach(
        Transform
        t
        in
        transform )
        {
            SpriteRenderer
            s0 =
            t.
            GetComponent
            <
            SpriteRenderer
            >();

            s0.sortingLayerName =
            s;
        }


        _Layer =
        i;
    }
}
