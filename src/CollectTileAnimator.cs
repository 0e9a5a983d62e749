/*
 * Flies a collected tile graphic, or a grid background graphic, on the top UI layer. In normal
 * mode it tweens to a target over 0.7 s and then hides itself. In boss mode, or when the tile
 * carries fleas, it moves ballistically under gravity and damages the boss once, either on near
 * contact or on leaving the screen. Callers attach graphics with setGraphic and setBGGraphic and
 * pick the look with setTileType or setBGType, then start animateFromTo or attackBoss. A static
 * list shared by all instances tracks boss attackers that haven't hit yet, so resetAll can reset
 * them together.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectTileAnimator : MonoBehaviour
{
    public const float COLLECT_DURATION = 0.7f;
    private const string LAYER_NAME = "UILayerOnTop";

    public ParticleSystem _TrailParticle;

    /// <summary>
    /// Gravity in local units per second squared, added to _Speed each frame on the ballistic path.
    /// </summary>
    private Vector3 _G = Vector3.down * 1200;

    private Tweener _Tweener;

    private TileGraphics _TileGraphic;
    private GridCellBGGraphic _BGGraphic;
    private Transform _Particles;
    
    // Boss fight animation
    private MultiTile _Boss;
    private Vector3 _BossPos;
    private Vector3 _Speed;
    private bool _HasFleas;

    private bool _BossMode;
    private bool _AlreadyHitBoss;

    // Normal animation
    private Transform _Target;
    /// <summary>
    /// Boss attackers are added in attackBoss and removed in damageBoss, so resetAll reaches only
    /// those that haven't dealt damage yet.
    /// </summary>
    private static System.Collections.Generic.List<CollectTileAnimator> _AnimatingBossAttackers;

    /// <summary>
    /// Objective worth of the tile from setTileType, passed to the boss as the damage multiplier.
    /// </summary>
    private int _Multiplier = 1;

    private int _Layer;

    public bool bossMode { get { return _BossMode; } }
    public bool alreadyHitBoss { get { return _AlreadyHitBoss; } }

    public int layer { get { return _Layer; } set { _Layer = value; } }
    
    /// <summary>
    /// Resets every attacker still listed and empties the list; the list exists only after some
    /// instance's Awake has created it.
    /// </summary>
    public static void resetAll()
    {
        foreach(CollectTileAnimator ta in _AnimatingBossAttackers)
        {
            ta.resetMe();
        }

        _AnimatingBossAttackers.Clear();
    }

    private void Awake()
    {
        // Created by the first instance to wake, so every instance shares one list.
        if (_AnimatingBossAttackers == null)
        {
            _AnimatingBossAttackers = new List<CollectTileAnimator>();
        }

        this.transform.localPosition = Vector3.zero;

        _Tweener = new Tweener();

        _TrailParticle.gameObject.SetActive(AssetSettings.deviceProfile().getAssetProfile().UseParticles);
    }

    /// <summary>
    /// Squared screen bounds from ScreenSizer's constants. outOfScreen compares squared coordinates
    /// against these, so no absolute values are needed.
    /// </summary>
    static float _OutOfBoundsWSquared = ScreenSizer.DEV_RESOLUTION_WH * ScreenSizer.DEV_RESOLUTION_WH;
    static float _OutOfBoundsHSquared = ScreenSizer.DEV_RESOLUTION_HH * ScreenSizer.DEV_RESOLUTION_HH;

	private void Update ()
    {
        // The animation freezes in place while a tutorial pauses the game.
        if (TutorialManager.pauseGame())
        {
            return;
        }
        
        // Tween path: follow the tweener until it stops, then deactivate and reset so the object
        // can be reused.
        if (!_BossMode && !_HasFleas)
        {
            if (_Tweener != null && _Tweener.animating)
            {
                _Tweener.update(true);
                this.transform.localPosition = _Tweener.progression;
            }
            else
            {
                this.gameObject.SetActive(false);
                resetMe();
            }
        }
        else
        {
            // Position moves by the current speed first and speed gains gravity after, both scaled
            // by frame time.
            this.transform.localPosition += _Speed * Time.deltaTime;
            // After the boss is hit, or for flea tiles, gravity is 2.5 times stronger, so the tile
            // drops away faster.
            if (_AlreadyHitBoss || _HasFleas)
            {
                _Speed += _G * Time.deltaTime * 2.5f; // fall heavier
            }
            else
            {
                _Speed += _G * Time.deltaTime;
            }
            
            Vector3 bossDir = this.transform.localPosition - _BossPos;

            // 34596 is 186 squared, so a hit needs the tile within 186 units of the boss position.
            // The test only applies while the boss has health left and this tile hasn't hit yet.
            if (!_HasFleas && !_AlreadyHitBoss && _Boss != null  && _Boss.getHealth() > 0 && bossDir.sqrMagnitude < 34596)
            {
                Vector3 normalBossDir = bossDir.normalized;
                float dot = Vector3.Dot(_Speed.normalized, normalBossDir);
                // A negative dot means the tile is still heading toward the boss. Example: moving
                // straight in gives dot = -1 and reversed = 0, so speed becomes normalBossDir *
                // 300, a bounce straight out at 300.
                if (dot < 0)
                {
                    float reversed = (1+dot); // dot is < 0 to get here, so reversed is < 1.
                    _Speed = reversed * _Speed + normalBossDir * 300;  // ricochet
                }
                else
                {
                    // Already moving away from the boss, so speed is only damped by 10%.
                    _Speed *= 0.9f;
                }

                // damageBoss clears _Boss and sets _AlreadyHitBoss, so this branch can run only
                // once per launch.
                damageBoss();
            }
            
            if (outOfScreen())
            {
                // A boss attacker that leaves the screen without touching the boss still deals its
                // damage when it exits.
                if (!_AlreadyHitBoss && !_HasFleas)
                {
                    damageBoss();
                }

                this.gameObject.SetActive(false);
                resetMe();
            }
        }
	}

    /// <summary>
    /// Clears modes and references so the object can be reused. It doesn't stop the tweener or zero
    /// _Speed.
    /// </summary>
    public void resetMe()
    {
        _Target = null;
        _BossMode = false;
        _Boss = null;
        _AlreadyHitBoss = false;
        _HasFleas = false;
    }

    /// <summary>
    /// Starts a 0.7 s quad-ease-out tween to a fixed local position. Flea tiles get a falling speed
    /// instead, because Update takes the ballistic path when _HasFleas is set. setTileType must
    /// therefore run first.
    /// </summary>
    public void animateFromTo(Vector3 from, Vector3 to)
    {
        _Target = null;
        _BossMode = false;
        _Boss = null;
        _Tweener = new Tweener();
        _Tweener.easeFromTo(from, to, COLLECT_DURATION, Easing.QuadEaseOut, null);
        this.gameObject.SetActive(true);
        
        if (_HasFleas)
        {
            setFleaSpeed();
        }
    }

    public void animateFromTo(Vector3 from, Transform target)
    {
        _Target = target;
        _BossMode = false;
        _Boss = null;
        _Tweener = new Tweener();
        // The target's world position is scaled by DEV_RESOLUTION_HH into this space. The target
        // is kept so adjustScreenOrientation can recompute the end point.
        Vector3 to = target.position * ScreenSizer.DEV_RESOLUTION_HH;
        _Tweener.easeFromTo(from, to, COLLECT_DURATION, Easing.QuadEaseOut, null);
        this.gameObject.SetActive(true);

        if (_HasFleas)
        {
            setFleaSpeed();
        }
    }

    /// <summary>
    /// Falls at 700 units per second with a random whole-number sideways speed from -400 up to 399.
    /// </summary>
    private void setFleaSpeed()
    {
        _Speed = Vector3.down * 700;
        _Speed.x = Random.Range(-400, 400);
    }

    public void attackBoss(Vector3 from, Vector3 to, MultiTile boss)
    {
        _Target = null;
        _AlreadyHitBoss = false;
        _BossMode = true;
        _Boss = boss;
        _BossPos = to;
        
        if (!_HasFleas)
        {
            // Launch speed is three times the offset, so without gravity the tile would cover it
            // in a third of a second. Example: an offset of (300, 600) gives a speed of (900,
            // 1800).
            _Speed = (to - from) * 3;
        }
        else
        {
            setFleaSpeed();
        }

        this.gameObject.SetActive(true);
        _AnimatingBossAttackers.Add(this);
    }

    /// <summary>
    /// After a screen change, reissues a normal tween from its original start to the target's
    /// recomputed position. Boss mode and fixed-position tweens are left alone.
    /// </summary>
    public void adjustScreenOrientation()
    {
        if (!_BossMode && _Tweener != null && _Target != null)
        {
            Vector3 to = _Target.position * ScreenSizer.DEV_RESOLUTION_HH;
            _Tweener.easeFromTo(_Tweener.from, to, COLLECT_DURATION, Easing.QuadEaseOut, null);
        }
    }

    public void setGraphic(TileGraphics tg)
    {
        tg.transform.parent = this.gameObject.transform;
        _TileGraphic = tg;
    }

    public void setBGGraphic(GridCellBGGraphic bg)
    {
        bg.transform.parent = this.gameObject.transform;
        _BGGraphic = bg;
    }

    /// <summary>
    /// Shows the background graphic instead of the tile and moves it onto the top UI layer and the
    /// Chirpies10 sorting layer.
    /// </summary>
    public void setBGType( int bg)
    {
        _BGGraphic.gameObject.SetActive(true);
        _TileGraphic.gameObject.SetActive(false);
        _BGGraphic.setType(bg);

        // The tile graphic's Particles child is looked up once, hidden, and cached for later
        // calls.
        if (_Particles == null)
        {
            _Particles = _TileGraphic.transform.FindChild("Particles");
            if (_Particles != null)
            {
                _Particles.gameObject.SetActive(false);
            }
        }

        _BGGraphic.gameObject.layer = LayerMask.NameToLayer(LAYER_NAME);
        _BGGraphic._SpriteRenderer.gameObject.layer = LayerMask.NameToLayer(LAYER_NAME);
        _BGGraphic._SpriteRenderer.sortingLayerName = "Chirpies10"; // for grid cells with static layer rendering

    }
    public void setTileType(Tile t)
    {
        // The flea flag decides, in Update and when an animation starts, whether the tile falls
        // ballistically instead of tweening.
        _HasFleas = t.specialMatches(TileBase.SPECIAL_BITS_FLEA);
        _BGGraphic.gameObject.SetActive(false);
        _TileGraphic.gameObject.SetActive(true);
        _TileGraphic.setTile(t);
        _TileGraphic.setLayer(_Layer);
        _Multiplier = t.getObjectiveWorth();

        if (_Particles == null)
        {
            _Particles = _TileGraphic.transform.FindChild("Particles");
            if (_Particles != null)
            {
                _Particles.gameObject.SetActive(false);
            }
        }

        // The layer is set on the tile, its current animation and that animation's direct
        // children; deeper descendants keep their layer.
        _TileGraphic.gameObject.layer = LayerMask.NameToLayer(LAYER_NAME);
        _TileGraphic.currentAnim.gameObject.layer = LayerMask.NameToLayer(LAYER_NAME);
        foreach(Transform T in _TileGraphic.currentAnim.transform)
        {
            T.gameObject.layer = LayerMask.NameToLayer(LAYER_NAME);
        }
    }

    /// <summary>
    /// Ballistic tiles count as animating until they leave the screen; tweened tiles count until
    /// their tween ends.
    /// </summary>
    public bool animating
    {
        get
        {
            if (_BossMode || _HasFleas)
            {
                return !outOfScreen();
            }
            return _Tweener.animating;
        }
    }

    private bool outOfScreen()
    {
        return this.transform.localPosition.y * this.transform.localPosition.y > _OutOfBoundsHSquared ||
               this.transform.localPosition.x * this.transform.localPosition.x > _OutOfBoundsWSquared;
    }

    /// <summary>
    /// Deals damage once using this tile's multiplier, drops the boss reference and leaves the
    /// shared attacker list.
    /// </summary>
    private void damageBoss()
    {
        _Boss.collect(8, null, 0f, _Multiplier);
        _Boss = null;
        _AlreadyHitBoss = true;
        _AnimatingBossAttackers.Remove(this);
    }
}
