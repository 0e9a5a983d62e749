/*
 * Drives the on-screen look of one board tile. It instantiates one animation object per colour or
 * special type the first time that type is needed, caches it, switches which one is shown when the
 * tile's bits change, and layers overlay animations on top. Two transforms carry motion: the
 * bottom pivot gets the squash-and-stretch touch tween and rotation, while the centre pivot (this
 * object's own transform) gets the in-chain bounce and chain scaling. updateGraphics relies on the
 * arrays and lookups that Awake builds, and update advances the tweens and an idle timer each
 * frame. One-off particles and score popups are spawned at the centre pivot's world position.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileGraphics :  MonoBehaviour
{
    /// <summary>
    /// Seconds for the squash when a touch starts; release uses the longer elastic UNTOUCHED_TIME,
    /// whose value is also used as the special icon's scale.
    /// </summary>
    private const float TOUCHED_TIME = 0.1f;

    private const float UNTOUCHED_TIME = 0.7f;

    /// <summary>
    /// Local position of the x2/x4/bomb icon; with the 0.9 factor it is (-83.7, -83.7, 0), toward
    /// the lower left of the tile.
    /// </summary>
    private static Vector3 _IconOffset = new Vector3(-93.0f, -93.0f, 0)*0.9f;
    public static Vector3 iconOffset {
        get { return _IconOffset; }
    }

    /// <summary>
    /// Bottom-pivot scale while touched, 20% wider and 10% shorter; the elastic release easing
    /// springs back from it to UNTOUCHED_SCALE.
    /// </summary>
    static readonly Vector3 TOUCHED_SCALE =  new Vector3(1.2f, 0.9f, 1.0f);
    static readonly Vector3 UNTOUCHED_SCALE = Vector3.one;
    
    static readonly Tweener.TweenDelegate TOUCHED_EASING = Easing.QuadEaseOut;
    static readonly Tweener.TweenDelegate UNTOUCHED_EASING = Easing.ElasticEaseOut;

    /// <summary>
    /// Local positions given to each type's animation object when it is first instantiated under
    /// its parent.
    /// </summary>
    public static Vector3   OFFSET_BLUE = new Vector3(10,101,0);
    public static Vector3   OFFSET_GREEN = new Vector3(2,98,0);
    public static Vector3   OFFSET_PURPLE = new Vector3(-2,86,0);
    public static Vector3   OFFSET_RED = new Vector3(10,103,0);
    public static Vector3   OFFSET_YELLOW = new Vector3(12,98,0);
    public static Vector3   OFFSET_SPECIAL_HAPPEE = new Vector3(0,98,0);
    public static Vector3   OFFSET_SPECIAL_VACANT = new Vector3(7,-25,0);
    public static Vector3   OFFSET_SPECIAL_DELIVER = new Vector3(0,98,0);
    public static Vector3   OFFSET_SPECIAL_GRUMPEE = new Vector3(0,98,0);

    public static Vector3   OFFSET_SPECIAL_ICE = new Vector3(0,98,0);

    public static Vector3   OFFSET_SPECIAL_TIMED = new Vector3(0, 123, 0);

    /// <summary>
    /// Slots into _AllPrefabs, _AllAnims and _Particles, so those inspector arrays must be ordered
    /// to match; flea uses slot 11, so _AllPrefabs needs 12 entries before a flea animation can be
    /// built.
    /// </summary>
    public const int INDEX_BLUE = 0;
    public const int INDEX_GREEN = 1;
    public const int INDEX_PURPLE = 2;
    public const int INDEX_RED = 3;
    public const int INDEX_YELLOW = 4;
    public const int INDEX_SPECIAL_HAPPEE = 5;
    public const int INDEX_SPECIAL_VACANT = 6;
    public const int INDEX_SPECIAL_DELIVER = 7;
    public const int INDEX_SPECIAL_GRUMPEE = 8;
    public const int INDEX_SPECIAL_ICE = 10;
    public const int INDEX_SPECIAL_FLEA = 11;
    public const int INDEX_COUNT = 12;

    const float SHAKE_AMOUNT = 10.0f;

    private const int IDLE_ANIM_TIMER_START_MIN = 5;
    private const int IDLE_ANIM_TIMER_START_MAX = 90;
    private const int IDLE_ANIM_TIMER_FOLLOWUP_MIN = 30;
    private const int IDLE_ANIM_TIMER_FOLLOWUP_MAX = 90;
    private const int SHAKE_INTERVAL = 5;

    protected Tile _Tile;

    /// <summary>
    /// Receives the touch squash scale and rotation; most type animations are parented under it, so
    /// they inherit both.
    /// </summary>
    public Transform _BottomPivot;

    public Sprite _x2Sprite;
    public Sprite _x2SpriteTemp;
    public Sprite _x4Sprite;
    public Sprite _BombSprite;

    /// <summary>
    /// Renderer for the x2/x4/bomb icon, created only when updateSpecialIcon first needs it.
    /// </summary>
    SpriteRenderer _SpecialIcon;

    /// <summary>
    /// Instantiated animations indexed like _AllPrefabs so every one can be hidden; a slot stays
    /// null until setCurrentAnimByMask first builds that type.
    /// </summary>
    protected TileAnimBase[]  _AllAnims;
    public GameObject[]  _AllPrefabs;

    protected const string SCORE_PARET_NAME = "ScoreParent";
    public GameObject _ScorePrefab;
    protected ChirpieScore _ScoreObject;

    /// <summary>
    /// Caches each instantiated animation under the bit key that selected it, so each key's prefab
    /// is instantiated at most once per TileGraphics.
    /// </summary>
    public Dictionary<int,TileAnimBase> _AnimLookup;
    /// <summary>
    /// Maps colour or special bits to an inactive particle template that playSpecialParticle
    /// clones.
    /// </summary>
    public Dictionary<int,ParticleSystem> _ParticleLookup;
    protected TileAnimBase _CurrentAnim;

    protected Dictionary<int,TileAnimBase> _OverlaysLookup;
    protected int _CurrentOverlayMask;

    public ParticleSystem _QueenChangeParticle;
    public ParticleSystem _ChorusCollectParticle;

    public ParticleSystem[] _Particles;

    public ParticleSystem _InChorusParticle;

    public float _HoverEnterTime = 0.3f;
    public float _HoverReleaseTime = 1f;

    /// <summary>
    /// Seconds left until the next idle animation; counts down only while the tile is outside a
    /// chain and the game is not won.
    /// </summary>
    protected float _CurrentAnimTimer;

    protected Transform _ScoreParent;

    /// <summary>
    /// Its progression vector is written straight into the bottom pivot's localScale.
    /// </summary>
    protected Tweener _TouchTween;

    protected Vector2 _ShakePos;
    protected float _ShakeCounter;

    /// <summary>
    /// Null means no bounce has started; setInChain(null) resets it so the next chain begins with a
    /// fresh rise from zero.
    /// </summary>
    protected Tweener _JumpTween;
    /// <summary>
    /// True while the current bounce leg is rising from 0 to 1.
    /// </summary>
    protected bool  _JumpUp;

    /// <summary>
    /// Holds the tile's board position, bounce offset and chain scale.
    /// </summary>
    protected Transform _CenterPivot;

    bool _ShakeAllowed = true;
	public bool shakeAllowed
	{
		get { return _ShakeAllowed; }
		set
		{
			// Turning shaking off snaps the centre pivot back to the tile's rest position, so it
			// does not stay frozen mid-bounce.
			if (!value && _Tile != null)
			{
				_CenterPivot.localPosition = _Tile.getCorrectGraphicsPos();
			}

			_ShakeAllowed = value;
		}
	}

	public TileAnimBase currentAnim
	{
		get { return _CurrentAnim; }
	}

    /// <summary>
    /// Bounds for the first idle delay, passed to the integer Random.Range whose upper bound is
    /// exclusive, so the first delay is 5 to 89 whole seconds.
    /// </summary>
    public virtual int idleStartMin
    {
        get
        {
            return 5;
        }
    }

    public virtual int idleStartMax
    {
        get
        {
            return 90;
        }
    }

    /// <summary>
    /// Bounds for every later idle delay, drawn after each idle animation fires: 30 to 89 seconds.
    /// </summary>
    public virtual int idleFollowUpMin
    {
        get
        {
            return IDLE_ANIM_TIMER_FOLLOWUP_MIN;
        }
    }

    public virtual int idleFollowUpMax
    {
        get
        {
            return 90;
        }
    }

    void Awake()
    {
        _CenterPivot = transform;

        _OverlaysLookup = new Dictionary<int,TileAnimBase>();

        // Builds the lookups and the _AllAnims array that updateGraphics reads, so it must run
        // before setTile.
        initGraphics();

        // Randomised so tiles created together do not start their idle animations at the same
        // moment.
        _CurrentAnimTimer = Random.Range(idleStartMin, idleStartMax);

        _TouchTween = new Tweener();

        // The score parent is shared by name: the first tile creates the ScoreParent object and
        // later ones find it; each tile still instantiates its own score popup under it.
        if (_ScoreParent == null)
        {
            GameObject scoreParentObject = GameObject.Find(SCORE_PARET_NAME);
            if (scoreParentObject == null)
            {
                _ScoreParent = new GameObject(SCORE_PARET_NAME).transform;
            }
            else
            {
                _ScoreParent = scoreParentObject.transform;
            }

            _ScoreObject = (Instantiate(_ScorePrefab) as GameObject).GetComponent<ChirpieScore>();
            _ScoreObject.transform.parent = _ScoreParent;
        }

        // Requires an object named UI Root in the scene; the shared parent is reparented under it
        // on every Awake.
        _ScoreParent.parent = GameObject.Find("UI Root").transform;

        // Setting a parent keeps world scale, so both local scales are reset to one afterwards.
        _ScoreObject.transform.localScale = _ScoreParent.transform.localScale = Vector3.one;

    }

    /// <summary>
    /// Only the current main animation is relayered; overlays and hidden animations keep their
    /// layer.
    /// </summary>
    public virtual void setLayer(int i)
    {
        if (_CurrentAnim != null)
        {
            _CurrentAnim.setLayer(i);
        }
    }

    void Update()
    {
        update();
    }

    protected virtual void OnDestroy()
    {
        // Drops references to animations, prefabs and sprites; the two lookups are cleared only
        // when both exist.
        if(_AllAnims != null)
            System.Array.Clear(_AllAnims,0, _AllAnims.Length);
        if(_AllPrefabs != null)
            System.Array.Clear(_AllPrefabs, 0, _AllPrefabs.Length);

        if (_AnimLookup != null && _OverlaysLookup!= null)
        {
            _AnimLookup.Clear();
            _OverlaysLookup.Clear();
        }

        _x2Sprite = null; 
        _x2SpriteTemp = null;
        _x4Sprite = null; 
        _BombSprite = null;
    }

    //BEING TOUCHED
    public void setTouched(bool b)
    {
        // Each tween starts from the current bottom-pivot scale, so a release during the 0.1 s
        // squash springs back from wherever the squash had reached.
        if (b)
        {
            _TouchTween.easeFromTo(_BottomPivot.localScale, TOUCHED_SCALE, TOUCHED_TIME, TOUCHED_EASING);
        }
        else
        {
            _TouchTween.easeFromTo(_BottomPivot.localScale, UNTOUCHED_SCALE, UNTOUCHED_TIME, UNTOUCHED_EASING);
        }
    }

    protected virtual void update()
    {
        //TOUCHED FEEDBACK
        if (_TouchTween != null && _TouchTween.animating)
        {
            // Advances the touch tween before its progression is copied into the bottom pivot's
            // scale.
            _TouchTween.update(true);
            _BottomPivot.localScale = _TouchTween.progression;
        }
        
        //IN CHAIN JUMP UP+DOWN
        if (_ShakeAllowed && _Tile.InChain && !_Tile.touched)
        {
            // The first in-chain frame only creates the upward tween; movement starts on the next
            // frame.
            if(_JumpTween == null)
            {
                _JumpTween=new Tweener();
                _JumpTween.easeFromTo(Vector3.zero, Vector3.one, 0.25f, Easing.CubicEaseOut);
                _JumpUp = true;
            }
            else
            {
                _JumpTween.update(true);
                // Lifts the tile above its rest position by up to SHAKE_AMOUNT; at progression 0.5
                // it sits 5 units up.
                _CenterPivot.localPosition = _Tile.getCorrectGraphicsPos() + new Vector2(0,_JumpTween.progression.x*SHAKE_AMOUNT);

                //reverse direction if finished
                if(!_JumpTween.animating)
                {
                    // When a 0.25 s leg ends the next one runs the other way, so the tile keeps
                    // rising and falling until setInChain(null) clears the tween.
                    if(_JumpUp)
                    {
                        _JumpTween.easeFromTo(Vector3.one,Vector3.zero, 0.25f, Easing.CubicEaseOut);
                    }
                    else
                    {
                        _JumpTween.easeFromTo(Vector3.zero, Vector3.one, 0.25f, Easing.CubicEaseOut);
                    }

                    _JumpUp = !_JumpUp;
                }

                // Width target follows the bounce from 0.92 to 1.12 while height stays 0.92;
                // progression 0.5 gives a width of 1.02.
                float scaleX = 0.92f;
                float scaleY = 0.92f;

                if(_JumpUp)
                {
                    scaleX = 0.92f + _JumpTween.progression.x*0.2f;
                }
                else
                {
                    scaleX = 0.92f + _JumpTween.progression.x * 0.2f;
                }

                // Moves 20% of the way to the target each frame instead of snapping;
                // setScaleCenterPivot ignores it until a current animation exists.
                setScaleCenterPivot(Vector3.Lerp(_CenterPivot.localScale, new Vector3(scaleX, scaleY, 1), 0.2f));
            }
        }
        
        //IF NOT ALREADY ANIMATING OR OTHER STUFF, PLAY OCCASIONAL RANDOM ANIM
        if (_CurrentAnim != null && !GameScoreManager.gameWon && !_Tile.InChain)
        {
			_CurrentAnimTimer -= Time.deltaTime;
			// On expiry the current animation gets state 1 once, then a new delay from the
			// follow-up bounds is drawn.
			if (_CurrentAnimTimer < 0)
			{
				_CurrentAnim.changeState(1);

                _CurrentAnimTimer = Random.Range(idleFollowUpMin, idleFollowUpMax);
			}
        }
    }

    //SETTING UP ANIMATION CONTROLLERS
    protected virtual void initGraphics()
    {
        _AnimLookup = new Dictionary<int,TileAnimBase>();
        // Sized to the prefab array so the INDEX_ constants address both.
        _AllAnims = new TileAnimBase[_AllPrefabs.Length];

        // Templates stay inactive; playSpecialParticle activates clones, never these objects.
        foreach (ParticleSystem p in _Particles)
        {
            if (p != null)
            {
                p.gameObject.SetActive(false);
            }
        }

        _ParticleLookup = new Dictionary<int,ParticleSystem>();
        // Keys are a tile's own colour or special bit values, so playSpecialParticle can be called
        // with them directly; Dictionary.Add throws if two of these keys are equal, and _Particles
        // needs at least 11 entries for the ice slot. Flea has no entry.
        _ParticleLookup.Add(TileBase.COLOR_BITS_YELLOW,    _Particles[4]);
        _ParticleLookup.Add(TileBase.COLOR_BITS_GREEN ,    _Particles[1]);
        _ParticleLookup.Add(TileBase.COLOR_BITS_RED   ,    _Particles[3]);
        _ParticleLookup.Add(TileBase.COLOR_BITS_PURPLE,    _Particles[2]);
        _ParticleLookup.Add(TileBase.COLOR_BITS_BLUE  ,    _Particles[0]);
        _ParticleLookup.Add(TileBase.SPECIAL_BITS_HAPPEE,  _Particles[5]);
        _ParticleLookup.Add(TileBase.SPECIAL_BITS_VACANT,  _Particles[6]);
        _ParticleLookup.Add(TileBase.SPECIAL_BITS_DELIVER, _Particles[7]);
        _ParticleLookup.Add(TileBase.SPECIAL_BITS_GRUMPEE, _Particles[8]);
        _ParticleLookup.Add(TileBase.SPECIAL_BITS_ICE, _Particles[INDEX_SPECIAL_ICE]);
        
        // These two templates are only cloned, so they also stay inactive.
        _QueenChangeParticle.gameObject.SetActive(false);
        _ChorusCollectParticle.gameObject.SetActive(false);
    }

    /// <summary>
    /// Finds only animations already instantiated; returns false for a type this tile has never
    /// shown.
    /// </summary>
    public bool getActiveAnimByMask(int key, out TileAnimBase anim)
    {
        return _AnimLookup.TryGetValue(key, out anim);
    }

    //the default
    protected virtual TileAnimBase setCurrentAnimByMask(int key)
    {
        // Any key containing the ice bit is reduced to the ice bit plus its colour bits, dropping
        // other special bits.
        if ((key & TileBase.SPECIAL_BITS_ICE) != 0)
        {
            key = TileBase.SPECIAL_BITS_ICE | (key & TileBase.COLOR_ALL);
        }
        TileAnimBase returnAnim = null;
        
        // On a cache miss, only a key exactly equal to one of the constants below builds an
        // animation, recorded in both _AllAnims and _AnimLookup; any other key returns null and
        // caches nothing.
        if (!_AnimLookup.TryGetValue(key, out returnAnim))
        {
            if (key == TileBase.COLOR_BITS_YELLOW)
            {
                returnAnim = instantiateToParent(_AllPrefabs[INDEX_YELLOW], _BottomPivot.gameObject,"yellow",OFFSET_YELLOW); 
                _AllAnims[INDEX_YELLOW] = returnAnim;
                _AnimLookup.Add(TileBase.COLOR_BITS_YELLOW,returnAnim);
            }
            else if (key == TileBase.COLOR_BITS_GREEN)
            {
                returnAnim = instantiateToParent(_AllPrefabs[INDEX_GREEN], _BottomPivot.gameObject,"green",OFFSET_GREEN);
                _AllAnims[INDEX_GREEN] = returnAnim;
                _AnimLookup.Add(TileBase.COLOR_BITS_GREEN,returnAnim);
            }
            else if (key == TileBase.COLOR_BITS_RED)
            {
                returnAnim = instantiateToParent(_AllPrefabs[INDEX_RED], _BottomPivot.gameObject,"red",OFFSET_RED);
                _AllAnims[INDEX_RED] = returnAnim;
                _AnimLookup.Add(TileBase.COLOR_BITS_RED,returnAnim);
            }
            else if (key == TileBase.COLOR_BITS_PURPLE)
            {
                returnAnim = instantiateToParent(_AllPrefabs[INDEX_PURPLE], _BottomPivot.gameObject,"purple",OFFSET_PURPLE);
                _AllAnims[INDEX_PURPLE] = returnAnim;
                _AnimLookup.Add(TileBase.COLOR_BITS_PURPLE,returnAnim);
            }
            else if (key == TileBase.COLOR_BITS_BLUE)
            {
                returnAnim = instantiateToParent(_AllPrefabs[INDEX_BLUE], _BottomPivot.gameObject,"blue",OFFSET_BLUE);
                _AllAnims[INDEX_BLUE] = returnAnim;
                _AnimLookup.Add(TileBase.COLOR_BITS_BLUE,returnAnim);
            }
            else if (key == TileBase.SPECIAL_BITS_HAPPEE)
            {
                returnAnim = instantiateToParent(_AllPrefabs[INDEX_SPECIAL_HAPPEE], _BottomPivot.gameObject,"happiee",OFFSET_SPECIAL_HAPPEE); 
                _AllAnims[INDEX_SPECIAL_HAPPEE] = returnAnim;
                _AnimLookup.Add(TileBase.SPECIAL_BITS_HAPPEE,returnAnim);
            }
            else if (key == TileBase.SPECIAL_BITS_VACANT)
            {
                // Vacant, ice and flea animations hang off this object rather than the bottom
                // pivot, so touch squash and rotation do not reach them.
                returnAnim = instantiateToParent(_AllPrefabs[INDEX_SPECIAL_VACANT], gameObject,"vacant",OFFSET_SPECIAL_VACANT); 
                _AllAnims[INDEX_SPECIAL_VACANT] = returnAnim;
                _AnimLookup.Add(TileBase.SPECIAL_BITS_VACANT,returnAnim);
            }
            else if (key == TileBase.SPECIAL_BITS_DELIVER)
            {
                returnAnim = instantiateToParent(_AllPrefabs[INDEX_SPECIAL_DELIVER], _BottomPivot.gameObject,"deliver",OFFSET_SPECIAL_DELIVER); 
                _AllAnims[INDEX_SPECIAL_DELIVER] = returnAnim;
                _AnimLookup.Add(TileBase.SPECIAL_BITS_DELIVER,returnAnim);
            }
            else if (key == TileBase.SPECIAL_BITS_GRUMPEE)
            {
                returnAnim = instantiateToParent(_AllPrefabs[INDEX_SPECIAL_GRUMPEE], _BottomPivot.gameObject,"grumpee",OFFSET_SPECIAL_GRUMPEE);
                _AllAnims[INDEX_SPECIAL_GRUMPEE] = returnAnim;
                _AnimLookup.Add(TileBase.SPECIAL_BITS_GRUMPEE,returnAnim);
            }
            else if (key == TileBase.SPECIAL_BITS_ICE)
            {
                returnAnim = instantiateToParent(_AllPrefabs[INDEX_SPECIAL_ICE], gameObject, "ice", Vector3.zero);
                _AllAnims[INDEX_SPECIAL_ICE] = returnAnim;
                _AnimLookup.Add(TileBase.SPECIAL_BITS_ICE,returnAnim);
            }
            else if (key == TileBase.SPECIAL_BITS_FLEA)
            {
                returnAnim = instantiateToParent(_AllPrefabs[INDEX_SPECIAL_FLEA], gameObject, "flea", Vector3.zero);
                _AllAnims[INDEX_SPECIAL_FLEA] = returnAnim;
                _AnimLookup.Add(TileBase.SPECIAL_BITS_FLEA,returnAnim);
            }
        }

        return returnAnim;
    }
    
    protected TileAnimBase instantiateToParent(GameObject child, GameObject parent, string prefix, Vector3 offset)
    {
        // The prefab must carry a TileAnimHolder with its _Tileanim set; the prefix names the
        // type, such as "yellow".
        GameObject newObject = Instantiate(child) as GameObject;
        newObject.transform.parent = parent.transform;
        // Set after parenting so the offset is relative to the new parent.
        newObject.transform.localPosition = offset;

        TileAnimBase anim = newObject.GetComponent<TileAnimHolder>()._Tileanim;
        anim.AnimPrefix = prefix;

        return anim;
    }
    
    //resets layer and scale
    public void reset()
    {
        // Bottom scale is not changed while the tile is in a chain, and centre scale not until a
        // current animation exists, because of the two setters' own checks.
        setLayer(0);
        setScaleBottomPivot(1.0f,1.0f);
        setScaleCenterPivot(_Tile.getNormalScale());
    }

    public virtual void setTile(Tile t)
    {
        // Redraws at once, so Awake must already have run.
        _Tile = t;
        updateGraphics();
    }

    public Tile getTile()
    {
        return _Tile;
    }

    public virtual void hideAll()
    {
        // Deactivates every instantiated animation, overlays included.
        foreach(TileAnimBase anim in _AllAnims)
        {
            if(anim != null)  anim.gameObject.SetActive(false);
        }
    }

    public virtual void setRot(float rot)
    {
        _BottomPivot.localRotation = Quaternion.AngleAxis(rot, Vector3.back);
    }

    public virtual void setScaleBottomPivot(float x, float y)
    {
        if (!_Tile.InChain)
        {
            // Skipped while in a chain; otherwise writes only when the value changes.
            if (_BottomPivot.localScale.x != x || _BottomPivot.localScale.y != y)
            {
                _BottomPivot.localScale = new Vector3(x,y,1.0f);
            }
        }
    }

    public virtual void setScaleCenterPivot(float scale1)
    {
		// Centre-pivot scale is left alone until a main animation has been chosen.
		if (_CurrentAnim != null)
		{
	        _CenterPivot.localScale = new Vector3(scale1, scale1, scale1);
		}
    }

    public virtual void setScaleCenterPivot(Vector3 scale)
    {
		if (_CurrentAnim != null)
		{
			_CenterPivot.localScale = scale;
		}
    }

    public virtual void enableMatchParticle()
    {
    }

    public virtual void disableMatchParticle()
    {
    }

    public virtual void setInChain(Chain chain)
    {
        if (chain != null)
        {
            // Entering a chain only rescales; update starts the bounce on later frames.
            setScaleCenterPivot(_Tile.getChainScale());
        }
        else
        {
            // Clearing the tween makes the next chain start a fresh rise from zero.
            _JumpTween = null;
            _ShakeAllowed = true;
            setScaleCenterPivot(_Tile.getNormalScale());
            // A dropping tile keeps its position so its fall is not interrupted.
            if (!_Tile.isDropping())
            {
                _CenterPivot.localPosition = _Tile.getCorrectGraphicsPos();
            }
            if (_CurrentAnim != null)
            {
                _CurrentAnim.changeState(_Tile.getStaticAnimState());
            }
        }
    }

    public virtual void updateGraphics()
    {
        // Everything, earlier overlays included, is hidden first; the steps below reactivate only
        // what the current bits need.
        foreach(TileAnimBase anim in _AllAnims)
        {
            if(anim != null && anim.gameObject.activeSelf  )
            {
                anim.gameObject.SetActive(false);
            }
        }

		// Tiles whose special bits hit the no-graphics mask show nothing.
		if (_Tile.specialMatches(Tile.SPECIAL_MASK_NO_GRAPHICS) || _AnimLookup == null)
		{
            return;
        }

		int s = _Tile.getSpecialBits();
		int c = _Tile.getColorBits();
        // Special bits split into s1, which may pick the main animation, and s2, the overlay bits
        // drawn on top of it.
        int s1 = s & ~Tile.SPECIAL_MASK_OVERLAY_GRAPHICS;
        int s2 = s & Tile.SPECIAL_MASK_OVERLAY_GRAPHICS;

        if ((s1 & Tile.SPECIAL_MASK_NO_GRAPHICS) == 0)
        {
            // A main-graphics special takes precedence; otherwise the colour bits select the
            // animation.
            if ((s1 & TileBase.SPECIAL_MASK_MAIN_GRAPHICS) != 0)
            {
                _CurrentAnim = setCurrentAnimByMask(s1);
            }
            else
            {
                _CurrentAnim = setCurrentAnimByMask(c);
            }

            // setColor receives the full special bits s, not just s1.
            _CurrentAnim.setColor(c,s,_Tile.getHealth());
            _CurrentAnim.gameObject.SetActive(true);

            //REFRESH
            _CurrentAnim.changeState(_Tile.getStaticAnimState());
        }

		// Show required graphics overlay!
		if (_Tile.specialMatches(Tile.SPECIAL_MASK_OVERLAY_GRAPHICS))
        {
			// Walks bits from the lowest upward, showing one animation per set overlay bit and
			// clearing each as handled; s2 = 10 (binary 1010) shows the animations for 2 and 8,
			// then s2 reaches 0 and the loop stops.
			int i = 1;
			while (s2 > 0)
			{
				if ((s2 & i) != 0)
				{
					TileAnimBase anim = setCurrentAnimByMask(i);

                    if (anim != null)
                    {
                        anim.gameObject.SetActive(true);
                    }

                    s2 &= ~i;
				}

				i <<= 1;
			}
        }

        if (_Tile.specialMatches(Tile.SPECIAL_BITS_SLEEPEE))
        {
            _CurrentAnim.changeState(_Tile.getStaticAnimState());
        }
        else if (_Tile.getSpecialBits() == Tile.SPECIAL_BITS_DELIVER)
        {
            // Only a tile whose special bits equal exactly the deliver bit turns on the chorus
            // particle, and only when the device profile allows particles.
            _InChorusParticle.gameObject.SetActive(AssetSettings.deviceProfile().getAssetProfile().UseParticles);
        }

		updateSpecialIcon();
    }

    //show the right icon/particle for x2/x4/b
    public void updateSpecialIcon()
    {
        // The chorus particle follows super status, gated by the device's particle setting.
        if (_InChorusParticle != null)
        {
            _InChorusParticle.gameObject.SetActive(_Tile.super && AssetSettings.deviceProfile().getAssetProfile().UseParticles);
        }

        bool shortSuper = false;
        // Also reports through shortSuper whether the temporary x2 sprite applies.
        float worth = _Tile.getObjectiveWorthAppearance(ref shortSuper);

        bool showSpecialIcon =  worth>1 || _Tile.super;
        if(showSpecialIcon)
        {
            // Created once as a child of this object at _IconOffset, scaled 0.7 and drawn in the
            // SpecialOverlay sorting layer.
            if (_SpecialIcon == null)
            {
                _SpecialIcon = (new GameObject("SuperIcon")).AddComponent<SpriteRenderer>();
                _SpecialIcon.transform.parent = transform;
                _SpecialIcon.transform.localScale = Vector3.one * UNTOUCHED_TIME;
                _SpecialIcon.transform.localPosition = _IconOffset;

                _SpecialIcon.sortingLayerName = "SpecialOverlay";
                _SpecialIcon.sortingOrder = -2;
            }

            // Worth 4 wins even for a super tile; worth 2 or super shows x2; any other worth above
            // 1, such as 3, shows the bomb sprite.
            if(worth == 4)
            {
                _SpecialIcon.sprite = _x4Sprite;
            }
            else if(worth == 2 || _Tile.super)
            {
                _SpecialIcon.sprite = shortSuper ? _x2SpriteTemp : _x2Sprite;
            }
            else
            {
                _SpecialIcon.sprite = _BombSprite;
            }

            _SpecialIcon.enabled = true;
        }
        else if(_SpecialIcon!= null)
        {
            // When no icon is needed, the renderer component is destroyed.
            Destroy(_SpecialIcon);
        }
    }

    //play one off particle effects
    public void playSpecialParticle(int spec)
    {
        ParticleSystem system = null;
        // Nothing plays when particles are off for the device, the spec has no entry (flea or
        // combined bits) or its template is null; otherwise a clone is placed at the centre
        // pivot's world position, activated, and given its auto-destruct component.
        if (AssetSettings.deviceProfile().getAssetProfile().UseParticles)
        {
            if (_ParticleLookup.TryGetValue(spec, out system))
            {
                if (system != null)
                {
                    ParticleSystem particle = Instantiate(system) as ParticleSystem;
                    particle.transform.position = _CenterPivot.position;
                    particle.gameObject.SetActive(true);
                    particle.GetComponent<CFX_AutoDestructShuriken>().enabled = true;
                    particle.Play();
                }
            }
        }
    }

    //play one off particle effects
    public void playChorusCollectParticle()
    {
        if (AssetSettings.deviceProfile().getAssetProfile().UseParticles)
        {
            // Same clone, place, activate and auto-destruct steps as playSpecialParticle, using
            // the chorus-collect template.
            ParticleSystem particle = Instantiate(_ChorusCollectParticle) as ParticleSystem;
            particle.transform.position = _CenterPivot.position;
            particle.gameObject.SetActive(true);
            particle.GetComponent<CFX_AutoDestructShuriken>().enabled = true;
            particle.Play();
        }
    }

    public void showScore(int score)
    {
		// The popup appears only when TutorialManager allows it, at the centre pivot's world
		// position.
		if (TutorialManager.showScore())
		{
			_ScoreObject.showScore(_CenterPivot.position, score);
		}
    }

    //add one off particles
    [ContextMenu("GRANDE")]
    public void playQueenColorChangeParticles()
    {
        // Not gated on the particle setting, unlike the other one-off effects; the ContextMenu
        // attribute lets it be triggered from the Inspector.
        ParticleSystem particle = Instantiate(_QueenChangeParticle) as ParticleSystem;
        particle.transform.position = _CenterPivot.position;
        particle.gameObject.SetActive(true);
        particle.GetComponent<CFX_AutoDestructShuriken>().enabled = true;
        particle.Play();
    }

    public void makeSuper()
    {
        _Tile.makeSuper();
    }
}
