/*
 * Runs one game piece on a grid board: it owns an instantiated TileGraphics object, settles what
 * happens when the piece is collected, moves it along its drop path and drives its animations
 * frame by frame. A caller first runs init, which revives the piece and places it. It then picks
 * an animation with setAnimState and calls update every frame until update returns false. update
 * waits out the delay first, then runs actionStarted once for one-shot effects such as score,
 * sounds and particles, then advances the state-specific timer or motion. Collection sets
 * _CollectingComplete once its animation ends, and readyForDestruction reports that flag. Three
 * static members are shared by all pieces: the bits-to-name cache, the "something was collected"
 * flag and the reused event object.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using com.valnoza.config.generated;


public class Tile : TileBase {

	public const float MINIMUM_SIMU_FPS = 20f;
	/// <summary>
	/// With 20 fps this caps one simulation step at 0.05 s, so a 0.2 s frame hitch moves a dropping
	/// piece by only 0.05 s worth of travel.
	/// </summary>
	public const float MINIMUM_SIMU_DT = 1f/MINIMUM_SIMU_FPS;
	public const float CENTERPIVOT_DEFAULT_SCALE = .85f;
	public const float CENTERPIVOT_CHAIN_SCALE = .92f;
	public const float CENTERPIVOT_SUPER_UPSCALE = 125f/100f;

	public const float ANIM_TIME_COLLECT = 0.2f;
	public const float ANIM_TIME_CREATE = 0.3f;
    public const float ANIM_TIME_FLEA = 2f;
	public const float ANIM_TIME_SHUFFLE = 1.5f;
	public const float ANIM_TIME_EXPLODE = 1.05f;

    /// <summary>
    /// About 0.7071, so a diagonal speed of 7.07 on both axes has magnitude sqrt(2 × 7.07²) ≈ 10,
    /// equal to the straight DROP_START_SPEED.
    /// </summary>
    public static readonly float DIAG_SPEED = 1/Mathf.Sqrt(2f);

	public const int ANIM_NONE = 0;
	protected const int ANIM_COLLECTED = 1;
	public const int ANIM_CREATED = 2;
	public const int ANIM_DROPPING = 3;
	public const int ANIM_EXPLODE = 4;
	public const int ANIM_ICE_BREAK = 5;
	public const int ANIM_DIE = 6;
	public const int ANIM_ICE_BREAK_DESTROYED = 8;
	public const int ANIM_QUEEN_CHANGE_TYPE = 9;
	public const int ANIM_SHUFFLE = 10;
	public const int ANIM_HINT_BOUNCE = 11;
	public const int ANIM_JUST_SCORE = 12;
    public const int ANIM_REMOVE_FLEAS = 13;

	public const float DROP_SCALE_DELTA = .035f;
	public const float DROP_ROT = -5f;
	public const float DROP_HINT_SPEED = -3.5f;
	public const float DROP_HINT_ACCELERATION = 14f;
	public const float DROP_START_SPEED = 10f;
	public const float DROP_ACCELERATION =0.1f;
	private const float BOUNCE_SPEED_Y = -5.0f;

    /// <summary>
    /// Built lazily on the first getTileTypeName call from the config's tile colour entries, then
    /// kept for every later lookup.
    /// </summary>
    private static Dictionary<int, string> _STileBitsToName;
	
	private int _CollectedByType;
	private float _ChorusSwellScale;
    private float _ChorusDelayStart;
    /// <summary>
    /// Delays queued by addChorusDelay, consumed in order by update to set _ChorusSwellScale.
    /// </summary>
    private List<float> _ChorusDelays;
    private bool _Super;
    private bool _AppearSuper;

	/// <summary>
	/// Set by any tile's collect and read-and-cleared by checkAndResetTilesCollected, so it covers
	/// all tiles since the last check.
	/// </summary>
	private static bool _TilesCollectedDirty = false;

	protected int _AffectedByChorusAmount;
	private bool _ActionStarted;
	/// <summary>
	/// One of the ANIM_* values; it chooses the branch in update and in actionStarted.
	/// </summary>
	protected int _State;
	protected float _AnimTimer;
	/// <summary>
	/// While positive, update only counts it down and returns true; the animation and actionStarted
	/// wait for it to expire.
	/// </summary>
	protected float _DelayTimer;
	protected bool _CollectingComplete;
	protected Chain _MyChain;
	protected Tweener _ShuffleTween;
	protected bool _Touched;
	protected int _ChainingState;
	protected TileGraphics _Graphics;

	/// <summary>
	/// Drop waypoints: index 0 is the start cell, and later indices are targets appended by
	/// setDropIstruction, up to _DropStepMax.
	/// </summary>
	private int [] _DropYs;
	private int [] _DropXs;
	private int _DropTargetY;
	private int _DropTargetX;
	private float _DropPosY;
	private float _DropPosX;
	private Vector2 _Speed;

	private bool _WantsToBeTouched;
	private int _Points;
	private static IBaseEvent _BaseEvent;
	private GravitySensor _GSensor;
	public bool _TileDirty;
	/// <summary>
	/// Index of the next waypoint to load; the drop ends once it exceeds _DropStepMax.
	/// </summary>
	private int _DropStep;
	private int _DropStepMax;

    public static string getTileTypeName(int bits) {
        // Dictionary.Add throws on a repeated key, so every config entry needs distinct Bits.
        if (_STileBitsToName == null) {
            _STileBitsToName = new Dictionary<int, string>();
            foreach (TileColorsEntry e in Config.Instance.TileColorsManager.All) {
                _STileBitsToName.Add(e.Bits, e.Id);
            }
        }
        string str = "unknown";
        _STileBitsToName.TryGetValue(bits, out str);
        return str;
    }

    /// <summary>
    /// The first delay of a new chorus records the start time, resets the swell and lifts the tile
    /// to layer 1 with shaking disabled; update measures each queued delay from that start time.
    /// </summary>
    public void addChorusDelay(float d) {
        if (_ChorusDelays.Count == 0) {
            _ChorusDelayStart = Time.realtimeSinceStartup;
            _ChorusSwellScale = 1;
            _Graphics.setLayer(1);
            _Graphics.shakeAllowed = false;
        }
        _ChorusDelays.Add(d);
    }

    public bool super {
        get {
            return _Super;
        }
    }

    public TileAnimBase currentAnim {
        get {
            return _Graphics.currentAnim;
        }
    }

	/// <summary>
	/// Fills the shared TileBase size values: half of size, and that half times sin(π/4) ≈ 0.7071;
	/// for size 186 these are 93 and about 65.76.
	/// </summary>
	public static void initTileStatics( float size ){
		TileBase._STileOctWH = size;
		TileBase._STileOctWH_H = TileBase._STileOctWH / 2;
		TileBase._STileOctCornerOfstNorm = Mathf.Sin(Mathf.PI/4);
		TileBase._STileOctCornerOfst = TileBase._STileOctWH_H * TileBase._STileOctCornerOfstNorm;
	}
	
	public override int affectedByChorusAmount{
		get { return _AffectedByChorusAmount; }
	}
	
	/// <summary>
	/// Clears the adjacency-damage flag and the chorus counter that highlightGonnaExplode
	/// increments.
	/// </summary>
	public override void resetDamageStatus(){
		_TookAdjDamage = false;
		_AffectedByChorusAmount = 0;
	}
	
	public override bool InChain{
		get { return _MyChain != null; }
	}

	public bool touched{
		get { return _Touched; }
	}	

	public override bool wantsToBeTouched
	{
		get { return _WantsToBeTouched; }
	}	
	
	public Vector3 localPosition{
		get { return _Graphics.transform.localPosition; }
		set { _Graphics.transform.localPosition = value; }
	}

	public Vector3 position{
		get { return _Graphics.transform.position; }
		set { _Graphics.transform.position = value; }
	}

	public Vector3 scale{
		set { _Graphics.currentAnim.transform.localScale = value;}
	}
	
	public int points{
		get { return _Points; }
		set { _Points = value; }
	}

	public string name{
		get { return _Graphics.name; }
		set { _Graphics.name = value; }
	}
	
	
	public Tile(){
	}	
	
	public Tile( int color ){
		// Each tile made with this constructor instantiates its own graphics copy from the prefab
		// and links it back; the parameterless constructor leaves _Graphics null.
		_Graphics = (UnityEngine.Object.Instantiate(GameModeAssets.@get().tilePrefab) as TileGraphics);
		_Graphics.setTile(this);
	}
	
	/// <summary>
	/// revive runs before base.init, so leftover state from a pooled tile is wiped before the new
	/// position and bits are set. The drop position then starts at the grid cell, and
	/// highlightGonnaExplode(false) zeroes the chorus counter and sets the normal scale.
	/// </summary>
	public override void init( int x, int y, int color, int specialType, int [] healths = null ) {
		revive();
		base.init (x, y, color, specialType, healths);
		setNonDropping();
		setColliderStatus();
		_DropPosX = x;
		_DropPosY = y;

		_GSensor = new GravitySensor(this, _Graphics);
		setGraphicsPos();
		_Graphics.reset();
		
		highlightGonnaExplode(false);
	}

	public override void setColliderStatus(){
		// Touch is refused whenever any untouchable special bit is set.
		_WantsToBeTouched = ! specialMatches(SPECIAL_MASK_UNTOUCHABLE);
	}

	public override void disableCollider(){
		_WantsToBeTouched = false;
	}

	public void reduceTimer(){

	}
	
	/// <summary>
	/// Lowers health for this collection type and then branches. If nothing survives, it plays the
	/// right removal animation and reports background, special and colour objectives. If something
	/// survives, it reports only the special layers that were just stripped. Either way the chorus
	/// swell and queued delays are cleared.
	/// </summary>
	public virtual void collect( int collectType, Chain chain, float delay ){

		if(collectType == 1){ //chorus
			AudioManager.markChorusCollected();
		}

		// This holds the special bits as they were before reduceHealth, so both branches below can
		// compare old and new layers.
		int oldHealth = _SpecialBits;
		
		reduceHealth(chain, collectType);
		
		// update new status
		if(getHealth() == 0){
			// exterminated

			//exceptions for judging as collected
			bool couldBeCollected = false;
			// A delivery piece counts as collected only for collect type 2; any other type leaves
			// couldBeCollected false and falls into the log branch.
			if((oldHealth & SPECIAL_BITS_DELIVER) != 0){if(collectType == 2){
					setAnimState(Tile.ANIM_COLLECTED, delay);
					couldBeCollected = true;
				}
			}else{
				if((oldHealth & SPECIAL_BITS_ICE) != 0){
					setAnimState(Tile.ANIM_ICE_BREAK_DESTROYED, delay);
				}else{
					setAnimState(Tile.ANIM_COLLECTED, delay);
				}
				couldBeCollected = true;
			}

	        if (couldBeCollected)
	        {
	            if (_IsNewBomb && TutorialManager.delayChorusSFX())
	            {
	                AudioManager.sendSFXChorus();
	            }

				_Graphics.shakeAllowed = false;
				_TilesCollectedDirty = true;
				_CollectedByType = collectType;

				int chorusWorth = getObjectiveWorth();
				// If collection also used up the cell background, a TileCollect event goes out
				// with the background type and world position, and the background objective gets a
				// count of 1.
				if(_CurrentCellBG != null ){	// got a cell with bg
					int bgType = _CurrentCellBG.collectedOver();	// did it collected the bg in it?
					if(bgType != 0){	// yes
						_BaseEvent = new BaseEvent("TileCollect", null, null);
						_BaseEvent.bgType = bgType;
						_BaseEvent.pos = position;
						GeneralManager.instance.dispatch(_BaseEvent);

						GameScoreManager.objectiveSpecialRemoved(null, bgType, collectType, 1);
					}
				}

                // stole SPECIAL_BITS_HAPPEE since that combines 1) special bits with 2) color bits
                // by doing this, both color & bit tile removal done here, reducing code clutter @ GameManager
                if (_SpecialBits > 0) {
                    GameScoreManager.objectiveSpecialRemoved(this, _SpecialBits, collectType, chorusWorth);
                }
				if(_ColorBits > 0){
					if(_SpecialBits == 0){	// pure color bits
                        GameScoreManager.objectiveNormalRemoved(this, _ColorBits, collectType, chorusWorth);
					}else if(_SpecialBits == SPECIAL_BITS_HAPPEE && isNormalSingleColor(_ActsAsColorBits)){ // has SPECIAL_BITS_HAPPEE happee
                        GameScoreManager.objectiveNormalRemoved(this, _ActsAsColorBits, collectType, chorusWorth);
					}
				}
				
			}else{
                UnityEngine.Debug.Log("no more special ?");
				// should not be
			}
		}else{
			// status changed, not exterminated
			int oldestState = ~_SpecialBits & oldHealth;
			if(oldestState > 0){
				int amount = 1;
				GameScoreManager.objectiveSpecialRemoved(this, oldestState, collectType, amount);
				_TileDirty = true;
			}
			resetToStatic();

			if((oldHealth & SPECIAL_BITS_ICE) != 0){
				setAnimState(Tile.ANIM_ICE_BREAK, delay);
			}
		}

		_ChorusSwellScale = 1;
		_ChorusDelays.Clear();
	}

	/// <summary>
	/// A flea tile is worth 0 and an ice tile 1. Otherwise worth is 1, doubled when super, times
	/// the background multiplier; a super tile on a ×3 background is worth 6.
	/// </summary>
	public int getObjectiveWorth() {
		int chorusWorth = 1;

		if((_SpecialBits & SPECIAL_BITS_FLEA) > 0)
			return 0;
		
		if((_SpecialBits & SPECIAL_BITS_ICE) > 0)
			return 1;
		
		if(_Super){
			chorusWorth *= 2;
		}
		
		if(_CurrentCellBG != null){
			chorusWorth *= _CurrentCellBG.collectMultiplier;
		}
		return chorusWorth;
	}

    /// <summary>
    /// Same as getObjectiveWorth but with no flea case, so a flea tile still counts 1 or more.
    /// </summary>
    public int getChorusWorth() {
        int chorusWorth = 1;

        if ((_SpecialBits & SPECIAL_BITS_ICE) > 0)
            return 1;

        if (_Super) {
            chorusWorth *= 2;
        }

        if (_CurrentCellBG != null) {
            chorusWorth *= _CurrentCellBG.collectMultiplier;
        }
        return chorusWorth;
    }

	// consistent with getObjectiveWorth which is used on collection, but excludes effects of the background when its going to disappear anyway
	public int getObjectiveWorthAppearance(ref bool bgBasedEffect) {	
		int chorusWorth = 1;
		
		if((_SpecialBits & SPECIAL_BITS_FLEA) > 0)
			return 0;
		
		if((_SpecialBits & SPECIAL_BITS_ICE) > 0)
			return 1;

		if(_CurrentCellBG != null){
			bgBasedEffect |= _CurrentCellBG.collectMultiplier > 1;
 			chorusWorth *= _CurrentCellBG.collectMultiplier;
		}
		if(_AppearSuper){
			bgBasedEffect = false;
			chorusWorth *= 2;
		}
		return chorusWorth;
	}

	public void sendCollectEvent(){
		_BaseEvent = new BaseEvent("TileCollect", null, null);
		_BaseEvent.tile = this;
		_BaseEvent.pos = _Graphics.transform.position;
		GeneralManager.instance.dispatch(_BaseEvent);
	}

	/// <summary>
	/// After the base lowers health, checkSpecialBits strips any layer whose health has reached
	/// zero.
	/// </summary>
	public override void reduceHealth(Chain chain, int type){
		base.reduceHealth(chain, type);

		checkSpecialBits( type );
	}

	
	public override void changeColor(int colorBits, int specialType, int bits = int.MaxValue){
		base.changeColor(colorBits, specialType, bits);
		_TileDirty = true;
	}

    public void giveFleas(){
        // The int.MaxValue mask is passed to base.changeColor along with the existing colour and
        // the flea bit added to the special bits.
        changeColor(_ColorBits,  _SpecialBits | SPECIAL_BITS_FLEA, int.MaxValue);
        _Graphics.playQueenColorChangeParticles();
        AudioManager.sendSFXGiveFleas();
    }

    public override void changeSpecial(int specialType){
		base.changeSpecial(specialType);
		setColliderStatus();
		highlightGonnaExplode(specialMatches(SPECIAL_BITS_DELIVER));
		_TileDirty = true;
	}

	public bool isEmptyIce(){
		// Both comparisons run and are combined with a non-short-circuit &: the tile is true only
		// when ice is its sole special bit and it has no colour.
		return SPECIAL_BITS_ICE == _SpecialBits & _ColorBits == 0;
	}
	
	/// <summary>
	/// _Healths[0] holds the ice health and _Healths[1] the sleepee health. Ice on an empty-ice
	/// tile is not stripped here, and any change marks the tile dirty.
	/// </summary>
	private bool checkSpecialBits( int collectType ){
		bool changedSomething = false;
		if(specialMatches(SPECIAL_BITS_ICE) && !isEmptyIce()){
			if(_Healths[0] <= 0){
				removeSpecial(SPECIAL_BITS_ICE);
				changedSomething = true;
			}
		}

		if(specialMatches(SPECIAL_BITS_SLEEPEE) && _Healths[1] <= 0){
			removeSpecial(SPECIAL_BITS_SLEEPEE);
            AudioManager.setMusicCollectState(0.4f, false);
			changedSomething = true;
		}
		_TileDirty |= changedSomething;
		return changedSomething;
	}

	/// <summary>
	/// Zeroes every health slot, then strips the matching layers at once; with no health array it
	/// does nothing.
	/// </summary>
	public void depleteHealth(int collectType){
		if(_Healths != null){
			for(int i=0; i<_Healths.Length; i++){
				_Healths[i] = 0;
			}
			checkSpecialBits(collectType);
		}
	}

	public override void revive(){
		_DelayTimer = 0f;
		_Points = 0;
		_TookAdjDamage = false;
		_AffectedByChorusAmount = 0;
		
		// animating
		_CollectingComplete = false;
		_State = Tile.ANIM_NONE;
		_AnimTimer = 0;
		_DelayTimer = 0;

		_SpecialBits = 0;

		// Each revive gets a fresh delay list; collect and update rely on it being non-null.
		_ChorusDelays = new List<float>();
        _ChorusSwellScale = 1f;
		_Graphics.transform.localScale = Vector3.one;
		_Graphics.transform.rotation = Quaternion.identity;
		_TileDirty = true;
		_Super = false;
		_AppearSuper = false;
		_MyChain = null;
		_Touched = false;
		_CurrentCellBG = null;
        _Graphics.setLayer(0);
	}

	public bool isDropping(){
		// A hint bounce counts as dropping, since it uses the same drop position fields.
		return _State == Tile.ANIM_DROPPING || _State == Tile.ANIM_HINT_BOUNCE;
	}

	public virtual void markAsNewBomb(){
		_IsNewBomb = true;
		_Graphics.updateSpecialIcon();
	}

    public void unMarkAsNewBomb() {
        _IsNewBomb = false;
        _Graphics.updateSpecialIcon();
    }

    public void updateSpecialIcon() {
        _Graphics.updateSpecialIcon();
    }

	public virtual void setInChain( Chain chain ){
        // Only happee tiles take the chain's colour, so they count as that colour while chained;
        // leaving the chain sets it back to 0.
        if (specialMatches(SPECIAL_BITS_HAPPEE)) {
            if (chain != null) {
                _ActsAsColorBits = chain.getChainColor();
            } else {
                _ActsAsColorBits = 0;
            }
        }
		_MyChain = chain;
        _Graphics.setInChain(chain);
		setHighlightAnimState();
	}

	/// <summary>
	/// The returned numbers are graphics state ids that setHighlightAnimState passes to
	/// changeState; the grand-finale check takes priority over the sleepee states.
	/// </summary>
	public int getStaticAnimState(){
		if((TutorialManager.allowGrandFinale() && GameManager.instance != null && GameManager.instance.game != null && GameManager.instance.game.grandeBannerShown)) {
			return 15;
		} else if((_SpecialBits & SPECIAL_BITS_SLEEPEE) != 0){
            if (getHealth() == 1) {
                return ANIM_REMOVE_FLEAS;
            } else {
                return 3;
            }
		}else{
			return 0;
		}
	}

	public bool readyForDestruction(){
		return _CollectingComplete;
	}

	public Vector2 getCorrectGraphicsPos(){
		return getGraphicsPos(_PosX, _PosY);
	}

    public Vector2 getWorldPos() {
        return (Vector2)_Graphics.transform.position;
    }

	public virtual Vector2 getLinePos(){
		// adjust
		return getGraphicsPos(_PosX, _PosY);
	}

	public virtual Vector2 getGraphicsPos(float x, float y){
		return getGraphicsPosStatic(x, y);
	}

    public virtual Vector3 getGraphicsPos3(float x, float y) {
        return (Vector3)getGraphicsPosStatic(x, y);
    }

	public static Vector2 getGraphicsPosStatic(float x, float y){
		// Returns the cell centre in local units with 186 per cell; cell (2, 0) maps to (465, 93).
		return new Vector2((x + 0.5f) * 186f, (y + 0.5f) * 186f);
	}
    
    public static Vector3 getGraphicsPos3Static(float x, float y) {
		return new Vector3((x + 0.5f) * 186f, (y + 0.5f) * 186f, 0);
    }

    protected virtual void setGraphicsPos(){
		_Graphics.transform.localPosition = getCorrectGraphicsPos();
	}
	
	/// <summary>
	/// Leaves the chain and clears the new-bomb mark, refreshing the special icon.
	/// </summary>
	public override void resetToStatic(){
		setInChain(null);
		unMarkAsNewBomb();
	}

	public bool isMovable(){
		return true;
	}

	public int getChainingState(){
		return _ChainingState;
	}
	
	/// <summary>
	/// Arms a state: sets the delay, clears _ActionStarted so actionStarted fires again, and loads
	/// the state's timer or motion. Every state except COLLECTED and SHUFFLE first resets the tile
	/// to static, taking it out of its chain.
	/// </summary>
	public void setAnimState( int val, float delay = 0 ){
		_DelayTimer = delay;
		_State = val;
		_ActionStarted = false;
		if(val != ANIM_COLLECTED && val != ANIM_SHUFFLE){
			resetToStatic();
		}
		switch(_State){
			case ANIM_DIE:
			_AnimTimer = ANIM_TIME_COLLECT;

			break;
			
			case ANIM_ICE_BREAK:
			_AnimTimer = ANIM_TIME_COLLECT;
				break;

            case ANIM_HINT_BOUNCE:
                _DropPosX = _PosX;
                _DropPosY = _PosY;
                // The bounce starts from the tile's own cell with negative speed, so the drop
                // position first rises.
                _GSensor.startAndSetDroppingState(false);
                _Speed.y = DROP_HINT_SPEED;
            break;

			case ANIM_ICE_BREAK_DESTROYED:
			_AnimTimer = ANIM_TIME_COLLECT;
			break;

			case ANIM_COLLECTED:
			_AnimTimer = ANIM_TIME_COLLECT;
			break;
			
			case ANIM_REMOVE_FLEAS:
            _AnimTimer = ANIM_TIME_FLEA;
            // Cleared here and set again when the flea timer runs out in update.
            _TileDirty = false;
            break;

			case ANIM_QUEEN_CHANGE_TYPE:
			_AnimTimer = ANIM_TIME_CREATE;
			break;

			case ANIM_SHUFFLE:
			_ShuffleTween = new Tweener();
			// The tween runs from wherever the graphics sit now to the tile's correct cell over
			// 1.5 s; update reads its progression each frame.
			_ShuffleTween.easeFromTo(_Graphics.transform.localPosition, getCorrectGraphicsPos(), ANIM_TIME_SHUFFLE, Easing.CircEaseInOut, null);
			_Graphics.updateSpecialIcon();
			break;

			case ANIM_EXPLODE:
			_AnimTimer = ANIM_TIME_EXPLODE;
			break;
		}
	}

	/// <summary>
	/// Ice tiles stay at 1. With no swell, appear-super gives 0.85 × 1.25 = 1.0625 and normal gives
	/// 0.85.
	/// </summary>
	public float getNormalScale(){
        if ((_SpecialBits & SPECIAL_BITS_ICE) != 0)
            return 1;
        if(_AppearSuper)
		    return _ChorusSwellScale * CENTERPIVOT_DEFAULT_SCALE * CENTERPIVOT_SUPER_UPSCALE;
		return _ChorusSwellScale * CENTERPIVOT_DEFAULT_SCALE;
	}
	
	/// <summary>
	/// Keyed on _Super rather than _AppearSuper; with no swell this gives 0.92 × 1.25 = 1.15, or
	/// 0.92.
	/// </summary>
	public float getChainScale(){
		if(_Super){
			return _ChorusSwellScale * CENTERPIVOT_CHAIN_SCALE * CENTERPIVOT_SUPER_UPSCALE;
		}
		return _ChorusSwellScale * CENTERPIVOT_CHAIN_SCALE;
	}
	
	public virtual void updateGraphics( bool force = false ){
		// Before actionStarted has run, only a forced call refreshes graphics, so a delayed state
		// does not show early.
		if(_ActionStarted || force){
			_Graphics.setScaleCenterPivot(getNormalScale());
			_Graphics.updateGraphics();
			_TileDirty = false;
		}
	}

	public void setNonDropping(){
		_DropStep = _DropStepMax = 0;
	}

	/// <summary>
	/// Places the graphics at the start cell and opens a waypoint list of gridHeight slots with the
	/// start in slot 0. The speed starts straight down at DROP_START_SPEED.
	/// </summary>
	public override void markDropStartPos (int startX, int startY, int gridHeight)
	{
        _Graphics.transform.localPosition = getGraphicsPos(startX, startY);
        _DropStep = _DropStepMax =1;
		_DropYs = new int[gridHeight];
		_DropYs[0] = startY;
		_DropPosY = startY;

		_DropXs = new int[gridHeight];
		_DropXs[0] = startX;
		_DropPosX = startX;

		_Speed.x = 0;
		_Speed.y = DROP_START_SPEED;
	}

	public void setDropAnim(int nrOnThisRow){
		setAnimState(ANIM_DROPPING);
	}

	/// <summary>
	/// The first instruction sets the current target and speeds and starts the gravity sensor.
	/// Later ones append a waypoint, but a purely vertical run is merged: if the last two waypoints
	/// share x with the new one, only the last y is moved. For start (2,8) and instructions (2,7),
	/// (2,6), (2,5), slot 1 ends as (2,5) and _DropStepMax stays 2. Slots 1 to gridHeight−1 can
	/// hold waypoints.
	/// </summary>
	public void setDropIstruction(int x, int y){
		if(_DropStepMax == 1){
			_DropTargetX = x;
			_DropTargetY = y;
			setBounceSpeeds();
			_GSensor.startAndSetDroppingState(true);
		}
		if(_DropStepMax > 1 && _DropXs[_DropStepMax-1] == x && _DropXs[_DropStepMax-2] == x){
			_DropYs[_DropStepMax-1] = y;
		}else{
			_DropYs[_DropStepMax] = y;
			_DropXs[_DropStepMax++] = x;
		}
	}

	private void setBounceSpeeds(){
		// Moving sideways uses 7.07 on each axis toward the target column; moving straight down
		// uses 10 on y only.
		if(_DropPosX < _DropTargetX){
			_Speed.y = DIAG_SPEED*DROP_START_SPEED;
			_Speed.x = _Speed.y;
		}else if(_DropPosX > _DropTargetX){
			_Speed.y = DIAG_SPEED*DROP_START_SPEED;
			_Speed.x = -_Speed.y;
		}else{
			_Speed.y = DROP_START_SPEED;
			_Speed.x = 0;
		}
	}

	/// <summary>
	/// Y decreases toward the target. Passing the target row snaps both coordinates, loads the next
	/// waypoint and resets speeds for it. Arrival is judged on Y only; X steps toward the target
	/// and is clamped when it would overshoot. Speed grows by 0.1 per second each step.
	/// </summary>
	private void updateDropping(float dt){
		if(_DropStep <= _DropStepMax){
			float oldY = _DropPosY;
			_DropPosY -= _Speed.y * dt;
			float dy = (_DropPosY-_DropTargetY);
			if(dy < 0){
				_DropPosY = _DropTargetY;
				_DropPosX = _DropTargetX;

				_DropTargetX = _DropXs[_DropStep];
				_DropTargetY = _DropYs[_DropStep];

				_DropStep++;
				// the same as setDropIstruction
				if(_DropStep <= _DropStepMax){
					setBounceSpeeds();
				}
			}else{

				if(_DropTargetX != _DropPosX ){
					float startDx = _DropTargetX-_DropPosX;
					_DropPosX += _Speed.x * dt;
					float restDx = _DropTargetX-_DropPosX;
					// A product of zero or below means this step reached or crossed the target
					// column.
					if(restDx * startDx <= 0 ){
						_DropPosX = _DropTargetX;
					}
				}else{
					// Each time a straight fall enters a new row, a vacant tile in that cell gets
					// its graphics state changed.
					if((int) oldY != (int) _DropPosY){
						Tile tileAtBitPos = GameManager.instance.game.getGrid().getNonEmptyTile((int)_DropPosX, (int)_DropPosY);
						if(tileAtBitPos != null && tileAtBitPos.specialMatches(TileBase.SPECIAL_BITS_VACANT)){
							tileAtBitPos._Graphics.currentAnim.changeState(5);
						}
					}
				}

				_Speed.y += dt * DROP_ACCELERATION;
			}
		}else{
			// delivery item reached the bottom
			if(specialMatches(TileBase.SPECIAL_BITS_DELIVER) && getY() == 0){
				AudioManager.sendSFXDeliveryItemHit();
			}
			setNonDropping();
			_State = ANIM_NONE;
		}
	}

	private void updateHintBounceDropping(float dt){
		// Speed starts at −3.5 and grows by 14 per second, so the tile rises about 0.44 cells in
		// 0.25 s. It is back at its cell near 0.5 s, where it snaps and ends the bounce.
		if(_DropPosY >= _PosY){
			_DropPosY -= _Speed.y * dt;
			float dy = (_DropPosY-_PosY);
			if(dy < 0){
				_DropPosY = _PosY;
				_DropPosX = _PosX;
				_State = ANIM_NONE;
			}else{
				_Speed.y += dt * DROP_HINT_ACCELERATION;
			}
		}
    }

    public void doHintBounce(float delay) {
        setAnimState(ANIM_HINT_BOUNCE, delay);
    }

    public float getDropX() {
        return _DropPosX;
    }

    public float getDropY() {
        return _DropPosY;
    }

	public virtual bool update(){
        // Queued delays are measured from the first addChorusDelay. Each consumed delay (negative
        // counts as 0) sets the swell to 1 + 2 × delay, so a 0.25 s entry, taken once more than
        // 0.25 s has passed, gives 1.5.
        if (_ChorusDelays.Count > 0) {
            float timeSinceChorus = Time.realtimeSinceStartup - _ChorusDelayStart;
            float firstDelay = _ChorusDelays[0];
            if (firstDelay < 0) {
                firstDelay = 0;
            }
            while (_ChorusDelays.Count > 0 && firstDelay < timeSinceChorus) {
                firstDelay = _ChorusDelays[0];
                if (firstDelay < 0) {
                    firstDelay = 0;
                }
                _ChorusSwellScale = 1 + firstDelay * 2;
                _ChorusDelays.RemoveAt(0);
            }
        }
        if (_ChorusSwellScale > 1f) {
            // Moves 20% of the remaining gap toward the chain scale each frame, so the swell eases
            // in rather than jumping.
            setScaleCenterPivot(Vector3.Lerp(_Graphics.transform.localScale, getChainScale() * Vector3.one, ANIM_TIME_COLLECT));
        }

        // The clamped dt is used only for drop and bounce motion; the animation timers below count
        // down with the raw Time.deltaTime.
        float dt = Time.deltaTime > MINIMUM_SIMU_DT ? MINIMUM_SIMU_DT : Time.deltaTime;
		
		if(_DelayTimer > 0){
			_DelayTimer -= Time.deltaTime;
			return true;
		}
		
		if(! _ActionStarted){
			actionStarted();
		}
		
		bool cont = false;
		switch(_State){
			case ANIM_DROPPING:
			updateDropping(dt);
			_Graphics.transform.localPosition = getGraphicsPos3(_DropPosX, _DropPosY);
			cont = true;
			break;

            case ANIM_HINT_BOUNCE:
                updateHintBounceDropping(dt);
                _Graphics.transform.localPosition = getGraphicsPos3(_DropPosX, _DropPosY);
                cont = true;
            break;

			case ANIM_JUST_SCORE:
			_State = ANIM_NONE;
				cont = true;
			break;

			case ANIM_SHUFFLE:
			_ShuffleTween.update(true);
			_Graphics.transform.localPosition = _ShuffleTween.progression;
			if(! _ShuffleTween.animating){
				_Graphics.transform.localPosition = getCorrectGraphicsPos();
				_State = ANIM_NONE;
				_DropPosX = _PosX;
				_DropPosY = _PosY;
				_GSensor.stop();
			}
			cont =  true;
			break;

			case ANIM_QUEEN_CHANGE_TYPE:
			_AnimTimer -= Time.deltaTime;
			if(_AnimTimer <= 0){
				_State = ANIM_NONE;
			}
			cont = true;
			break;

			case ANIM_EXPLODE:
			_AnimTimer -= Time.deltaTime;
			if(_AnimTimer <= 0){
                _CollectingComplete = true;
                _Graphics.setScaleCenterPivot(0);
				_State = ANIM_NONE;
                _Graphics.gameObject.SetActive(false);
			}
            cont = true;
			break;

			case ANIM_ICE_BREAK:
			_AnimTimer -= Time.deltaTime;
			if(_AnimTimer <= 0){
				_Graphics.setScaleCenterPivot(getNormalScale());
				_State = ANIM_NONE;
				_Graphics.gameObject.SetActive(true);
			}
			cont = true;
			break;

			// breaking ice entirely && gone
			case ANIM_ICE_BREAK_DESTROYED:
			_AnimTimer -= Time.deltaTime;
			if(_AnimTimer <= 0){
				_CollectingComplete = true;
				_Graphics.setScaleCenterPivot(getNormalScale());
				_State = ANIM_NONE;
				_Graphics.gameObject.SetActive(true);
			}
			cont = true;
			break;

			case ANIM_DIE:
			_AnimTimer -= Time.deltaTime;
			float scale = _AnimTimer/ANIM_TIME_COLLECT * CENTERPIVOT_DEFAULT_SCALE;
			_Graphics.setScaleCenterPivot(scale);
			if(_AnimTimer <= 0){
                _Graphics.setScaleCenterPivot(0);
				_State = ANIM_NONE;
				_Graphics.gameObject.SetActive(false);
			}
			cont = true;
			break;

			case ANIM_COLLECTED:
			_AnimTimer -= Time.deltaTime;
			_Graphics.hideAll();
			if(_AnimTimer <= 0){
				_Graphics.disableMatchParticle();
				_Graphics.setScaleCenterPivot(0);
				_State = ANIM_NONE;
				_CollectingComplete = true;
				_Graphics.gameObject.SetActive(false);
			}
			cont = true;
			break;

			case ANIM_CREATED:
			_AnimTimer -= Time.deltaTime;
			float createScale = 1 - _AnimTimer/ANIM_TIME_CREATE;
			_Graphics.setScaleCenterPivot(createScale);
			if(_AnimTimer <= 0){
				_State = ANIM_NONE;
				_Graphics.setScaleCenterPivot(getNormalScale());
			}
			cont = true;
			break;

			case ANIM_REMOVE_FLEAS:
			_AnimTimer -= Time.deltaTime;
			if(_AnimTimer <= 0){
				_State = ANIM_NONE;
				_TileDirty = true;
				_Graphics.setScaleCenterPivot(getNormalScale());
			}
			cont = true;
			break;

			case ANIM_NONE:
			default:
			cont = false;
			break;
		}

		// The gravity sensor follows the drop position unless the tile's special bits mark it as
		// non-dropping.
		if((_SpecialBits & SPECIAL_MASK_DOESNT_DROP) == 0 && _GSensor.running){
			_GSensor.update(_DropPosX, _DropPosY);
		}

		// True while the tile is still animating or waiting; false once it reaches ANIM_NONE or an
		// unknown state.
		return cont;
	}

	public void setScaleCenterPivot(float scale){
		_Graphics.setScaleCenterPivot(scale);
	}

	public void setScaleCenterPivot(Vector3 scale){
		_Graphics.setScaleCenterPivot(scale);
	}

	/// <summary>
	/// Runs once per setAnimState, on the first update after the delay. Pending points are shown
	/// and added to the score, then zeroed so they count only once.
	/// </summary>
	public void actionStarted(){
		
		if(_Points > 0){
			_Graphics.showScore(_Points);
			GameScoreManager.addScore(_Points);
			_Points = 0;
		}
		
		switch(_State){
        case ANIM_ICE_BREAK_DESTROYED:
                AudioManager.sendSFXIceCrack();
                _Graphics.playSpecialParticle(SPECIAL_BITS_ICE);
                break;

            case ANIM_ICE_BREAK:
                AudioManager.sendSFXIceCrack();
                _Graphics.playSpecialParticle(SPECIAL_BITS_ICE);
                _Graphics.updateGraphics();
                break;

            case ANIM_QUEEN_CHANGE_TYPE:
			_Graphics.playQueenColorChangeParticles();
			_Graphics.updateGraphics();
			break;

            case ANIM_COLLECTED:
			GameManager gmm = GameManager.instance;

			// delivery item
			if(specialMatches(SPECIAL_BITS_DELIVER)){
				sendCollectEvent();
				AudioManager.sendSFXDeliveryItem();
				AudioManager.sendSFXCollectSwoosh();
			}else{
				// objectve whatever
				if(	(gmm._ColorTileObjectivesActive & _ColorBits) != 0
					|| (gmm._SpecialTileObjectivesNotSatisfied & _SpecialBits) != 0 ||
					( gmm.game.bossTile != null && ((gmm.game.bossTile._ColorBits & _ColorBits)!= 0)) ){
					
					_Graphics.enableMatchParticle();
					sendCollectEvent();
					AudioManager.sendSFXCollectSwoosh();
				}else{
					AudioManager.sendSFXChirpeeRemoved();
                    TutorialManager.collectedWrongColour();
				}

				if(!InChain){
                    // color-only & happee types
					AudioManager.addToCollectedColors(getColorBits());
				}
			}

			// Particle choice, first match wins: a chorus collection, then a colour that is not an
			// active objective, then special bits not needed by objectives, then a happee whose
			// acting colour is not an active objective.
			if(_CollectedByType == 1){		// chorus ?
				_Graphics.playChorusCollectParticle();

			}else if((gmm._ColorTileObjectivesActive & _ColorBits) == 0){ // not a mere color objective ?
					_Graphics.playSpecialParticle(_ColorBits);
            }else if((gmm._SpecialTileObjectivesNeeded & _SpecialBits) == 0){ // not special
               _Graphics.playSpecialParticle(_SpecialBits);
            }else if(specialMatches(SPECIAL_BITS_HAPPEE)){ // happee color objective
				if((gmm._ColorTileObjectivesActive & _ActsAsColorBits) == 0){
					_Graphics.playSpecialParticle(_ActsAsColorBits);
				}
			}


			break;
            case ANIM_REMOVE_FLEAS:
            TileAnimBase anim = null;
            if (_Graphics.getActiveAnimByMask(SPECIAL_BITS_FLEA, out anim)) {
                anim.changeState(19);
            }
            break;
			case ANIM_EXPLODE:
			// The timer is reloaded here because setAnimState's value may have run down during a
			// delay.
			_AnimTimer = ANIM_TIME_EXPLODE;
				_Graphics.currentAnim.changeState(14);
			break;
		}
		
		_ActionStarted = true;
	}
	
	/// <summary>
	/// Each true call adds one to the chorus counter and grows the tile to chain scale; false
	/// zeroes the counter and restores normal scale. The chorus particle is left alone for
	/// delivery-only or super tiles.
	/// </summary>
	public virtual void highlightGonnaExplode( bool gonnaExplode ){
		if(_SpecialBits != SPECIAL_BITS_DELIVER && !_Super){
			_Graphics._InChorusParticle.gameObject.SetActive(gonnaExplode);
		}
		if(gonnaExplode){
			_AffectedByChorusAmount++;
			_Graphics.setScaleCenterPivot(getChainScale());
		}else{
			_AffectedByChorusAmount = 0;
			_Graphics.setScaleCenterPivot(getNormalScale());
		}
		
		setHighlightAnimState();
	}

	public void setActive( bool b ){
		if(_Graphics != null){
			_Graphics.gameObject.SetActive(b);
			// Enables the graphics component whether the object is being shown or hidden.
			_Graphics.enabled = true;
		}
	}

	public override string ToString(){
		return "pos " + new Vector2(getX(), getY()) + " type " + _ColorBits;
	}

	public void setParent(Transform parent){
		_Graphics.transform.parent = parent;
	}

	public override void destroy(){
		GameObject.Destroy(_Graphics.gameObject);
	}
	
	public void returnToPool(){
		TilePool.Instance.tryAddTile( this, true );
	}
	
	/// <summary>
	/// Touched or chorus-affected wins over chained, which wins over the static state from
	/// getStaticAnimState.
	/// </summary>
	public void setHighlightAnimState(){
		if(_Touched || _AffectedByChorusAmount > 0){
			_Graphics.currentAnim.changeState(7);
		}else if(_MyChain != null){	// chained
			_Graphics.currentAnim.changeState(4);
		}else{
			_Graphics.currentAnim.changeState(getStaticAnimState());
		}
	}
		
	public void setTouched( bool b ){
		if(b != _Touched){
			_Touched = b;
		}
		setHighlightAnimState();

		_Graphics.setTouched(b);
        
	}

	public static bool isNormalSingleColor(int color) {
        return color == COLOR_BITS_GREEN || color == COLOR_BITS_RED || color == COLOR_BITS_YELLOW || color == COLOR_BITS_BLUE || color == COLOR_BITS_PURPLE;
	}

	public static bool checkAndResetTilesCollected(){
		// Read and clear in one call, so only the first caller after a collection sees true.
		bool tilesCollected = _TilesCollectedDirty;
		_TilesCollectedDirty = false;
		return tilesCollected;
	}

    /// <summary>
    /// _Super is set at once so worth and chain scale apply straight away, while Unity's Invoke
    /// calls the graphics' makeSuper method after the delay; _AppearSuper is not set here.
    /// </summary>
    public void makeSuper(float delay) {
        _Super = true;
        _Graphics.Invoke("makeSuper", delay);
    }

    /// <summary>
    /// Sets both flags and refreshes scale and graphics at once, so both worth and appearance
    /// change together.
    /// </summary>
    public void makeSuper() {
        _AppearSuper = true;
        _Super = true;
        _Graphics.setScaleCenterPivot(getNormalScale());
        _Graphics.updateGraphics();
    }

    public void makeSuper(bool isSuper) {
        _AppearSuper = isSuper;
        _Super = isSuper;
        _Graphics.setScaleCenterPivot(getNormalScale());
        _Graphics.updateGraphics();
    }

	public override void setDim( bool isDimmed ){
        if (_Graphics != null) {
            if (isDimmed) {
                _Graphics.currentAnim.dim();
            } else {
                _Graphics.currentAnim.unDim();
            }
        }
	}

    public override void setCurrentBG(GridCellBG bg) {
        // Landing on magic dust strips fleas without the animation, before the base stores the
        // background.
        if (bg != null && bg.type == TileBase.BG_BITS_MAGIC_DUST && specialMatches(TileBase.SPECIAL_BITS_FLEA)) {
            removeFleas(false);
        }
        base.setCurrentBG(bg);
	}

    /// <summary>
    /// The flea sound plays whether or not the removal is animated; with animation, the flea
    /// graphics change in actionStarted.
    /// </summary>
    public void removeFleas(bool animate){
        removeSpecial(SPECIAL_BITS_FLEA);

        if (animate) {
            setAnimState(ANIM_REMOVE_FLEAS);
        }
        AudioManager.sendSFXRemoveFleas();
    }
}
