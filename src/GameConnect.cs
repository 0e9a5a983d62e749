/*
 * Runs one level of a tile-connecting game as a state machine held in _GameState. Touch input in
 * the connect state grows a Chain of neighbouring tiles. On release, changeState walks the turn
 * through collection, chorus explosions, refills, superify, bottom-row deliverable removal,
 * infection and boss abilities, then back to connect. The per-frame update advances tile
 * animations through preHandleTiles and, in most states, moves on only once no tile is still
 * animating. changeState does each state's entry work and sometimes chains straight into another
 * state. Boosters use their own states and rejoin the turn at the refill and deliverable steps.
 */
using System.Collections.Generic;
using com.valnoza.config.generated;
using UnityEngine;

public class GameConnect : GameBase
{
    private const bool DEBUG_TOUCH = false;
    /// <summary>
    /// Stagger between hint bounces: showHint starts tile i of the hint chain after i * 0.2
    /// seconds, so a four-tile hint has its last bounce start at 0.6 seconds.
    /// </summary>
    private const float HINT_BOUNCE_INTERVAL = 0.2f;
    /// <summary>
    /// Seconds of idle time in the connect state, with no chain in progress, before update calls
    /// showHint. showHint and every changeState reset the timer, so the hint repeats every five
    /// seconds while the player waits.
    /// </summary>
    private const float HINT_DELAY = 5f;

    /// <summary>
    /// Interval in seconds used by handleIdleSounds to advance _LastInterval while a touch is held
    /// and a chain exists; SFX_IDLE_SOUND_LAUNCH_TIME plays the same role when no touch is active.
    /// </summary>
    private const float UPDATE_INTERVAL = 3f;

    private const float SHUFFLE_DELAY = 1f;

    public const int CHORUS_LIMIT = 6;
    public const int CHORUS_SUPER_LIMIT = 10;
    public const int CHAIN_MIN_LIMIT = 3;

    /// <summary>
    /// Chorus collection delay for chain tile i is (log2(i + 1.4) - 0.5) * 0.2 seconds, so delays
    /// grow ever more slowly along the chain: i = 0 gives about -0.003, i = 1 about 0.153 and i = 6
    /// about 0.478.
    /// </summary>
    private const float CHORUS_INV_ACCELERATION = 1.4f;
    private const float CHORUS_OFFSET = -0.5f;
    private const float CHORUS_LENGTH_MULTP = 0.2f;

    /// <summary>
    /// For a chain without a chorus, tile i is collected after i * 0.1 seconds, so the fifth tile
    /// of a five-tile chain starts at 0.4 seconds.
    /// </summary>
    private const float CHAIN_DELAY_PER_TILE = 0.1f;
    /// <summary>
    /// Per-step explosion delay: a victim at Manhattan distance d from its chorus source is
    /// collected d * 0.05 seconds after the source's extra delay.
    /// </summary>
    private const float EXPLOSION_DISTANCE_DELAY = 0.05f;


    private const float SFX_IDLE_SOUND_LAUNCH_TIME = 10;

    /// <summary>
    /// Starting value of _CurrentAudioGameState. It is also the levelProgress value for all goals
    /// met, which calculateDynamicMusicChange checks while no turn yet counts towards music
    /// progress.
    /// </summary>
    private const float NEUTRAL_AUDIO_GAME_STATE = 1f;

    private const float NEUTRAL_AUDIO_PROGRESS = 0f;

    /// <summary>
    /// Lower bound on the highlight pool size in createHighLightGraphics; also passed to the
    /// tutorial when the grande finale starts.
    /// </summary>
    private const int MINIMUM_CHORUS = 16;

    /// <summary>
    /// Turn phases. Most states only wait in update for tile animations to finish before moving on;
    /// the entry work for each state is done in changeState.
    /// </summary>
    public enum GameState
    {
        STATE_INITIALIZING = 0,
        STATE_CONNECT,
        STATE_HANDLE_CONNECTED,
        STATE_HANDLE_SUPERIFY,
        STATE_REFILL_AFTER_CHAIN,
        STATE_HANDLE_CHORUS,
        STATE_ANIMATE_CHORUS,
        STATE_REFILL_AFTER_CHORUS,
        STATE_TAP_REMOVE,
        STATE_REMOVE_DELIVERABLES,
        STATE_REFILL_AFTER_DELIVERABLES,
        STATE_BOSS_ABILITIES_CHECK,
        STATE_BOSS_ABILITIES_DO,
        STATE_REFILL_BEFORE_NEW_ROUND,
        STATE_INFECT,
        STATE_GAME_OVER,
        STATE_USING_CONSUMABLE,
        STATE_REFILL_AFTER_CONSUMABLE,
        STATE_GRANDE_FINALE_BANNER,
        STATE_OUT_OF_MOVES_LOSING,
        STATE_SHUFFLE,
        STATE_GRANDE_FINALE_CHORUS,
    }

    /// <summary>
    /// Grid cell under the latest touch. getTileAt writes it on every touch, even outside the grid,
    /// and boosters read it on touch end.
    /// </summary>
    private GridPos _LastTouchPos = new GridPos();
    private SpriteRenderer[] _DebugSprites;
    private int _DebugNodes;

    /// <summary>
    /// Seconds spent idle in the connect state; compared with HINT_DELAY.
    /// </summary>
    private float _HintTimer;
    /// <summary>
    /// Chain shown by showHint, picked from the grid each time the connect state is entered.
    /// </summary>
    private List<Tile> _HintChain;

    private float _CheatDragStartY;

    /// <summary>
    /// Current phase. Change it only through changeState, so that input enabling, the hint reset
    /// and the entry work all happen.
    /// </summary>
    private GameState _GameState;

    /// <summary>
    /// The chain being dragged. It stays set after a legal release so the resolution states can
    /// read it. It is cleared on entry to the connect state or when a drag is discarded.
    /// </summary>
    private Chain _CurrentChain;
    /// <summary>
    /// Position where the turn's score animation is shown: the chain's last tile, or the first
    /// random bomb in the grande finale.
    /// </summary>
    private Vector3 _LastChainEndPos;

    private List<GridPos> _ChorusTiles;

    /// <summary>
    /// True from the first touch Began seen in the connect state until touch Ended or a focus
    /// change. A Moved event only starts or extends a chain while it is set.
    /// </summary>
    public bool _StartedTouch;
    public bool _CameFromMap;
    /// <summary>
    /// Tile under the finger at the last processed event. Chain logic only runs when the finger
    /// enters a different tile, so staying in one cell adds nothing twice.
    /// </summary>
    private Tile _LastHitTile;

    /// <summary>
    /// Tiles marked as new bombs. They are gathered on entry to STATE_HANDLE_CHORUS and exploded on
    /// entry to STATE_ANIMATE_CHORUS.
    /// </summary>
    private List<Tile> _ChorusSources;
    private List<Tile> _ShufflingTiles;

    public bool _IsGameEnded;

    public bool _IsGrandeBannerShown;
    public bool _AllowGrandeFinaleMusic;

    private float _CurrentAudioGameState = NEUTRAL_AUDIO_GAME_STATE;

    private float _TimeNow;
    private float _LastInterval;

    /// <summary>
    /// Frame countdown after an orientation change. When it reaches zero, update recomputes the
    /// touch geometry and then parks the counter at -1, the idle value.
    /// </summary>
    private int _UpdatesToTouchVarUpdate = -1;

    /// <summary>
    /// Set on touch Began only in debug builds and cleared on touch Ended; handleIdleSounds chooses
    /// its interval by it.
    /// </summary>
    private bool _IsTouchStarted;

    private bool _AlwaysSuperChorus;

    private List<ConsumableButtonGame> _ConsuButtons;
    private BoosterBottomPanel _BoosterPanel;

    public bool grandeBannerShown
    {
        get => _IsGrandeBannerShown;
    }

    public bool alwaysSuperChorus
    {
        get => _AlwaysSuperChorus;
        set => _AlwaysSuperChorus = value;
    }

    public BoosterBottomPanel boosterPanel
    {
        get => _BoosterPanel;
    }

    public float levelTurnsLeftValue;

    private float _CurrentAudioLevelProgress = NEUTRAL_AUDIO_PROGRESS;


    private InGameView _InGameView;
    public InGameView inGameView
    {
        get => _InGameView;
    }

    private ConnectLine _Line;

    private GameObject _GrandeFinaleBGParticle;

    protected ConsumablePointer _ConsumablePointer;

    /// <summary>
    /// Booster currently being aimed or applied. It is non-null only during STATE_USING_CONSUMABLE,
    /// before a successful apply or a cancel.
    /// </summary>
    private ConsumableItem _ActiveConsu;
    /// <summary>
    /// Applied boosters with a duration. handleOldConsus ticks them at the start of a normal turn
    /// and drops those whose newTurn returns true.
    /// </summary>
    private List<ConsumableItem> _UsedConsus;
    /// <summary>
    /// Queue of pre-game boosters still waiting to show their highlights. update moves them one by
    /// one into _HighlightingBooster as each highlight finishes.
    /// </summary>
    private List<PreGameConsumable> _UsedPreGameConsus;
    private PreGameConsumable _HighlightingBooster;

    /// <summary>
    /// Set when a booster is applied or cancelled. It makes the deliverable step return straight to
    /// the connect state, skipping infection, boss abilities, the new-round refill and the
    /// old-booster tick for that pass.
    /// </summary>
    private bool _InConsumableFlow;
    /// <summary>
    /// True from the start of a shuffle until update has moved back to the connect state; it stops
    /// handleOldConsus on that re-entry.
    /// </summary>
    private bool _InShuffleFlow;

    /// <summary>
    /// Cell the booster pointer points at, kept so the pointer can be placed again after an
    /// orientation change.
    /// </summary>
    private GridPos _SelectedConsuTarget;

    private GameObject _BossBGDecos;

    /// <summary>
    /// Touch geometry in screen pixels, set by initTouchVars: the bottom-left corner of cell (0,0),
    /// the cell step in x and y, and the half steps.
    /// </summary>
    public static float _SBotX;
    public static float _SBotY;
    public static float _SDifX;
    public static float _SDifY;
    public static float _SDifX_H;
    public static float _SDifY_H;

    /// <summary>
    /// Per-column count of new tiles spawned in the current refill, so each new tile in a column
    /// starts one row higher above the grid than the one before.
    /// </summary>
    private byte[] _TileStacks;
    private int _DropStep;
    /// <summary>
    /// Result of the last straight or diagonal drop pass; dropTiles loops on it.
    /// </summary>
    private bool _DroppingTilesFound = true;
    /// <summary>
    /// Flipped on each diagonal pass, so a tile with free cells on both sides at equal distance
    /// from the centre column alternates sides.
    /// </summary>
    private bool _TieBreakerDir;

    /// <summary>
    /// Tiles newly spawned by the current refill. The objective and drop-rate corrections only ever
    /// recolour or respecial these.
    /// </summary>
    private List<Tile> _NewDroppers;

    /// <summary>
    /// Boss damage that the current chain or a given target list would deal, rebuilt from zero by
    /// either updatePrediction overload.
    /// </summary>
    public int _PredictDamage;

    /// <summary>
    /// Superify icons waiting for targets. makeRandomSupers creates them after a chain and
    /// setSuperifyTargets hands them to tiles.
    /// </summary>
    private List<SuperifyIcon> _SuperifyIcons;

    /// <summary>
    /// Pool of highlight objects parented to the grid. It only grows and is reused by both paint
    /// methods.
    /// </summary>
    private List<ChorusHighlight> _Highlights;

    /// <summary>
    /// Starts from the map unless the post-game popup has asked to return to the game after
    /// progression.
    /// </summary>
    public GameConnect()
    {
        this.init(cameFromMap: !PostGamePopup._BackToGameAfterProgression);
    }

    /// <summary>
    /// Set to 1 by explodeAndGetVictims after each chorus source is handled; never reset in this
    /// class.
    /// </summary>
    public static float _ChorusCollected = 0;

    /// <summary>
    /// Resets per-level state and wires up scene objects. It relies on UI Root, BoosterPanel and
    /// the numbered booster buttons existing, and lateInit must follow once the grid exists.
    /// </summary>
    public void init(bool cameFromMap)
    {
        base.init(cameFromMap);

        Camera mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        this._BossTile = null;

        TutorialManager.initTutorial(GameManager.instance.currentLevel.levelId, 4);

        this._CameFromMap = cameFromMap;
        this._GameState = GameState.STATE_INITIALIZING;

        this._InGameView = GameObject.Find("UI Root").GetComponent<InGameView>();

        // Attempt to find all consu buttons in the scene
        this._ConsuButtons = new List<ConsumableButtonGame>();
        // Booster buttons are found by consecutive names BoosterButton1, BoosterButton2 and so on.
        // The search stops at the first missing number, so a gap hides every later button.
        int i = 1;
        GameObject consuButtonObject;
        while ((consuButtonObject = GameObject.Find("BoosterButton" + i)) != null)
        {
            ConsumableButtonGame but = consuButtonObject.GetComponent<ConsumableButtonGame>();
            this._ConsuButtons.Add(but);
            but.setGame(this);

            i++;
        }
        // Needs _ConsuButtons filled and currentLevel set, since it walks the level's consumable
        // slots for each button.
        this.updateConsuButtonContent();

        this._InGameView.setConsuButtons(this._ConsuButtons);
        this._BoosterPanel = GameObject.Find("BoosterPanel").GetComponent<BoosterBottomPanel>();

        this._IsGameEnded = false;

        this._LastInterval = Time.realtimeSinceStartup;

        this._CurrentAudioLevelProgress = NEUTRAL_AUDIO_PROGRESS;
        this._CurrentAudioGameState = NEUTRAL_AUDIO_GAME_STATE;

        this._ChorusTiles = new List<GridPos>();

        // The connect line is created once from a prefab and reused across restarts; later calls
        // only clear it and enable it again.
        if (this._Line == null)
        {
            var lineObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/LineRenderer"));
            this._Line = lineObject.GetComponent<ConnectLine>();
        }
        else
        {
            this._Line.disable();
            this._Line.clear();
            this._Line.enabled = true;
        }

        // Highlights left by a previous run's pre-game boosters are destroyed before both
        // references are dropped.
        if (this._HighlightingBooster != null)
        {
            this._HighlightingBooster.destroyHighlights();
        }
        if (this._UsedPreGameConsus != null)
        {
            foreach (PreGameConsumable consu in this._UsedPreGameConsus)
            {
                consu.destroyHighlights();
            }
        }
        this._HighlightingBooster = null;
        this._UsedPreGameConsus = null;
    }

    public void initGameUI()
    {
        this._InGameView.init();
    }

    /// <summary>
    /// Second stage of setup, run after the grid exists: boss background, start popup or ready
    /// flow, line placement, objectives, touch geometry and the start analytics events.
    /// </summary>
    public override void lateInit()
    {
        base.lateInit();
        this._UsedConsus = new List<ConsumableItem>();
        // A boss background is created when the level has a boss tile; otherwise any background
        // left from before is destroyed.
        if (this._BossTile != null)
        {
            this._BossBGDecos = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Prefabs/BossBackground"));
        }
        else
        {
            if (this._BossBGDecos != null)
            {
                Object.Destroy(this._BossBGDecos.gameObject);
            }
        }

        // Coming from the map, the ready flow starts at once; otherwise the pre-game popup opens
        // first.
        if (this._CameFromMap)
        {
            this.gameReadyPopupShown();
        }
        else
        {
            PopupManager.instance.openPopup<PreGamePopup>("Popups/PreGamePopup");
        }

        // Parenting the line to the grid with an identity local transform puts its points in the
        // same coordinate space as the tiles.
        this._Line.transform.parent = this._Grid._GridParent.transform;
        this._Line.transform.localScale = Vector3.one;
        this._Line.transform.localPosition = Vector3.zero;

        this.parseTileObjectives();
        // Must run after the grid is built and laid out, since it measures tile screen positions;
        // it throws if no measurable tile pair exists.
        this.initTouchVars();
        GeneralManager.addCurrentLevelPlaycount();
        // Level IDs are zero-based internally, while the analytics names use the one-based number:
        // levelIDToStart 0 sends level_1.
        int levelID = GeneralManager.instance.levelIDToStart + 1;

        // Send GameStart event
        CRM.sendEvent("gameplay", "level_" + levelID, null, "start", null, (currentLevel.levelId + 1).ToString());

        // Send first attempt event only at first level attempt
        if (GeneralManager.currentPlayCountForThisLevel == 1)
        {
            CRM.sendEvent("gameplay", "first_attempt_level_" + levelID, null, "start", null, (currentLevel.levelId + 1).ToString());
        }

        this._InGameView.updateObjectivesButtons(this, true);
        this._InGameView.adjustOrientation();
    }

    /// <summary>
    /// Touch geometry is not recomputed here but after ScreenSizer.ADJUST_DELAY_GAME frames in
    /// update, once the layout has settled. onFocus(false) drops any chain being dragged in the
    /// meantime.
    /// </summary>
    public void adjustorientation()
    {
        this._UpdatesToTouchVarUpdate = ScreenSizer.ADJUST_DELAY_GAME;
        this._InGameView.adjustOrientation();
        this.onFocus(false);
        this._BoosterPanel.adjustScreenOrientation();
    }

    /// <summary>
    /// Pre-game boosters are applied before the start banner, so their effects are on the board
    /// when play begins.
    /// </summary>
    public void gameReadyPopupShown()
    {
        HeartManager.instance.playingStarted();

        TutorialManager.initTutorial(GeneralManager.instance.levelIDToStart, 8);

        this.usePreGameBoosters();
        if (TutorialManager.startBannerAllowed())
        {
            this.readyToShowPlayBanner();
        }
        else
        {
            this.readyToPlay();
        }
    }

    public void readyToShowPlayBanner()
    {
        if (TutorialManager.startBannerAllowed())
        {
            PopupManager.instance.showBanner<BannerGoals>("Popups/BannerGoals", null, 0, GameManager.instance.game.readyToPlay);
        }
    }

    /// <summary>
    /// Entering the connect state enables input. The first queued pre-game booster is then taken
    /// off the queue, so update starts its highlight.
    /// </summary>
    public void readyToPlay()
    {
        this.changeState(GameState.STATE_CONNECT);
        if (this._UsedPreGameConsus != null && this._UsedPreGameConsus.Count > 0)
        {
            this._HighlightingBooster = this._UsedPreGameConsus[0];
            this._UsedPreGameConsus.RemoveAt(0);
        }
    }

    /// <summary>
    /// Boosters are cleared from the profile as they are read, so each is applied once. The
    /// super-chorus flag is reset first, so afterwards it holds only what the boosters applied here
    /// leave in it.
    /// </summary>
    public void usePreGameBoosters()
    {
        this.alwaysSuperChorus = false;
        List<PreGameConsumable> preGameBoosters = PlayerProfile.Instance.getAndClearPreGameConsus();
        if (preGameBoosters != null)
        {
            this._UsedPreGameConsus = new List<PreGameConsumable>();
            foreach (PreGameConsumable pregameC in preGameBoosters)
            {
                CRM.sendEvent("booster", "booster_" + pregameC.getItemID(), null, "used");
                pregameC.apply(this);
                this._UsedPreGameConsus.Add(pregameC);
            }
        }
    }

    /// <summary>
    /// Derives the screen-space cell size from two tiles on a diagonal. It scans columns, then
    /// rows, for the first non-multitile tile whose up-right neighbour exists and is not a
    /// multitile; failing that, it takes one with any up-left neighbour. Tile world positions are
    /// treated as cell centres.
    /// </summary>
    public void initTouchVars()
    {
        if (this._Grid == null)
        {
            return;
        }
        Vector3 cell0 = Vector3.zero,
            cell1 = Vector3.zero;
        int x = 0, y = 0;

        bool found = false;
        for (int checkX = 0; checkX < this._Grid.getGridW() && !found; ++checkX)
        {
            for (int checkY = 0; checkY < this._Grid.getGridH() && !found; ++checkY)
            {
                Tile vertBottom = this._Grid.getNonEmptyTile(checkX, checkY);
                if (vertBottom != null && !vertBottom.specialMatches(TileBase.SPECIAL_MASK_MULTITILE))
                {
                    Tile cl = this._Grid.getNonEmptyTile(checkX + 1, checkY + 1);
                    if (cl != null && !cl.specialMatches(TileBase.SPECIAL_MASK_MULTITILE))
                    {
                        x = checkX;
                        y = checkY;
                        cell0 = Camera.main.WorldToScreenPoint(vertBottom.getWorldPos());
                        Vector3 cell2 = Camera.main.WorldToScreenPoint(cl.getWorldPos());

                        cell1 = cell2 - cell0;

                        found = true;
                    }
                    else
                    {
                        cl = this._Grid.getNonEmptyTile(checkX - 1, checkY + 1);
                        if (cl != null)
                        {
                            x = checkX;
                            y = checkY;
                            cell0 = Camera.main.WorldToScreenPoint(vertBottom.getWorldPos());
                            Vector3 cell2 = Camera.main.WorldToScreenPoint(cl.getWorldPos());

                            cell1 = cell2 - cell0;
                            // With the up-left neighbour the x difference is negative, so it is
                            // flipped to keep the cell width positive.
                            cell1.x = -cell1.x;

                            found = true;
                        }
                    }
                }
            }
        }
        // A grid with no tile pair on either diagonal cannot be measured, and touch input could
        // not map to cells, so setup stops here.
        if (!found)
        {
            throw new System.InvalidOperationException("couldn't find grid dimensions for touch system");
        }

        _SDifX = cell1.x;
        _SDifY = cell1.y;

        _SDifX_H = _SDifX / 2.0f;
        _SDifY_H = _SDifY / 2.0f;

        // Walks back from the measured tile to the corner of cell (0,0). With a step of 100, x = 2
        // and a tile centre at screen x 350, _SBotX = 350 - 200 - 50 = 100.
        _SBotX = cell0.x - _SDifX * x - _SDifX_H;
        _SBotY = cell0.y - _SDifY * y - _SDifY_H;

        // Tile statics are sized from the measured cell width.
        Tile.initTileStatics(_SDifX);
    }

    public void rescaleGridOnOrientChange()
    {
        if (this._Grid != null)
        {
            this._Grid.scaleGrid();
        }
    }

    /// <summary>
    /// Builds two global objective bit masks from the level's objective keys. Negative keys, such
    /// as the score target, are skipped. A key is ORed into the special mask when it is at or above
    /// SPECIAL_BITS_FIRST, and into the color mask when it is at or below COLOR_BITS_LAST.
    /// </summary>
    public void parseTileObjectives()
    {
        GameManager.instance._ColorTileObjectivesActive = 0;
        GameManager.instance._SpecialTileObjectivesNotSatisfied = 0;

        foreach (KeyValuePair<int, int> v in this.currentLevel.objectives)
        {
            int b = v.Key;

            if (b > -1)
            {
                if (b >= TileBase.SPECIAL_BITS_FIRST)
                {
                    GameManager.instance._SpecialTileObjectivesNotSatisfied |= b;
                }
                if (b <= TileBase.COLOR_BITS_LAST)
                {
                    GameManager.instance._ColorTileObjectivesActive |= b;
                }
            }
        }
    }

    public Chain getCurrentChain()
    {
        return this._CurrentChain;
    }

    private void doTapRemoveSingleTile(Tile hitTile)
    {
        this.collectTile(hitTile, 4, 0);

        this.changeState(GameState.STATE_TAP_REMOVE);
    }

    /// <summary>
    /// Debug builds only: repaints every plain tile so that runs of about two grid rows share a
    /// color. It starts at bit 3 and moves up one bit per run until COLOR_COUNT_NORMALS; specials
    /// are left alone.
    /// </summary>
    private void doCheat()
    {
        if (Debug.isDebugBuild)
        {
            int order = 0,
                beginWith = 3;
            foreach (TileBase tb in this._Grid.getTiles())
            {
                if (tb != null && tb is Tile && tb.isNoSpecial())
                {
                    ++order;
                    if (order > _Grid.getGridW() * 2 && beginWith < TileBase.COLOR_COUNT_NORMALS)
                    {
                        ++beginWith;
                        order = 0;
                    }
                    tb.init(tb.getX(), tb.getY(), 1 << beginWith, 0);
                }
            }
        }
    }

    /// <summary>
    /// Maps a screen point to a grid cell by subtracting the bottom-left corner and floor-dividing
    /// by the cell step. The point's place inside the cell is passed on, scaled to -1..1 around the
    /// centre: with step 100, a relative x of 290 gives cell 2 and offset (90 - 50) / 50 = 0.8. The
    /// C# remainder keeps the dividend's sign, so points left of or below the grid give offsets
    /// below -1.
    /// </summary>
    private Tile getTileAt(Vector2 touchPos, out GridPos pos)
    {
        touchPos.x -= _SBotX;
        touchPos.y -= _SBotY;

        int bottomLeftX = Mathf.FloorToInt(touchPos.x / _SDifX);
        int bottomLeftY = Mathf.FloorToInt(touchPos.y / _SDifY);

        pos.x = bottomLeftX;
        pos.y = bottomLeftY;

        return this._Grid.getTouchTile(bottomLeftX, bottomLeftY, ((touchPos.x % _SDifX) - _SDifX_H) / _SDifX_H, ((touchPos.y % _SDifY) - _SDifY_H) / _SDifY_H);
    }

    /// <summary>
    /// Input is ignored once the game is over, ended or won. In the connect state a chain starts on
    /// Began, or on the first Moved into a chainable tile, and grows only when the finger enters a
    /// new tile. On Ended, a legal chain long enough for the tutorial starts resolution; any other
    /// chain is discarded. While a booster is active, the cell under the touch at Ended becomes its
    /// target.
    /// </summary>
    public override void handleTouchInput(Vector2 touchPos, TouchPhase phase)
    {
        if (this._GameState == GameState.STATE_GAME_OVER ||
            this._GameState == GameState.STATE_OUT_OF_MOVES_LOSING ||
            this._IsGameEnded || GameScoreManager.gameWon)
        {
            return;
        }

        //////////////////CHEAT MODE
        if (Debug.isDebugBuild)
        {
            if (phase == TouchPhase.Began)
            {
                this._CheatDragStartY = touchPos.y;
                this._IsTouchStarted = true;
            }
            else if (phase == TouchPhase.Ended)
            {
                const float CHEAT_ZONE_DIVIDER = 10f;
                // Debug cheat gesture: a drag that starts in the lowest tenth of screen y and ends
                // in the highest tenth.
                if (this._CheatDragStartY < Screen.height / CHEAT_ZONE_DIVIDER &&
                    touchPos.y > Screen.height - (Screen.height / CHEAT_ZONE_DIVIDER))
                {
                    this.doCheat();
                }
            }
        }
        ///////////////////CHEAT MODE

        Tile hitTile = getTileAt(touchPos, out _LastTouchPos);

        if (this._GameState == GameState.STATE_CONNECT)
        {
            // On the first touch of a gesture, every tile's animation is returned to its static
            // state.
            if (!this._StartedTouch && phase == TouchPhase.Began)
            {
                this._StartedTouch = true;

                foreach (TileBase tile in this._Grid.getTiles())
                {
                    if (tile != null)
                        tile.resetToStatic();
                }
            }

            // A cancelled touch is treated like a focus change: any chain in progress is dropped.
            if (phase == TouchPhase.Canceled)
            {
                this.onFocus(false);
                return;
            }

            // Entered a new grid cell
            if (this._LastHitTile != hitTile)
            {
                // Began starts a chain only on a tile that can be chained; otherwise the chain can
                // still start when the finger moves onto such a tile.
                if (phase == TouchPhase.Began)
                {
                    if (hitTile != null && !hitTile.specialMatches(TileBase.SPECIAL_MASK_CANT_CHAIN))
                    {
                        this._CurrentChain = new Chain(hitTile, this._Line, this.alwaysSuperChorus);
                        this._CurrentChain.getChainColor();
                        this.updatePrediction();
                        TutorialManager.reportChainLength(this._CurrentChain.getCount());
                        this.startDrawingConnections();
                    }
                }
                else if (phase == TouchPhase.Moved)
                {
                    if (this._StartedTouch && hitTile != null && !hitTile.specialMatches(TileBase.SPECIAL_MASK_CANT_CHAIN))
                    {
                        // No chain yet means the gesture began on an empty or unchainable cell, so
                        // the first chainable tile reached starts the chain.
                        if (this._CurrentChain == null)
                        {
                            this._CurrentChain = new Chain(hitTile, this._Line, this.alwaysSuperChorus);
                            this._CurrentChain.getChainColor();
                            this.updatePrediction();
                            TutorialManager.reportChainLength(this._CurrentChain.getCount());
                            this.startDrawingConnections();
                        }
                        else if (hitTile != null)
                        {
                            this.handleConnection(hitTile);
                        }
                    }
                }

                // The touched flag follows the finger and is set only on tiles already in the
                // chain.
                if (this._LastHitTile != null)
                {
                    this._LastHitTile.setTouched(false);
                }
                if (hitTile != null && hitTile.InChain)
                {
                    hitTile.setTouched(true);
                }

                this._LastHitTile = hitTile;
            }

            // Ended is handled whether or not the finger changed tile, so lifting inside the last
            // tile still resolves the chain.
            if (phase == TouchPhase.Ended)
            {
                this._StartedTouch = false;
                if (this._GameState == GameState.STATE_CONNECT)
                {
                    if (this._CurrentChain != null)
                    {
                        // The minimum length comes from the tutorial. The chain stays in
                        // _CurrentChain for STATE_HANDLE_CONNECTED to read.
                        if (this._CurrentChain.isLegalChain() && this._CurrentChain.getCount() >= TutorialManager.getMinimumChainLength())
                        {
                            if (currentLevel.levelId > 0)
                            {
                                if (this._CurrentChain.resultsInChorus())
                                {
                                    TutorialManager.initTutorial(-3, 32);
                                }
                            }
                            // The tutorial receives the negated length for a committed chain,
                            // while 0 reports a discarded one.
                            TutorialManager.reportChainLength(-this._CurrentChain.getCount());
                            this.changeState(GameState.STATE_HANDLE_CONNECTED);
                        }
                        else
                        {
                            // An illegal or too-short chain is discarded, and the damage
                            // prediction drops to zero with it because the chain is null.
                            this._CurrentChain.discard();

                            this._CurrentChain = null;

                            TutorialManager.reportChainLength(0);
                            this.updatePrediction();
                        }
                    }

                    this.unDim();
                }

                this._IsTouchStarted = false;
                this._LastHitTile = null;
                this._Line.disable();
            }
        }
        else if (this._GameState == GameState.STATE_USING_CONSUMABLE && this._ActiveConsu != null)
        {
            // The target is taken at touch Ended, from the cell under the finger at that moment,
            // if the booster accepts it as a source; the tile at Began is only remembered.
            if (phase == TouchPhase.Began)
            {
                this._LastHitTile = hitTile;
            }
            else if (phase == TouchPhase.Ended)
            {
                if (this._ActiveConsu.canBeSource(this._LastTouchPos))
                {
                    this._ActiveConsu.setTarget(this._LastTouchPos);
                    if (this._ActiveConsu.needsPointer())
                    {
                        this.setConsumablePointer(this._LastTouchPos);
                    }
                    TutorialManager.reportConsuTileSelected();
                }
                this._LastHitTile = null;
            }
        }
    }

    /// <summary>
    /// Stores the target even when it is outside the grid. The pointer is shown only for cells
    /// inside the grid. It is created lazily under UI Root and placed at the cell's graphics
    /// position, converted through the grid parent's local-to-world matrix.
    /// </summary>
    private void setConsumablePointer(GridPos pos)
    {
        this._SelectedConsuTarget = pos;

        if (this._Grid.isInside(pos))
        {
            if (this._ConsumablePointer == null)
            {
                GameObject PointerPrefab = Resources.Load<GameObject>("Prefabs/ConsumablePointer");
                this._ConsumablePointer = ((GameObject)Object.Instantiate(PointerPrefab)).GetComponent<ConsumablePointer>();
                this._ConsumablePointer.transform.parent = GameObject.Find("UI Root").transform;
            }

            Vector3 worldPos = this._Grid._GridParent.transform.localToWorldMatrix.MultiplyPoint(Tile.getGraphicsPos3Static(pos.x, pos.y));

            this._ConsumablePointer.setup(worldPos, this._Grid._GridParent.transform.localScale, true, this._ActiveConsu.getIcon(), true);

            AudioManager.sendSFXGenericClick();
        }
    }

    /// <summary>
    /// A focus change in the connect state drops any half-drawn chain; the touch-started flag is
    /// cleared in every state.
    /// </summary>
    public override void onFocus(bool focus)
    {
        if (this._GameState == GameState.STATE_CONNECT)
        {
            if (this._CurrentChain != null)
            {
                this._CurrentChain.discard();
                this.unDim();
                this._CurrentChain = null;
                TutorialManager.reportChainLength(0);
                this.updatePrediction();
            }

            this._Line.disable();
        }

        this._StartedTouch = false;
    }

    private void startDrawingConnections()
    {
        this._Line.disable();
    }

    private void handleTurnEnd()
    {
        this.changeState(GameState.STATE_CONNECT);
    }

    /// <summary>
    /// Sends music parameters based on how far goal progress is ahead of turn use. Turn progress is
    /// (turnsUsed - noSadMusicTurns) / levelTurnLimit: with 12 used, 2 grace turns and a limit of
    /// 20 it is 0.5, and goals 25% met give a game state of 0.25 / 0.5 = 0.5. The level progress
    /// sent is goal progress * 10 when the state is at least 1, otherwise turn progress * 10,
    /// clamped to 0..10; here it is 5.
    /// </summary>
    private void calculateDynamicMusicChange()
    {
        float levelProgress = GameScoreManager.getLevelGoalsMetRatio();

        float oldMusicProgress = (this.turnsUsed - this.currentLevel.noSadMusicTurns) / (float)this.levelTurnLimit;

        if (oldMusicProgress > 0)
        {
            this._CurrentAudioGameState = levelProgress / oldMusicProgress;

            // Game-state values of 10 or more are only sent once grande finale music is allowed.
            if (this._AllowGrandeFinaleMusic || this._CurrentAudioGameState < 10)
            {
                AudioManager.sendGameStateChange((this._CurrentAudioGameState));
            }

            if (this._CurrentAudioGameState >= 1)
            {
                this._CurrentAudioLevelProgress = levelProgress * 10;
            }
            else
            {
                this._CurrentAudioLevelProgress = oldMusicProgress * 10;
            }

            this._CurrentAudioLevelProgress = Mathf.Clamp(this._CurrentAudioLevelProgress, 0, 10);

            AudioManager.sendLevelProgress((this._CurrentAudioLevelProgress));
        }
        else
        {
            // During the grace turns only a fully met goal set is reported, as progress 10.
            if (levelProgress == NEUTRAL_AUDIO_GAME_STATE)
            {
                AudioManager.sendLevelProgress((10));
            }
        }

        float turnsLeft = this.levelTurnLimit - this.turnsUsed;

        // Turns left is only sent while it is positive.
        if (turnsLeft > 0)
        {
            AudioManager.sendLevelTurnsLeft((turnsLeft));
        }
    }

    /// <summary>
    /// Paints the cells the bomb would explode, at the current chain's highlight strength, or 3
    /// when there is no chain; turnOn false clears all highlights.
    /// </summary>
    public void highlightNewBomb(bool turnOn, Tile bomb, bool super)
    {
        this._ChorusTiles.Clear();
        if (turnOn)
        {
            int highlightStrength = this._CurrentChain == null ? 3 : this._CurrentChain.getHighlightStrength();
            foreach (GridPos pos in getExplodersPos(this._Grid, bomb, super))
            {
                this._ChorusTiles.Add(pos);
            }

            this.paintHighLightPos(this._ChorusTiles, highlightStrength, ChorusHighlight.TileHighlight.TYPE_CHORUS);
        }
        else
        {
            this.paintHighLight(null, -1, ChorusHighlight.TileHighlight.TYPE_CHORUS);
        }
    }

    /// <summary>
    /// Returns every tile the bomb would hit. Each exploder is cast to Tile, so all of them must be
    /// Tiles.
    /// </summary>
    public List<Tile> getChorusTiles(Tile bomb, bool super)
    {
        List<Tile> ret = new List<Tile>();

        List<TileBase> exploders = getExploders(this._Grid, bomb, super);
        foreach (TileBase tile in exploders)
        {
            ret.Add((Tile)tile);
        }

        return ret;
    }

    /// <summary>
    /// For each source tile, explodes a square around it: radius 1 (3x3), or radius 2 (5x5) when
    /// super, clipped to the grid. Tiles that canExplode accepts are collected with a delay of 0.05
    /// per Manhattan step plus extraDelay, so a super source at (0,0) collects (2,1) after 0.15
    /// seconds. Adjacent-damaged tiles around each hit cell are collected as type 5. The source
    /// itself is collected last, with no distance delay.
    /// </summary>
    public void explodeAndGetVictims(List<Tile> sourceTiles, bool super, int collectType = 1, float extraDelay = 0)
    {
        float explosionDistanceDelay = EXPLOSION_DISTANCE_DELAY;

        int W = this._Grid.getGridW();
        int H = this._Grid.getGridH();

        foreach (Tile sTile in sourceTiles)
        {
            bool multitileCollected = false;

            int thisY = sTile.getY();
            int thisX = sTile.getX();

            int range = super ? 2 : 1;

            int maxY = Mathf.Min(thisY + range, H - 1);
            int maxX = Mathf.Min(thisX + range, W - 1);
            int minY = Mathf.Max(thisY - range, 0);
            int minX = Mathf.Max(thisX - range, 0);

            for (int y = minY; y <= maxY; ++y)
            {
                for (int x = minX; x <= maxX; ++x)
                {
                    Tile victTile = this._Grid.getNonEmptyTile(x, y);
                    // The source cell is skipped here; it is collected after both passes.
                    if (sTile != victTile)
                    {
                        float currDelay = explosionDistanceDelay *
                                          TileBase.manhattanDistance(thisX, thisY, x, y);

                        if (victTile != null && canExplode(this._Grid, W, H, sTile, x, y, victTile, super))
                        {
                            // A multitile spans several cells and would otherwise be collected
                            // once per cell, so it is collected at most once per source.
                            if (!(victTile is MultiTile && multitileCollected))
                            {
                                this.collectTile(victTile, collectType, currDelay + extraDelay);
                                if (victTile is MultiTile)
                                {
                                    multitileCollected = true;
                                }
                            }
                        }
                    }
                }
            }

            // Second pass over the same square: the grid's adjacent-damage list for every cell
            // except the source is collected, with the same distance delay.
            for (int y = minY; y <= maxY; ++y)
            {
                for (int x = minX; x <= maxX; ++x)
                {
                    if (thisX == x && thisY == y)
                    {
                        continue;
                    }
                    List<Tile> damageEffect = this._Grid.getAdjacentDamaged(x, y, false);
                    if (damageEffect != null)
                    {
                        for (int n = 0; n < damageEffect.Count; ++n)
                        {
                            Tile effectAdjacentTile = damageEffect[n];
                            this.collectTile(effectAdjacentTile, 5, extraDelay +
                                                                    explosionDistanceDelay * TileBase.manhattanDistance(thisX, thisY, x, y));
                        }
                    }
                }
            }

            this.collectTile(sTile, collectType, extraDelay);

            _ChorusCollected = 1;
        }
    }

    private void showTotalScore()
    {
    }

    public void testPoints()
    {
    }

    private void doChainDamage()
    {
    }

    private void playDamageAudioEffects(int amount)
    {
    }

    #region Refill

    /// <summary>
    /// Refills the grid after collections. Deliverables slide diagonally first. Then straight and
    /// diagonal passes alternate: a straight pass moves tiles down their column and spawns new ones
    /// at the top; a diagonal pass slides tiles into empty cells diagonally below them. The loop
    /// ends after a diagonal pass that moves nothing. Afterwards, special objectives and color
    /// rates are enforced on the spawned tiles, cell backgrounds are reassigned by index, and the
    /// win check runs.
    /// </summary>
    private void dropTiles()
    {
        this._DropStep = 0;
        this._NewDroppers = new List<Tile>();

        int W = this._Grid.getGridW();
        int H = this._Grid.getGridH();

        TileBase[] tiles = this._Grid.getTiles();
        for (int i = 0; i < tiles.Length; ++i)
        {
            int x = i % W;
            int y = i / W;
            TileBase t = tiles[i];
            if (t != null)
            {
                t.markDropStartPos(x, y, H); // required by old style anims
                t.resetDamageStatus();
            }
        }

        // Each refill starts with a fresh per-column spawn count and tie-break direction.
        this._TileStacks = new byte[W];
        this._TieBreakerDir = false;

        this._DroppingTilesFound = true;
        bool nextIsStraight = true;

        dropDeliverableDiagonal(this._Grid, W, H);

        // Even after a straight pass finds nothing, one diagonal pass still runs, since a slide
        // can open a column for another straight pass.
        while (this._DroppingTilesFound || !nextIsStraight)
        {
            if (nextIsStraight)
            {
                this._DroppingTilesFound = dropStraight(this._Grid, W, H);

                if (this._DroppingTilesFound)
                {
                    AudioManager.sendSFXRefillChirpies();
                }
            }
            else
            {
                dropDiagonal(this._Grid, W, H);
            }
            ++(this._DropStep);
            nextIsStraight = !nextIsStraight;
        }
        // Objectives are enforced before drop rates. ensureSpecialObjectives removes the tiles it
        // changes from _NewDroppers, so they are not recoloured afterwards.
        this.ensureSpecialObjectives();

        this.ensureDropRates();
        // Tile and cell arrays share the same indexing, so each tile takes the background of the
        // cell it landed on.
        GridCellBG[] bgInds = this._Grid.getCells();
        for (int i = 0; i < tiles.Length; ++i)
        {
            TileBase t = tiles[i];
            if (t != null)
            {
                t.setCurrentBG(bgInds[i]);
            }
        }

        // Once the win requirements are met after a refill, gameWon is set a single time and the
        // boss tile reference is cleared.
        if (!GameScoreManager.gameWon && this.areLevelWinRequirementsMet())
        {
            Debug.Log("GAME WON!°");
            GameScoreManager.gameWon = true;
            this._BossTile = null; // You won, so die.
            Debug.Log("manager won: " + GameScoreManager.gameWon);
        }
    }

    /// <summary>
    /// Slides tiles one cell diagonally down into empty cells. Rows are processed from the bottom
    /// up, starting at row 1 since row 0 has nothing below, and the pass stops after the first row
    /// in which anything moved. Within a row, columns are visited from the centre outward.
    /// </summary>
    private void dropDiagonal(GridRectangular grid, int W, int H)
    {
        this._TieBreakerDir = !this._TieBreakerDir;

        float targetCenter = W / 2f;
        // Centre column for the zigzag: W = 7 gives (int)3.0 = 3, and W = 8 gives (int)3.5 = 3.
        int startR = (int)(targetCenter - 0.5f);

        this._DroppingTilesFound = false;

        int y = 0;
        while (y++ < H && !this._DroppingTilesFound)
        {
            int x = startR;
            int step = 1;
            while (x >= 0 && x < W)
            {
                Tile td = grid.getNonEmptyTile(x, y);
                if (td != null && td.isDroppable())
                {
                    //left and right tiles have space
                    bool leftFreeBelow = x > 0 && grid.getTile(x - 1, y - 1) == null;
                    bool rightFreeBelow = x < W - 1 && grid.getTile(x + 1, y - 1) == null;

                    // When both diagonal cells are free, the tile moves towards the centre column.
                    // r and l are the squared distances of the left and right targets from it:
                    // with startR 3, a tile at x = 5 has r = 1 and l = 9, so it goes left. They
                    // are equal only at the centre column, where _TieBreakerDir decides.
                    if (rightFreeBelow && leftFreeBelow)
                    {
                        int r = x - 1 - startR;
                        r *= r;

                        int l = x + 1 - startR;
                        l *= l;

                        if (l > r || (l == r && this._TieBreakerDir))
                        {
                            grid.placeTile(x - 1, y - 1, td);
                            grid.placeTile(x, y, null);
                            td.setDropIstruction(x - 1, y - 1);
                            td.setDropAnim(0);
                        }
                        else if (l < r || (l == r && !this._TieBreakerDir))
                        {
                            grid.placeTile(x + 1, y - 1, td);
                            grid.placeTile(x, y, null);
                            td.setDropIstruction(x + 1, y - 1);
                            td.setDropAnim(0);
                        }
                        this._DroppingTilesFound = true;
                    }
                    else if (rightFreeBelow)
                    {
                        grid.placeTile(x + 1, y - 1, td);
                        grid.placeTile(x, y, null);
                        td.setDropIstruction(x + 1, y - 1);
                        td.setDropAnim(0);
                        this._DroppingTilesFound = true;
                    }
                    else if (leftFreeBelow)
                    {
                        grid.placeTile(x - 1, y - 1, td);
                        grid.placeTile(x, y, null);
                        td.setDropIstruction(x - 1, y - 1);
                        td.setDropAnim(0);
                        this._DroppingTilesFound = true;
                    }
                }

                //Here's the zigzag pattern
                x += step;
                // The step goes +1, -2, +3, -4 and so on, so from startR 3 the columns visited are
                // 3, 4, 2, 5, 1, 6, 0, and then 7 when W = 8.
                if (step > 0)
                {
                    step = -(++step);
                }
                else
                {
                    step = -(--step);
                }
            }
        }
    }

    /// <summary>
    /// For each column, bottom up, fills each empty cell from above. It looks upward past empty
    /// cells and drop-through tiles to the first other tile. If none is found, a pooled tile is
    /// spawned and initialised from the level's percentages. If the tile found can drop, it moves
    /// down into the hole; otherwise scanning resumes above it and the hole is left for the
    /// diagonal pass. Returns whether anything moved or spawned.
    /// </summary>
    private bool dropStraight(GridRectangular grid, int W, int H)
    {
        bool dropping = false;
        //Starting from bottom
        for (int x = 0; x < W; ++x)
        {
            int y = 0;
            while (y < H)
            {
                if (grid.getTile(x, y) == null)
                {
                    int yFreeAbove = y;
                    Tile newTile = null;
                    TileBase tileBelow = null;
                    while ((tileBelow == null || tileBelow.throughDroppable()) && yFreeAbove < H)
                    {
                        ++yFreeAbove;
                        tileBelow = grid.getTile(x, yFreeAbove);
                    }

                    if (tileBelow == null)
                    {
                        //Empty for sure
                        newTile = TilePool.Instance.get();
                        grid.placeTile(x, y, newTile);
                        GameManager.instance.currentLevel.initTileByPercentage(newTile);
                        // Spawned tiles start above the grid, stacked per column: with H = 9, the
                        // first spawn in a column starts at row 9 and the second at row 10.
                        newTile.markDropStartPos(x,
                                                 (this._TileStacks[x] + H), H); // required by old style anims

                        newTile.setDropIstruction(x, y);

                        ++(this._TileStacks[x]);

                        this._NewDroppers.Add(newTile);
                    }
                    else if (tileBelow.isDroppable())
                    {
                        // Can be dropped from above
                        newTile = (Tile)tileBelow;
                        grid.placeTile(x, yFreeAbove, null);
                        grid.placeTile(x, y, newTile);

                        newTile.setDropIstruction(x, y);
                    }
                    else
                    {
                        // A fixed tile blocks this column, so the hole is skipped and scanning
                        // continues from the cell above the blocker.
                        y = yFreeAbove = yFreeAbove + 1;
                        continue;
                    }

                    newTile.setDropAnim(0);
                    dropping = true;
                }
                ++y;
            }
        }
        return dropping;
    }

    /// <summary>
    /// Moves resting deliverable tiles one cell diagonally down. A deliverable counts as resting
    /// when, walking down its column, a tile it can't drop through or the bottom is met before any
    /// empty cell; if an empty cell comes first, the straight pass will move it instead. Unlike
    /// dropDiagonal, the side cell in the tile's own row must be empty as well, and every row is
    /// processed rather than stopping at the first move.
    /// </summary>
    private void dropDeliverableDiagonal(GridRectangular grid, int W, int H)
    {
        float targetCenter = W / 2f;
        int startR = (int)(targetCenter - 0.5f);
        int y = 0;
        while (y++ < H)
        {
            int x = startR;
            int step = 1;
            while (x >= 0 && x < W)
            {
                Tile td = grid.getNonEmptyTile(x, y);
                if (td != null && td.getSpecialBits() == TileBase.SPECIAL_BITS_DELIVER)
                {
                    bool obstacle = false;
                    int lowerY = y;
                    while (!obstacle && --lowerY >= 0) // going downward until free or until an obstacle
                    {
                        TileBase below = grid.getTile(x, lowerY);
                        if (below != null)
                        {
                            if (!below.throughDroppable())
                            {
                                break;
                            }
                        }
                        else
                        {
                            obstacle = true;
                        }
                    }

                    if (!obstacle)
                    {
                        //left and right tiles have space
                        bool leftFreeBelow = x > 0 && grid.getTile(x - 1, y - 1) == null &&
                                             grid.getTile(x - 1, y) == null;
                        bool rightFreeBelow = x < W - 1 && grid.getTile(x + 1, y - 1) == null &&
                                              grid.getTile(x + 1, y) == null;

                        if (rightFreeBelow && leftFreeBelow)
                        {
                            int r = x - 1 - startR;
                            r *= r;
                            int l = x + 1 - startR;
                            l *= l;
                            if (l > r || (l == r && this._TieBreakerDir))
                            {
                                grid.placeTile(x - 1, y - 1, td);
                                grid.placeTile(x, y, null);
                                td.setDropIstruction(x - 1, y - 1);
                                td.setDropAnim(0);
                            }
                            else if (l < r || (l == r && !this._TieBreakerDir))
                            {
                                grid.placeTile(x + 1, y - 1, td);
                                grid.placeTile(x, y, null);
                                td.setDropIstruction(x + 1, y - 1);
                                td.setDropAnim(0);
                            }
                        }
                        else if (rightFreeBelow)
                        {
                            grid.placeTile(x + 1, y - 1, td);
                            grid.placeTile(x, y, null);
                            td.setDropIstruction(x + 1, y - 1);
                            td.setDropAnim(0);
                        }
                        else if (leftFreeBelow)
                        {
                            grid.placeTile(x - 1, y - 1, td);
                            grid.placeTile(x, y, null);
                            td.setDropIstruction(x - 1, y - 1);
                            td.setDropAnim(0);
                        }
                    }
                }

                //Here's the zigzag pattern
                x += step;
                if (step > 0)
                {
                    step = -(++step);
                }
                else
                {
                    step = -(--step);
                }
            }
        }
    }

    /// <summary>
    /// Counts colors among grid tiles and new droppers that allow forcing. For each configured
    /// color whose share is more than 5 percentage points below its configured value, it makes up
    /// to two attempts to give a new dropper that color. Example: 4 of 40 counted tiles red is 10%;
    /// a red setting of 20 gives 10 - 20 = -10 &lt; -5, so red is forced. Shares use integer
    /// division.
    /// </summary>
    private void ensureDropRates()
    {
        Dictionary<int, int> dropRatesForced = new Dictionary<int, int>();
        int total = 0;
        foreach (TileBase t in this._Grid.getTiles())
        {
            if (t != null && t.canForceDropRateWith())
            {
                int bits = t.getColorBits();
                if (!dropRatesForced.ContainsKey(bits))
                {
                    dropRatesForced.Add(bits, 1);
                }
                else
                {
                    dropRatesForced[bits]++;
                }
                ++total;
            }
        }
        foreach (Tile t in this._NewDroppers)
        {
            if (t == null)
                continue;

            if (t.canForceDropRateWith())
            {
                int bits = t.getColorBits();
                if (!dropRatesForced.ContainsKey(bits))
                {
                    dropRatesForced.Add(bits, 1);
                }
                else
                {
                    dropRatesForced[bits]++;
                }
                ++total;
            }
            // Every new dropper's animation is also returned to its static state here, whether or
            // not it was counted.
            t.currentAnim.changeState(t.getStaticAnimState());
        }

        foreach (KeyValuePair<int, int> kvp in GameManager.instance.currentLevel.tileInitProbsByColor)
        {
            // Entries with no color bit are skipped, and so is every entry when nothing was
            // counted, which also keeps the percentage from dividing by zero.
            if ((kvp.Key & TileBase.COLOR_ALL) == 0 || total == 0)
            {
                continue;
            }

            int count = dropRatesForced.ContainsKey(kvp.Key) ? dropRatesForced[kvp.Key] : 0;
            int prc = (count * 100) / total;
            if (prc - kvp.Value < -5) // more that ~x% worse than what is should be
            {
                // A false result ends the attempts early. A true result, whether from a recolour
                // or from finding a dropper already of that color, uses up one of the two
                // attempts.
                for (int z = 0; z < 2; z++)
                {
                    bool changed = forceColor(this._NewDroppers, kvp.Key);
                    if (changed)
                    {
                        continue;
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Resets the needed mask. If some special objectives are unsatisfied, it finds which of them
    /// appear on no grid tile, leaving out kinds that don't drop. For each such bit in the
    /// collectable special range and outside the don't-force mask, one new dropper with no special
    /// gets that special.
    /// </summary>
    private void ensureSpecialObjectives()
    {
        GameManager.instance._SpecialTileObjectivesNeeded = 0;
        if (GameManager.instance._SpecialTileObjectivesNotSatisfied != 0 && this._NewDroppers != null)
        {
            int specialBits = 0;
            foreach (TileBase t in this._Grid.getTiles())
            {
                if (t != null)
                {
                    specialBits |= t.getColorBits() | t.getSpecialBits();
                }
            }
            GameManager.instance._SpecialTileObjectivesNeeded = GameManager.instance._SpecialTileObjectivesNotSatisfied & ~specialBits & ~TileBase.SPECIAL_MASK_DOESNT_DROP;
            if (GameManager.instance._SpecialTileObjectivesNeeded != 0)
            {
                Debug.Log("DIDN*T FIND NEEDED TILES, FORCING DROPPING SPECIAL TILES");
                // Sorting by row ascending makes forceSpecial, which scans from the end, pick the
                // highest new dropper first.
                this._NewDroppers.Sort(sortYAscending);
                for (int i = TileBase.SPECIAL_BITS_FIRST_SHIFT; i <= TileBase.SPECIAL_BITS_LAST_COLLECTBLE_SHIFT; ++i)
                {
                    int testBit = (1 << i) & ~TileBase.SPECIAL_MASK_DONT_FORCE_OBJS;
                    if ((GameManager.instance._SpecialTileObjectivesNeeded & testBit) != 0)
                    {
                        this.forceSpecial(this._NewDroppers, testBit);
                    }
                }
            }
        }
    }

    private static int sortYAscending(TileBase a, TileBase b)
    {
        return a.getY() - b.getY();
    }

    /// <summary>
    /// Gives bit to the last tile in the list that has no special bits, and removes that tile so it
    /// is not reused; does nothing if every tile already has one.
    /// </summary>
    private void forceSpecial(List<Tile> sortedList, int bit)
    {
        int i = sortedList.Count;
        while (--i >= 0)
        {
            if (sortedList[i].getSpecialBits() == 0)
            {
                sortedList[i].changeSpecial(bit);
                sortedList.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Walks the list from a random start, wrapping around. A dropper already of this color ends
    /// the search with true and no change. Otherwise the first dropper that allows forcing is
    /// recoloured, keeping its special bits, and removed from the list. Returns false when neither
    /// is found.
    /// </summary>
    private bool forceColor(List<Tile> sortedList, int bit)
    {
        int rand = Random.Range(0, sortedList.Count - 1);
        int i = sortedList.Count;
        while (--i >= 0)
        {
            int index = (rand + i) % sortedList.Count;
            if (sortedList[index].getColorBits() == bit)
            {
                return true;
            }
            if (sortedList[index].canForceDropRateWith())
            {
                sortedList[index].changeColor(bit, sortedList[index].getSpecialBits());
                sortedList.RemoveAt(index);
                return true;
            }
        }
        return false;
    }

    #endregion Refill

    /// <summary>
    /// The board counts as deadlocked when the grid finds no chain of three.
    /// </summary>
    private bool checkDeadlocks()
    {
        return !this._Grid.tryGet3Chain();
    }

    private bool allowDiagonalConnecting()
    {
        return true;
    }

    private bool allowNormalConnecting()
    {
        return true;
    }

    /// <summary>
    /// Dragging back onto the tile before the last one shortens the chain by one; otherwise a
    /// neighbouring tile that the chain accepts is appended. Both cases update the tutorial length
    /// and the damage prediction.
    /// </summary>
    private void handleConnection(Tile newTile)
    {
        TileBase lastTile = this._CurrentChain.getLastTile();
        TileBase lastParentTile = this._CurrentChain.getLasTileParent();
        // if you move back one tile, go one back
        if (lastParentTile == newTile)
        {
            this._CurrentChain.removeLast();
            TutorialManager.reportChainLength(this._CurrentChain.getCount());
            this.updatePrediction();
        }
        else if (this._Grid.isNeighbour(lastTile, newTile) && this._CurrentChain.newTileOK(newTile))
        {
            this._CurrentChain.addTile(newTile);
            TutorialManager.reportChainLength(this._CurrentChain.getCount());
            this.updatePrediction();
        }
    }

    /// <summary>
    /// Estimates boss damage for the chain being drawn, on levels with multitile objectives that
    /// have a boss tile. Chain tiles count when their acts-as color overlaps the boss color and
    /// they have neither ice nor sleepee. If the chain ends in a chorus, explosion targets are
    /// added under looser rules. Each tile counts at most once, tracked by predictionCollected, and
    /// the per-tile flags are cleared before and after, so none of them outlive this call.
    /// </summary>
    private void updatePrediction()
    {
        this._PredictDamage = 0;
        if (!this.isBossOrGrumpeeLevel() || this.bossTile == null || this._CurrentChain == null)
        {
            return;
        }
        int ice_N_zzz = TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
        int bossColor = this.bossTile.getColorBits();
        TileBase[] ls = this._Grid.getTiles();
        List<Tile> someChain = this._CurrentChain.getTiles();
        bool chorusOnChainEnd = this._CurrentChain.resultsInChorus();
        for (int i = 0; i < ls.Length; ++i)
        {
            TileBase t = ls[i];
            if (t is Tile && t != null)
            {
                ((Tile)t).predictionCollected = false;
                ((Tile)t).tookAdjDamage = false;
            }
        }

        // Chain tiles are flagged with tookAdjDamage and markAdjacentDamaged is called at their
        // cell; the ice rule below reads that flag.
        for (int i = 0; i < someChain.Count; ++i)
        {
            Tile t = someChain[i];
            t.tookAdjDamage = true;
            this._Grid.markAdjacentDamaged(t.getX(), t.getY(), true);
            if ((t.getSpecialBits() & ice_N_zzz) == 0 && (bossColor & t.getActsAsColorBits()) != 0)
            {
                t.predictionCollected = true;
                this._PredictDamage += t.getObjectiveWorth();
            }
        }

        if (chorusOnChainEnd)
        {
            List<TileBase> targets = getExploders(this._Grid, this._CurrentChain.getLastTile(), this._CurrentChain.isSuper());
            for (int i = 0; i < targets.Count; i++)
            {
                Tile t = (Tile)targets[i];
                int sb = t.getSpecialBits();
                int tHealth = t.getHealth();
                // A target counts as active unless it has both ice and sleepee, is a multitile, or
                // has ice or sleepee that this chain won't clear. A sleepee counts only if it is
                // in the chain with health at most 1; an ice tile counts only if it is flagged for
                // adjacent damage with health at most 1.
                bool ice_N_zzz_off = (sb & ice_N_zzz) != ice_N_zzz;
                bool sleepy = (sb & TileBase.SPECIAL_BITS_SLEEPEE) > 0;
                bool ice = (sb & TileBase.SPECIAL_BITS_ICE) > 0;
                bool sleepy_N_ice_off = (!sleepy && !ice) ||
                                        (sleepy && t.InChain && tHealth <= 1) ||
                                        (ice && t.tookAdjDamage && tHealth <= 1);
                bool thisActive = ice_N_zzz_off && !(t is MultiTile) && sleepy_N_ice_off;
                int col = t.getActsAsColorBits();
                // && binds tighter than ||, so a target matches if its color overlaps the boss
                // color, or if it is a happee with no color.
                if ((col & bossColor) > 0 || sb == TileBase.SPECIAL_BITS_HAPPEE && col == 0)
                {
                    if (thisActive && !t.predictionCollected)
                    {
                        t.predictionCollected = true;
                        this._PredictDamage += t.getObjectiveWorth();
                    }
                }
            }
        }
        for (int i = 0; i < ls.Length; ++i)
        {
            TileBase t = ls[i];
            if (t is Tile && t != null)
            {
                ((Tile)t).predictionCollected = false;
                ((Tile)t).tookAdjDamage = false;
            }
        }
    }
    /// <summary>
    /// Prediction for an explicit tile list: only tiles whose color overlaps the boss color count,
    /// and only if they are not multitiles and have neither ice nor sleepee.
    /// </summary>
    public void updatePrediction(List<Tile> tiles)
    {
        this._PredictDamage = 0;
        if (!this.isBossOrGrumpeeLevel() || this.bossTile == null)
        {
            return;
        }
        int ice_N_zzz = TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
        int bossColor = this.bossTile.getColorBits();

        foreach (Tile t in tiles)
        {
            int sb = t.getSpecialBits();
            int tHealth = t.getHealth();
            bool ice_N_zzz_off = (sb & ice_N_zzz) != ice_N_zzz;
            bool sleepy = (sb & TileBase.SPECIAL_BITS_SLEEPEE) > 0;
            bool ice = (sb & TileBase.SPECIAL_BITS_ICE) > 0;
            bool sleepy_N_ice_off = !sleepy && !ice;
            bool thisActive = ice_N_zzz_off && !(t is MultiTile) && sleepy_N_ice_off;

            if ((t.getActsAsColorBits() & bossColor) > 0 && thisActive)
            {
                this._PredictDamage += t.getObjectiveWorth();
            }
        }
    }

    private void dimOtherColors(int color)
    {
    }

    private void unDim()
    {
    }

    public GameState getState()
    {
        return this._GameState;
    }

    /// <summary>
    /// Predicted boss health is shown while connecting, or while a booster is being aimed.
    /// </summary>
    public bool showPredictedHealth()
    {
        return this._GameState == GameState.STATE_CONNECT ||
               (this._GameState == GameState.STATE_USING_CONSUMABLE && this._ActiveConsu != null);
    }

    /// <summary>
    /// Starts the grande finale after a win with turns left. If the tutorial allows it, the banner
    /// state is entered, all normal tiles switch to animation state 15, and background particles
    /// are placed at half the design height; otherwise the game ends at once.
    /// </summary>
    public void startGrandeFinale()
    {
        this._InGameView.doGrandeFinaleFade();
        TutorialManager.initTutorial(-2, MINIMUM_CHORUS);
        TutorialManager.reportGrandFinale();
        this._AllowGrandeFinaleMusic = true;
        if (TutorialManager.allowGrandFinale())
        {
            this._IsGrandeBannerShown = true;
            this.changeState(GameState.STATE_GRANDE_FINALE_BANNER);
            AudioManager.sendSFXGrandFinale();
            // all normal tiles can go celebrate now
            List<Tile> t = this._Grid.getAllNormalTiles(true);
            foreach (Tile til in t)
            {
                if (til != null)
                {
                    til.currentAnim.changeState(15);
                }
            }

            this._GrandeFinaleBGParticle = (GameObject)Object.Instantiate(GameModeAssets.get()._GrandeFinaleBGParticles);
            this._GrandeFinaleBGParticle.transform.position = new Vector3(0, ScreenSizer.DEV_RESOLUTION_H / 2f, 0);
        }
        else
        {
            this._IsGrandeBannerShown = false;
            this.changeState(GameState.STATE_GAME_OVER);
        }
    }

    #region Auxiliary

    /// <summary>
    /// Bounces each non-multitile tile of the stored hint chain, staggered by position, then
    /// restarts the idle timer.
    /// </summary>
    public void showHint()
    {
        for (int i = 0; i < this._HintChain.Count; ++i)
        {
            if (!(this._HintChain[i] is MultiTile))
            {
                this._HintChain[i].doHintBounce(i * HINT_BOUNCE_INTERVAL);
            }
        }
        this._HintTimer = 0;
    }

    /// <summary>
    /// Spreads fleas to one tile per call. For each flea tile, the grid's tightly connected tiles
    /// are gathered, with the can't-be-infected mask and the magic-dust bits passed in, and one
    /// entry is picked at random. A tile reached from several flea tiles appears once per flea
    /// tile, so it is proportionally more likely to be picked.
    /// </summary>
    private void doInfect()
    {
        List<Tile> fleaTiles = new List<Tile>();
        foreach (TileBase tb in this._Grid.getTiles())
        {
            if (tb != null && (tb.getSpecialBits() & TileBase.SPECIAL_BITS_FLEA) > 0)
            {
                fleaTiles.Add(tb as Tile);
            }
        }

        List<Tile> vicListLocal = new List<Tile>();
        foreach (Tile t in fleaTiles)
        {
            vicListLocal.AddRange(this._Grid.getConnectedTight(t, TileBase.SPECIAL_MASK_CANT_BE_INFECTED, TileBase.BG_BITS_MAGIC_DUST));
        }

        if (vicListLocal.Count > 0)
        {
            // Random.Range with ints excludes the upper bound, so the index picked is always
            // valid.
            Tile toInf = vicListLocal[Random.Range(0, vicListLocal.Count)];
            toInf.giveFleas();
        }
    }

    /// <summary>
    /// Removes expired boosters in place. The index only advances when the current booster is kept,
    /// so none is skipped.
    /// </summary>
    private void handleOldConsus()
    {
        int i = 0;
        while (i < this._UsedConsus.Count)
        {
            if (this._UsedConsus[i].newTurn())
            {
                this._UsedConsus.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
    }

    #endregion Auxiliary

    /// <summary>
    /// Switches the state and runs its entry work. Input is enabled only when entering the connect
    /// state with no popup open. Some cases call changeState again; the outer case's remaining
    /// statements still run after that nested call returns, and the collected-tile music check at
    /// the end runs once for every call.
    /// </summary>
    public void changeState(GameState newState)
    {
        if (newState != this._GameState)
        {
            this._InGameView.setEnabled(newState == GameState.STATE_CONNECT && !PopupManager.instance.isPopupOpen());
        }

        // Every state change restarts the idle hint countdown.
        this._HintTimer = 0;

        GameState stateOld = this._GameState;
        this._GameState = newState;

        switch (newState)
        {
            case GameState.STATE_INFECT:

                if (TutorialManager.allowInfect())
                {
                    this.doInfect();
                }

                break;

            case GameState.STATE_REFILL_BEFORE_NEW_ROUND:
                this.dropTiles();
                break;

            case GameState.STATE_CONNECT:
                // Booster durations are not ticked when returning from a booster or a shuffle.
                if (!this._InConsumableFlow && !this._InShuffleFlow)
                {
                    this.handleOldConsus();
                }

                this._HintChain = this._Grid.getRandom3Chain();

                this.currentLevel.refreshDropRates(this.turnsLeftOriginal);
                // With turns left, a won level ends at once if turns are endless; otherwise it
                // plays the grande finale, first through the banner and then one chorus round per
                // re-entry. An unwon, deadlocked board is shuffled. With no turns left, the game
                // ends as won or lost.
                if (this.turnsLeft > 0)
                {
                    // A return from a shuffle does not count as a new turn for the tutorial.
                    if (stateOld != GameState.STATE_SHUFFLE)
                    {
                        TutorialManager.reportTurnChange(this.turnsUsed);
                    }
                    if (GameScoreManager.gameWon)
                    {
                        if (this.currentLevel.endlessTurns)
                        {
                            this.changeState(GameState.STATE_GAME_OVER);
                        }
                        else if (!this._IsGrandeBannerShown)
                        {
                            this.startGrandeFinale();
                        }
                        else
                        {
                            this.changeState(GameState.STATE_GRANDE_FINALE_CHORUS);
                        }
                    }
                    else if (this.checkDeadlocks())
                    {
                        this.changeState(GameState.STATE_SHUFFLE);
                    }
                }
                else
                {
                    if (GameScoreManager.gameWon)
                    {
                        this.changeState(GameState.STATE_GAME_OVER);
                    }
                    else
                    {
                        this.changeState(GameState.STATE_OUT_OF_MOVES_LOSING);
                    }
                }

                // Runs after any nested transition above as well, so the chain, the prediction and
                // the line are cleared every time this case is entered.
                this._CurrentChain = null;
                this.updatePrediction();

                this._Line.disable();

                break;

            // Shows the shuffle banner and rearranges the board at once; update returns to the
            // connect state once the shuffle animations end.
            case GameState.STATE_SHUFFLE:
                this._InShuffleFlow = true;
                PopupManager.instance.showBanner<BannerWithText>("Popups/BannerShuffle", TextManager.Instance.getText("TID_SHUFFLE_INFO"));
                this.startShuffle();

                break;

            case GameState.STATE_HANDLE_CONNECTED:

                // Resolves a committed chain. The superify roll and the turn use come first. Then
                // each tile is collected: at 0.1 s per tile without a chorus, or on the
                // logarithmic schedule with one. New bombs are skipped so they stay for the chorus
                // states. Each collected non-multitile tile also collects its adjacent-damaged
                // tiles as type 5, using the chorus delay, which is 0 for chains without a chorus.
                bool chorus = this._CurrentChain.resultsInChorus();
                Tile last = this._CurrentChain.getLastTile();
                if (chorus)
                {
                    Achievements.instance.accumulateBy("DO_CHORUS", null, 1);

                    if (!TutorialManager.delayChorusSFX())
                    {
                        AudioManager.sendSFXChorus();
                    }
                }
                List<Tile> tiles = this._CurrentChain.getTiles();

                this.superify();

                float chorusDelay = 0f;

                this.consumeTurn(false);
                GameScoreManager.analyseChain(this._CurrentChain);

                this._LastChainEndPos = last.position;

                for (int i = 0; i < tiles.Count; ++i)
                {
                    Tile t = tiles[i];
                    t.setTouched(false);

                    bool collected = false;
                    chorusDelay = 0f;
                    if (!chorus)
                    {
                        this.collectTile(t, 0, CHAIN_DELAY_PER_TILE * i);
                        collected = true;
                    }
                    else if (!t.isNewBomb())
                    {
                        float x = i + CHORUS_INV_ACCELERATION;
                        float logHack = Mathf.Log(x, 2);
                        chorusDelay = (logHack + CHORUS_OFFSET) * CHORUS_LENGTH_MULTP;

                        this.collectTile(t, 0, chorusDelay);

                        // Every chorus delay except the one at the final index is also added to
                        // the last tile.
                        if (i < tiles.Count - 1)
                        {
                            last.addChorusDelay(chorusDelay);
                        }

                        collected = true;

                        // Only the first chain tile plays this extra melody note.
                        if (i == 0)
                        {
                            AudioManager.sendMelodyBang(t.getActsAsColorBits(), 5f);
                        }
                    }
                    if (collected && !(t is MultiTile))
                    {
                        List<Tile> damageEffect = this._Grid.getAdjacentDamaged(t.getX(), t.getY(), true);
                        if (damageEffect != null)
                        {
                            for (int n = 0; n < damageEffect.Count; ++n)
                            {
                                Tile adjacentToChain = damageEffect[n];
                                this.collectTile(adjacentToChain, 5, chorusDelay);
                            }
                        }
                    }
                }
                if (this._CurrentChain.containsHappee())
                {
                    AudioManager.sendSFXHappee();
                }

                AudioManager.sendMelodyBang(this._CurrentChain.getChainColor(), this._CurrentChain.getEffectiveCount());

                break;

            case GameState.STATE_REFILL_AFTER_CHAIN:
                dropTiles();

                break;

            case GameState.STATE_HANDLE_CHORUS:
                this._ChorusSources = new List<Tile>();
                this.handleChorusTiles();

                break;

            case GameState.STATE_ANIMATE_CHORUS:
                // The grande finale reaches this state with no chain, because the connect state
                // clears it, so its bombs explode as not super.
                bool superChorus = this._CurrentChain == null ? false : this._CurrentChain.isSuper();
                this.explodeAndGetVictims(this._ChorusSources, superChorus);

                this.highlightNewBomb(false, null, superChorus);

                break;

            case GameState.STATE_REFILL_AFTER_CHORUS:
                dropTiles();
                break;

            case GameState.STATE_HANDLE_SUPERIFY:
                this.setSuperifyTargets();
                break;

            // Loops with STATE_REFILL_AFTER_DELIVERABLES while bottom-row deliverables are found.
            // When none are left, a booster pass returns to connecting and any other turn goes on
            // to infection. The flag is cleared only after the nested change, so the connect entry
            // still sees it and skips the booster tick.
            case GameState.STATE_REMOVE_DELIVERABLES:
                if (!this.removeDeliverables())
                {
                    if (this._InConsumableFlow)
                    {
                        this.changeState(GameState.STATE_CONNECT);
                        this._InConsumableFlow = false;
                    }
                    else
                    {
                        this.changeState(GameState.STATE_INFECT);
                    }
                }
                break;

            case GameState.STATE_REFILL_AFTER_DELIVERABLES:
                dropTiles();
                break;

            // Only reports to the tutorial; the boss acts in the next state, and only while it has
            // health left.
            case GameState.STATE_BOSS_ABILITIES_CHECK:

                if (this.bossTile != null && this.bossTile.getHealthPrc() > 0 && this.bossTile.willAttackNextTurn())
                {
                    TutorialManager.reportBossAbilityStarting();
                }

                break;

            case GameState.STATE_BOSS_ABILITIES_DO:
                if (this.bossTile != null && this.bossTile.getHealthPrc() > 0)
                {
                    this.bossTile.useAbilities();
                }
                break;

            case GameState.STATE_GRANDE_FINALE_BANNER:
                PopupManager.instance.showBanner<BannerGrandeFinal>("Popups/BannerGrandeFinal", TextManager.Instance.getText("TID_GRANDE_FINALE"));
                this.calculateDynamicMusicChange();
                break;

            case GameState.STATE_OUT_OF_MOVES_LOSING:
                AudioManager.sendStartLoseGameMusic();
                PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText("TID_LOSE"), 0, this.lossBannerShown);

                break;

            case GameState.STATE_GAME_OVER:
                if (this._GrandeFinaleBGParticle != null)
                {
                    Object.Destroy(this._GrandeFinaleBGParticle);
                    this._GrandeFinaleBGParticle = null;
                }

                this._InGameView.resetGraphics();

                this.setEnded();
                break;

            case GameState.STATE_USING_CONSUMABLE:
                // Boosters that need confirmation show the bottom panel. Pointer boosters list
                // every cell they accept, column by column, and start on the middle entry of that
                // list, which must not be empty; other boosters highlight themselves. Boosters
                // without confirmation are applied at once.
                if (this._ActiveConsu.needsConfirm)
                {
                    this._BoosterPanel.setItem(this._ActiveConsu, this._InGameView.bottomRightAnchor, this._InGameView.bottomLeftAnchor);
                    List<GridPos> possibleCenters = new List<GridPos>();

                    if (this._ActiveConsu.needsPointer())
                    {
                        GridPos pos = new GridPos();
                        for (int x = 0; x < this._Grid.getGridW(); ++x)
                        {
                            for (int y = 0; y < this._Grid.getGridH(); ++y)
                            {
                                pos.x = x;
                                pos.y = y;

                                if (this._ActiveConsu.canBeSource(pos))
                                {
                                    possibleCenters.Add(pos);
                                }
                            }
                        }

                        this._SelectedConsuTarget = possibleCenters[possibleCenters.Count / 2];
                        this._ActiveConsu.setTarget(this._SelectedConsuTarget);
                        this.setConsumablePointer(this._SelectedConsuTarget);
                    }
                    else
                    {
                        this._ActiveConsu.highlight();
                    }
                }
                else
                {
                    this.tryApplyBooster();
                }

                break;

            case GameState.STATE_REFILL_AFTER_CONSUMABLE:
                this.dropTiles();
                break;
        }

        // Music is recalculated once per state change when any tile has been collected since the
        // last check.
        if (Tile.checkAndResetTilesCollected())
        {
            this.calculateDynamicMusicChange();
        }
    }

    /// <summary>
    /// Marks a random chainable tile as a new bomb and puts the score animation there. With more
    /// than one turn left it uses an extra turn and marks a second, different tile. The caller uses
    /// one more turn, so a round spends two turns while more than one remains.
    /// </summary>
    private void markGrandeFinaleChorusTiles()
    {
        List<Tile> chainable = new List<Tile>();
        foreach (Tile t in this._Grid.getAllNonEmptyTiles())
        {
            if (t != null && !t.specialMatches(TileBase.SPECIAL_MASK_CANT_CHAIN))
            {
                chainable.Add(t);
            }
        }
        int i = Random.Range(0, chainable.Count);
        Tile currT = chainable[i];
        currT.markAsNewBomb();
        chainable.RemoveAt(i);
        this._LastChainEndPos = currT.getWorldPos();

        if (this.turnsLeft > 1)
        {
            this.consumeTurn(true);
            i = Random.Range(0, chainable.Count);
            currT = chainable[i];
            currT.markAsNewBomb();
        }

        AudioManager.sendSFXGrandeFinaleVictoryScreams();
    }

    /// <summary>
    /// Besides the base turn count, each booster button that has a level consumable slot is told a
    /// turn passed.
    /// </summary>
    public override void consumeTurn(bool inFinaleMode)
    {
        base.consumeTurn(inFinaleMode);
        for (int i = 0; i < this._ConsuButtons.Count; ++i)
        {
            if (i < this.currentLevel.getConsus().Length)
            {
                this._ConsuButtons[i].turnUsed();
            }
        }
    }

    /// <summary>
    /// Rearranges all shufflable tiles and makes sure a chain exists. It first records a random
    /// tile with at least two tightly shufflable neighbours, plus two of those neighbours. Then it
    /// swaps random pairs, and with an odd count the last three rotate. If the board is still
    /// deadlocked, the three recorded cells are painted one color and their specials cleared.
    /// </summary>
    private void startShuffle()
    {
        this._ShufflingTiles = new List<Tile>();
        List<Tile> allTiles = this._Grid.getAllNonEmptyTiles();

        for (int tileInd = 0; tileInd < allTiles.Count; ++tileInd)
        {
            Tile t = allTiles[tileInd];
            if (t != null && !t.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE))
            {
                this._ShufflingTiles.Add(allTiles[tileInd]);
            }
        }

        List<Tile> targets = null;

        List<GridPos> cluster = new List<GridPos>();

        // The search begins at a random index and wraps around, so each tile is tried once.
        int firstInd = Random.Range(0, this._ShufflingTiles.Count);

        for (int i = 0; i < this._ShufflingTiles.Count; ++i)
        {
            int t = (i + firstInd) % this._ShufflingTiles.Count;
            Tile t1FullAlgorithm = this._ShufflingTiles[t];
            targets = this._Grid.getTightShufflableNeighbors(t1FullAlgorithm);
            if (targets.Count >= 2)
            {
                cluster.Add(t1FullAlgorithm.getCoordinates());
                break;
            }
        }

        //if targets.Count < 2 then this is geometrically impossible
        if (targets.Count < 2)
        {
            // No tile has two shufflable neighbours, so no chain of three can be built.
            throw new System.InvalidOperationException("unplayable level");
        }

        int secondInd = Random.Range(0, targets.Count);
        Tile t2FullAlgorithm = targets[secondInd];

        targets.RemoveAt(secondInd);
        cluster.Add(t2FullAlgorithm.getCoordinates());

        int thirdInd = Random.Range(0, targets.Count);
        Tile t3 = targets[thirdInd];
        cluster.Add(t3.getCoordinates());

        // Each round pairs the first remaining tile with a random other and removes both: 5 tiles
        // give one swap and then a three-way rotation of the last three; 4 tiles give two swaps.
        while (this._ShufflingTiles.Count > 1)
        {
            int index = Random.Range(1, this._ShufflingTiles.Count);
            Tile t1 = this._ShufflingTiles[0];
            Tile t2 = this._ShufflingTiles[index];

            int x1 = t1.getX();
            int y1 = t1.getY();
            int x2 = t2.getX();
            int y2 = t2.getY();

            this._ShufflingTiles.RemoveAt(index);
            this._ShufflingTiles.RemoveAt(0);

            if (this._ShufflingTiles.Count == 1)
            {
                Tile t3Inner = this._ShufflingTiles[0];
                this._ShufflingTiles.RemoveAt(0);

                int x3 = t3Inner.getX();
                int y3 = t3Inner.getY();

                this._Grid.placeTile(x2, y2, t1); // a goes to b
                this._Grid.placeTile(x3, y3, t2); // b goes to c
                this._Grid.placeTile(x1, y1, t3Inner); // c goes to a

                t3Inner.setAnimState(CHORUS_SUPER_LIMIT, 1);
            }
            else
            {
                this._Grid.placeTile(x1, y1, t2);
                this._Grid.placeTile(x2, y2, t1);
            }
            t1.setAnimState(CHORUS_SUPER_LIMIT, 1);
            t2.setAnimState(CHORUS_SUPER_LIMIT, 1);
        }
        if (this.checkDeadlocks())
        {
            int color = TileBase.COLOR_BITS_PURPLE;
            for (int x = 0; x < cluster.Count; x++)
            {
                GridPos p = cluster[x];
                Tile t = (Tile)this._Grid.getTile(p.x, p.y);
                // The cluster takes the color of the last of its tiles whose color bits are
                // neither 0 nor COLOR_ALL, defaulting to purple.
                if (t.getColorBits() > 0 && t.getColorBits() != TileBase.COLOR_ALL)
                {
                    color = t.getColorBits();
                }
            }
            for (int x = 0; x < cluster.Count; x++)
            {
                GridPos p = cluster[x];
                Tile t = (Tile)this._Grid.getTile(p.x, p.y);
                t.changeColor(color, 0);
                t.setAnimState(CHORUS_SUPER_LIMIT, 1);
            }
        }

        this.showWandAnimation();
    }

    /// <summary>
    /// Rolls for super tiles after a chain, using the config entry at the chain length, capped at
    /// the last entry. A roll of 0..99 below Prob2 makes two; otherwise a roll below Prob1 makes
    /// one. With Prob2 10 and Prob1 40, a roll of 5 gives two, 25 gives one and 60 gives none.
    /// There is no roll after a win.
    /// </summary>
    private void superify()
    {
        if (this._CurrentChain != null && !GameScoreManager.gameWon)
        {
            int index = System.Math.Min(this._CurrentChain.getCount(), Config.Instance.SuperSpawnManager.All.Count - 1);
            SuperSpawnEntry ss = Config.Instance.SuperSpawnManager.All[index];
            int rnd100 = Random.Range(0, 100);
            if (rnd100 < ss.Prob2)
            {
                this.makeRandomSupers(2);
            }
            else if (rnd100 < ss.Prob1)
            {
                this.makeRandomSupers(1);
            }
        }
    }

    /// <summary>
    /// Any waiting icons are destroyed and dropped. howMany new icons start at the chain's last
    /// tile, or far below the grid when there is no chain; setSuperifyTargets assigns their targets
    /// later.
    /// </summary>
    public void makeRandomSupers(int howMany)
    {
        if (this._SuperifyIcons == null)
        {
            this._SuperifyIcons = new List<SuperifyIcon>();
        }

        while (this._SuperifyIcons.Count > 0)
        {
            Object.Destroy(this._SuperifyIcons[0]);
            this._SuperifyIcons.RemoveAt(0);
        }

        while (--howMany >= 0)
        {
            SuperifyIcon icon = Object.Instantiate(Resources.Load<SuperifyIcon>("Prefabs/SuperifyIcon")) as SuperifyIcon;
            icon.transform.parent = this._Grid._GridParent;
            if (this._CurrentChain != null)
            {
                icon.setStartPos(this._CurrentChain.getLastTile());
            }
            else
            {
                icon.setStartPos(new Vector2(0, -1000f));
            }
            this._SuperifyIcons.Add(icon);
        }
    }

    /// <summary>
    /// Hands the waiting icons to random eligible tiles. A candidate that is already super is
    /// dropped without using an icon. Icons still left when the candidates run out are removed.
    /// Returns true if any icon found a target.
    /// </summary>
    public bool setSuperifyTargets()
    {
        bool ret = false;
        if (this._SuperifyIcons != null)
        {
            List<Tile> targetCandidates = this._Grid.getAllNonEmptyTilesExclude(TileBase.SPECIAL_MASK_CANT_BE_SUPER);
            Tile sT = null;
            while (this._SuperifyIcons.Count > 0 && targetCandidates.Count > 0)
            {
                int rInd = Random.Range(0, targetCandidates.Count);
                sT = targetCandidates[rInd];
                if (!sT.super)
                {
                    ret = true;
                    this._SuperifyIcons[0].setTarget(sT);

                    this._SuperifyIcons.RemoveAt(0);
                }
                targetCandidates.RemoveAt(rInd);
            }
            while (this._SuperifyIcons.Count > 0)
            {
                SuperifyIcon.remove(this._SuperifyIcons[0]);
                Object.Destroy(this._SuperifyIcons[0].gameObject);
                this._SuperifyIcons.RemoveAt(0);
            }
        }
        return ret;
    }

    private void showWandAnimation()
    {
        Animator wand = Resources.Load<Animator>("WandAnimation");
        wand = Object.Instantiate(wand) as Animator;
        wand.transform.parent = GameObject.Find("UI Root").transform;
        wand.transform.localScale = Vector2.one;
        wand.Play("Magic_wand");
    }

    private static int colorSort(Tile a, Tile b)
    {
        if (a.getColorBits() < b.getColorBits())
        {
            return -1;
        }
        return 1;
    }

    /// <summary>
    /// Collects tiles marked as new bombs into _ChorusSources, which the caller must have freshly
    /// created, and clears every tile's adjacent-damage flag.
    /// </summary>
    public void handleChorusTiles()
    {
        List<Tile> sources = this._Grid.getAllNonEmptyTiles();
        foreach (Tile bb in sources)
        {
            if (bb != null)
            {
                bb.tookAdjDamage = false;
                if (bb.isNewBomb())
                {
                    this._ChorusSources.Add(bb);
                }
            }
        }
    }

    /// <summary>
    /// Every collection stamps the objectives-dirty time and passes along the current chain, which
    /// may be null.
    /// </summary>
    public void collectTile(Tile b, int collectType, float delay)
    {
        InGameView.objectivesDirtyTime = Time.realtimeSinceStartup;
        b.collect(collectType, this._CurrentChain, delay);
    }

    /// <summary>
    /// Per-frame tile pass. Tiles ready for destruction are removed: multitiles through the grid,
    /// others by clearing their slot and returning them to the pool. The remaining tiles refresh
    /// dirty graphics and update. Returns true while any updated tile is still animating, which
    /// gates most state changes in update.
    /// </summary>
    public bool preHandleTiles()
    {
        bool stillAnimating = false;
        TileBase[] tiles = this._Grid.getTiles();
        Tile t;
        bool multArrived = false;
        for (int i = 0; i < tiles.Length; ++i)
        {
            if (tiles[i] is Tile)
            {
                t = (Tile)tiles[i];
                bool mt = t is MultiTile;
                if (t != null)
                {
                    if (t.readyForDestruction())
                    {
                        if (mt)
                        {
                            this._Grid.removeMultiTile((MultiTile)t);
                        }
                        else
                        {
                            tiles[i] = null;
                            TilePool.Instance.addTile(t, false);
                        }
                    }
                    else
                    {
                        if (t._TileDirty)
                        {
                            t.updateGraphics(false);
                        }

                        if (mt) // multitile should call its own method arriving/leaving only once so it doesnt cause coroutine overload
                        {
                            // The flag is shared by all multitiles, so only the first multitile
                            // reference met each frame is updated.
                            if (!multArrived)
                            {
                                stillAnimating = t.update() || stillAnimating;
                                multArrived = true;
                            }
                        }
                        else
                        {
                            stillAnimating = t.update() || stillAnimating;
                        }
                    }
                }
            }
        }
        return stillAnimating;
    }

    /// <summary>
    /// Only moves _LastInterval forward on its intervals; no sound is started here.
    /// </summary>
    public void handleIdleSounds()
    {
        this._TimeNow = Time.realtimeSinceStartup;

        if (this._IsTouchStarted)
        {
            if (this._TimeNow > this._LastInterval + UPDATE_INTERVAL && this.getCurrentChain() != null)
            {
                this._LastInterval = this._TimeNow;
            }
        }
        else
        {
            if (this._TimeNow > this._LastInterval + SFX_IDLE_SOUND_LAUNCH_TIME && !this._IsGameEnded
                && this._GameState != GameState.STATE_GAME_OVER)
            {
                this._LastInterval = this._TimeNow;
            }
        }
    }

    /// <summary>
    /// True when all boss bits are in the level's objective bits, whereas isBossOrGrumpeeLevel
    /// needs only one multitile bit.
    /// </summary>
    public bool isBossLevel()
    {
        return (this.currentLevel.objectiveBits & TileBase.SPECIAL_BITS_BOSS) == TileBase.SPECIAL_BITS_BOSS;
    }

    public bool isBossOrGrumpeeLevel()
    {
        return (this.currentLevel.objectiveBits & TileBase.SPECIAL_MASK_MULTITILE) > 0;
    }

    /// <summary>
    /// Debug win: leaves exactly one turn, marks the score as won, and re-enters connect so the win
    /// branch runs.
    /// </summary>
    public void doWinCheat()
    {
        this.addTurns(-(this.turnsLeft - 1));
        GameScoreManager.cheatWin();
        this.changeState(GameState.STATE_CONNECT);
    }

    /// <summary>
    /// Called every frame. It runs the deferred touch-geometry refresh, tile updates, debug keys,
    /// the tutorial pause, the pre-game booster highlight queue, and then the current state's
    /// per-frame step.
    /// </summary>
    public void update()
    {
        if (this._UpdatesToTouchVarUpdate > 0)
        {
            this._UpdatesToTouchVarUpdate--;
            // At zero the grid is rescaled, the touch geometry rebuilt, and the booster pointer
            // placed again at its stored cell.
            if (this._UpdatesToTouchVarUpdate == 0)
            {
                // flush out the changes created by dumb NGUI stuff
                this.rescaleGridOnOrientChange();
                this.initTouchVars();
                if (this._ConsumablePointer != null && this._ActiveConsu != null)
                {
                    this.setConsumablePointer(this._SelectedConsuTarget);
                }
                // and again on the next frame
                this._UpdatesToTouchVarUpdate--;
            }
        }

        this.handleIdleSounds();

        // Tiles are updated even when the tutorial pauses the game below.
        bool stillAnimating = this.preHandleTiles();

        if (Debug.isDebugBuild)
        {
            if (Input.GetKeyUp(KeyCode.A))
            {
                this.addTurns(1);
            }
            else if (Input.GetKeyUp(KeyCode.W))
            {
                this.doWinCheat();
                return;
            }
            else if (Input.GetKeyUp(KeyCode.C))
            {
                this.checkDeadlocks();
                return;
            }
            else if (Input.GetKeyUp(KeyCode.Alpha3))
            {
                this._Grid.getRandom3Chain();
                return;
            }
        }

        if (TutorialManager.pauseGame(0))
        {
            return;
        }

        // Each pre-game booster highlight runs until updatePregameHighlight returns true, and then
        // the next queued one starts.
        if (this._HighlightingBooster != null && this._HighlightingBooster.updatePregameHighlight())
        {
            if (this._UsedPreGameConsus.Count > 0)
            {
                this._HighlightingBooster = this._UsedPreGameConsus[0];
                this._UsedPreGameConsus.RemoveAt(0);
            }
            else
            {
                this._HighlightingBooster = null;
                this._UsedPreGameConsus = null;
            }
        }

        switch (this._GameState)
        {
            // The shuffle flag is cleared only after re-entering connect, so that entry skips the
            // booster tick; stateOld also keeps the tutorial from counting a new turn.
            case GameState.STATE_SHUFFLE:
                if (!stillAnimating)
                {
                    // hack for no data colapse around the bug of losing bgs
                    this.changeState(GameState.STATE_CONNECT);
                    TileBase[] tiles = this._Grid.getTiles();
                    GridCellBG[] cellBGs = this._Grid.getCells();
                    for (int i = 0; i < tiles.Length; i++)
                    {
                        TileBase t = tiles[i];
                        if (t != null)
                        {
                            t.setCurrentBG(cellBGs[i]);
                            if (t is Tile)
                            {
                                ((Tile)t).updateSpecialIcon();
                            }
                        }
                    }

                    this._InShuffleFlow = false;
                }
                break;

            case GameState.STATE_CONNECT:
                // The hint timer only runs when there is no chain, no win, turns left and no
                // tutorial mask.
                if (this._CurrentChain == null && !GameScoreManager.gameWon && this.turnsLeft > 0)
                {
                    if (!TutorialManager.isMasking())
                    {
                        this._HintTimer += Time.deltaTime;
                        if (this._HintTimer > HINT_DELAY)
                        {
                            this.showHint();
                        }
                    }
                }

                break;

            case GameState.STATE_GRANDE_FINALE_CHORUS:
                // Each finale chorus round waits for animations and any banner, then marks bombs
                // and enters the chorus states. Those lead back to connect, and so to the next
                // round, until the turns run out.
                if (!stillAnimating && !PopupManager.instance.isBannerVisible())
                {
                    this._InGameView.updateObjectivesButtons(this, true);
                    this.markGrandeFinaleChorusTiles();
                    this.changeState(GameState.STATE_HANDLE_CHORUS);
                    this.consumeTurn(true);
                }
                break;

            case GameState.STATE_HANDLE_CONNECTED:
                // must do this to be able to change the tiles
                if (!stillAnimating)
                {
                    this.changeState(GameState.STATE_HANDLE_CHORUS);
                }
                break;

            case GameState.STATE_REFILL_AFTER_CHAIN:
                if (!stillAnimating)
                {
                    this.changeState(GameState.STATE_HANDLE_CHORUS);
                }
                break;

            case GameState.STATE_HANDLE_CHORUS:
                if (!stillAnimating) // wait for the start chorus anims to finish
                {
                    this.changeState(GameState.STATE_ANIMATE_CHORUS);
                }

                break;

            case GameState.STATE_ANIMATE_CHORUS:
                if (!stillAnimating)
                {
                    // The turn score is shown once at the chain end after the explosions settle,
                    // then reset for the next turn.
                    if (GameScoreManager.turnScore > 0)
                    {
                        GameScoreManager.showScoreAnim(GameScoreManager.turnScore, this._LastChainEndPos);
                    }

                    GameScoreManager.resetTurnScore();

                    this.changeState(GameState.STATE_REFILL_AFTER_CHORUS);
                }

                break;

            case GameState.STATE_REFILL_AFTER_CHORUS:
                if (!stillAnimating)
                {
                    this.changeState(GameState.STATE_HANDLE_SUPERIFY);
                }
                break;

            case GameState.STATE_HANDLE_SUPERIFY:
                if (!stillAnimating)
                {
                    this.changeState(GameState.STATE_REMOVE_DELIVERABLES);
                }
                break;

            case GameState.STATE_REMOVE_DELIVERABLES:
                if (!stillAnimating)
                {
                    this.changeState(GameState.STATE_REFILL_AFTER_DELIVERABLES);
                }
                break;

            // Refill and removal alternate until removeDeliverables finds nothing; at that point
            // its entry case moves on.
            case GameState.STATE_REFILL_AFTER_DELIVERABLES:
                if (!stillAnimating)
                {
                    this.changeState(GameState.STATE_REMOVE_DELIVERABLES);
                }
                break;

            case GameState.STATE_BOSS_ABILITIES_CHECK:
                if (!stillAnimating)
                {
                    this.changeState(GameState.STATE_BOSS_ABILITIES_DO);
                }
                break;

            case GameState.STATE_BOSS_ABILITIES_DO:
                if (!stillAnimating)
                {
                    this.changeState(GameState.STATE_REFILL_BEFORE_NEW_ROUND);
                }
                break;

            case GameState.STATE_REFILL_BEFORE_NEW_ROUND:
                if (!stillAnimating)
                {
                    this.handleTurnEnd();
                }
                break;

            case GameState.STATE_INFECT:
                if (!stillAnimating)
                {
                    this.changeState(GameState.STATE_BOSS_ABILITIES_CHECK);
                }
                break;

            case GameState.STATE_TAP_REMOVE:
                if (!stillAnimating)
                {
                    this.changeState(GameState.STATE_REFILL_BEFORE_NEW_ROUND);
                }
                break;

            case GameState.STATE_USING_CONSUMABLE:
                // While a booster is active it updates itself. Once it is applied or cancelled,
                // the flow waits for animations, superify icons and the monster hits reported by
                // the view, then refills.
                if (this._ActiveConsu == null)
                {
                    if (!stillAnimating && !SuperifyIcon.active && this._InGameView.allMonstersHitBoss())
                    {
                        AudioManager.playCollectedColorSFXs();
                        this.changeState(GameState.STATE_REFILL_AFTER_CONSUMABLE);
                    }
                }
                else
                {
                    this._ActiveConsu.update();
                }
                break;

            case GameState.STATE_REFILL_AFTER_CONSUMABLE:
                //check if chorus changes more stuff
                if (!stillAnimating && this._InGameView.allMonstersHitBoss())
                {
                    this.changeState(GameState.STATE_REMOVE_DELIVERABLES);
                }
                break;

            case GameState.STATE_GRANDE_FINALE_BANNER:
                if (!stillAnimating)
                {
                    this.changeState(GameState.STATE_CONNECT);
                }
                break;

            // Makes sure the end sequence runs if this state was reached without it.
            case GameState.STATE_GAME_OVER:
                if (!this._IsGameEnded)
                {
                    this.setEnded();
                }
                break;
        }
    }

    /// <summary>
    /// Highlights the given tiles. The pool is grown to at least max(13, count). Every highlight
    /// and tile flag is cleared, then one highlight is placed per tile, with MultiTile entries
    /// flagged true. A null list or a negative strength just clears.
    /// </summary>
    public void paintHighLight(List<Tile> tiles, int highlightStrength, ChorusHighlight.TileHighlight type = ChorusHighlight.TileHighlight.TYPE_CHORUS)
    {
        if (tiles != null)
        {
            this.createHighLightGraphics(Mathf.Max(13, tiles.Count));
        }

        if (this._Highlights != null)
        {
            for (int index = 0; index < this._Highlights.Count; index++)
            {
                this._Highlights[index].disable();
            }
        }

        List<Tile> allTiles = this._Grid.getAllNonEmptyTiles();
        for (int i = 0; i < allTiles.Count; ++i)
        {
            Tile t = allTiles[i];
            if (t != null)
            {
                t.highlightGonnaExplode(false);
            }
        }

        if (highlightStrength >= 0 && tiles != null && tiles.Count > 0)
        {
            bool alreadyYHl = false;
            int index = 0;
            foreach (Tile t in tiles)
            {
                if (t is MultiTile)
                {
                    if (!alreadyYHl)
                    {
                        this._Highlights[index++].setPos(t.getX(), t.getY(), highlightStrength, ChorusHighlight.TileHighlight.TYPE_CHORUS, true);
                        t.highlightGonnaExplode(true);
                    }
                }
                else
                {
                    t.highlightGonnaExplode(true);
                    this._Highlights[index++].setPos(t.getX(), t.getY(), highlightStrength, ChorusHighlight.TileHighlight.TYPE_CHORUS, false);
                }
            }
        }
    }

    /// <summary>
    /// Same as paintHighLight but by grid position. Empty cells get a highlight too, and the type
    /// parameter is passed through.
    /// </summary>
    public void paintHighLightPos(List<GridPos> tilePoss, int highlightStrength, ChorusHighlight.TileHighlight type = ChorusHighlight.TileHighlight.TYPE_CHORUS)
    {
        if (tilePoss != null)
        {
            this.createHighLightGraphics(Mathf.Max(13, tilePoss.Count));
        }

        if (this._Highlights != null)
        {
            for (int index = 0; index < this._Highlights.Count; index++)
            {
                this._Highlights[index].disable();
            }
        }

        List<Tile> allTiles = this._Grid.getAllNonEmptyTiles();
        for (int i = 0; i < allTiles.Count; ++i)
        {
            Tile t = allTiles[i];
            if (t != null)
            {
                t.highlightGonnaExplode(false);
            }
        }

        if (highlightStrength >= 0 && tilePoss != null && tilePoss.Count > 0)
        {
            bool alreadyYHl = false;
            int index = 0;
            foreach (GridPos p in tilePoss)
            {
                int x = p.x, y = p.y;
                Tile t = this._Grid.getNonEmptyTile(x, y);
                if (t == null)
                {
                    this._Highlights[index++].setPos(x, y, highlightStrength, type, false);
                }
                else if (t is MultiTile)
                {
                    if (!alreadyYHl)
                    {
                        this._Highlights[index++].setPos(x, y, highlightStrength, type, true);
                        t.highlightGonnaExplode(true);
                    }
                }
                else
                {
                    t.highlightGonnaExplode(true);
                    this._Highlights[index++].setPos(x, y, highlightStrength, type, false);
                }
            }
        }
    }

    /// <summary>
    /// Grows the pool to at least max(count, MINIMUM_CHORUS), loading the prefab only if needed;
    /// existing highlights are never removed.
    /// </summary>
    private void createHighLightGraphics(int count)
    {
        if (this._Highlights == null)
        {
            this._Highlights = new List<ChorusHighlight>();
        }

        ChorusHighlight template = null;
        while (this._Highlights.Count < count || this._Highlights.Count < MINIMUM_CHORUS)
        {
            if (template == null)
            {
                template = Resources.Load<ChorusHighlight>("Prefabs/ChorusTilePrefab");
            }

            ChorusHighlight go = Object.Instantiate(template) as ChorusHighlight;
            go.gameObject.name = "TileHighlight";
            go.transform.parent = this._Grid._GridParent;
            go.transform.localScale = Vector3.one;

            this._Highlights.Add(go);
        }
    }

    /// <summary>
    /// Collects, as type 2, every deliverable tile in row 0, and returns whether any was found.
    /// </summary>
    private bool removeDeliverables()
    {
        bool deliverablesRemoved = false;
        for (int x = 0; x < this._Grid.getGridW(); ++x)
        {
            TileBase tb = this._Grid.getTile(x, 0);
            if (tb != null && tb is Tile && tb.getSpecialBits() == TileBase.SPECIAL_BITS_DELIVER)
            {
                deliverablesRemoved = true;
                this.collectTile((Tile)tb, 2, 0);
            }
        }
        return deliverablesRemoved;
    }

    /// <summary>
    /// Finishes the level. On a win it resets the fail count, saves progress and shows the win
    /// banner, whose callback opens the post-game popup. On a loss it counts a failure, opens the
    /// post-game popup, sends fail events and removes a heart.
    /// </summary>
    public void setEnded()
    {
        HeartManager.instance.playingEnded();

        if (GameScoreManager.gameWon)
        {
            GeneralManager.resetLevelFailCount(this.currentLevel.levelId);
            GeneralManager.saveLevelProgression(this.currentLevel);

            AudioManager.sendStartWinGameMusic();
            PopupManager.instance.showBanner<BannerWithText>("Popups/BannerWithText", TextManager.Instance.getText("TID_WIN"), 0, this.winBannerShown);
        }
        else
        {
            GeneralManager.addLevelFailCount(this.currentLevel.levelId);
            PopupManager.instance.openPopup<PostGamePopup>("Popups/PostGamePopup");

            CRM.sendEvent("gameplay", "level_" + (currentLevel.levelId + 1).ToString(), null, "fail", null, (currentLevel.levelId + 1).ToString());
            // Send first attempt event only at first level attempt
            if (GeneralManager.currentPlayCountForThisLevel == 1)
            {
                CRM.sendEvent("gameplay", "first_attempt_level_" + (currentLevel.levelId + 1).ToString(), null, "fail", null, (currentLevel.levelId + 1).ToString());
            }

            HeartManager.instance.removeHeart();
        }

        TutorialManager.reportLevelEnd();
        this._IsGameEnded = true;
    }

    public void winBannerShown()
    {
        PopupManager.instance.openPopup<PostGamePopup>("Popups/PostGamePopup");
    }

    public void lossBannerShown()
    {
        PopupManager.instance.openPopup<OutOfMovesPopup>("Popups/OutOfMovesPopup");
    }

    /// <summary>
    /// Continues a lost game with more moves; entering connect with turns left restarts play.
    /// </summary>
    public void resumeEnded(int movesToAdd)
    {
        this.addTurns(movesToAdd);
        this.changeState(GameState.STATE_CONNECT);
    }

    /// <summary>
    /// Every grid tile that canExplode accepts for the source; empty cells are skipped.
    /// </summary>
    public static List<TileBase> getExploders(GridRectangular grid, TileBase b, bool super)
    {
        List<TileBase> ret = new List<TileBase>();

        int W = grid.getGridW();
        int H = grid.getGridH();

        for (int y = 0; y < grid.getGridH(); ++y)
        {
            for (int x = 0; x < grid.getGridW(); ++x)
            {
                TileBase victim = grid.getTile(x, y);
                if (victim != null && canExplode(grid, W, H, b, x, y, victim, super))
                {
                    ret.Add(victim);
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Cells the source would explode, including empty ones, since canExplode accepts a null
    /// victim. Only the first multitile met is listed, at its own coordinates.
    /// </summary>
    public static List<GridPos> getExplodersPos(GridRectangular grid, TileBase b, bool super)
    {
        List<GridPos> ret = new List<GridPos>();

        int W = grid.getGridW();
        int H = grid.getGridH();

        bool alreadyAdd = false;

        for (int y = 0; y < grid.getGridH(); ++y)
        {
            for (int x = 0; x < grid.getGridW(); ++x)
            {
                TileBase victim = grid.getTile(x, y);
                if (canExplode(grid, W, H, b, x, y, victim, super))
                {
                    if (victim is MultiTile)
                    {
                        if (!alreadyAdd)
                        {
                            ret.Add(victim.getCoordinates());
                            alreadyAdd = true;
                        }
                    }
                    else
                    {
                        ret.Add(new GridPos(x, y));
                    }
                }
            }
        }
        return ret;
    }

    public int getRandomChirpeeID()
    {
        int d = Random.Range(1, 5);
        int ret = 1;
        switch (d)
        {
            case 1:
                ret = 1;
                break;

            case 2:
                ret = 2;
                break;

            case 4:
                ret = 4;
                break;

            case 8:
                ret = 8;
                break;

            case 16:
                ret = 16;
                break;
        }
        return ret;
    }

    /// <summary>
    /// A cell explodes when the source reports it in range and it holds either no tile or a tile
    /// that is affected by chorus.
    /// </summary>
    public static bool canExplode(
            GridRectangular grid,
            int gridW, int gridH,
            TileBase source,
            int victX, int victY,
            TileBase victim,
            bool super
    )
    {
        return
                source.inRange(victX, victY, gridW, gridH, super) &&
                (victim == null || !victim.notAffectedByChorus());
    }

    /// <summary>
    /// Counts met objectives. Key -2 is a score target compared with the total score. Other keys
    /// above -2 are compared with collected counts by type, and each met type is cleared from the
    /// unsatisfied special mask. Winning needs as many met as there are objectives: with {-2: 5000,
    /// red: 20}, a score of 5200 and 20 reds collected give 2 of 2.
    /// </summary>
    private bool areLevelWinRequirementsMet()
    {
        int objectivesMet = 0;
        if (this.currentLevel.objectives.Count > 0)
        {
            if (this.currentLevel.objectives.ContainsKey(-2))
            {
                if (GameScoreManager.totalScore >= this.currentLevel.objectives[-2])
                {
                    ++objectivesMet;
                    Console.Log("Total Score Met!!!");
                }
            }
            foreach (KeyValuePair<int, int> v in this.currentLevel.objectives)
            {
                int type = v.Key;
                if (type > -2)
                {
                    int count = -1;
                    if (GameScoreManager.collectedByType.TryGetValue(type, out count))
                    {
                        if (count >= v.Value)
                        {
                            Console.Log("Total Count of special " + v.Key + " Met!!!");
                            ++objectivesMet;
                            GameManager.instance._SpecialTileObjectivesNotSatisfied &= ~type;
                        }
                    }
                }
            }
            if (objectivesMet >= this.currentLevel.objectives.Count)
            {
                Debug.Log("OBJECTIVES MET TRUE");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A booster can only start when none is active and no chain is being drawn; the buttons are
    /// then refreshed.
    /// </summary>
    public void startConsuFlow(ConsumableItem c)
    {
        if (this._ActiveConsu == null && this._CurrentChain == null)
        {
            this._ActiveConsu = c;
            if (this._ActiveConsu != null)
            {
                c.setGame(this);
                this.changeState(GameState.STATE_USING_CONSUMABLE);
                this.updateConsuButtonContent();
            }
        }
    }

    /// <summary>
    /// Applies the active booster. On success it is removed from the inventory, its button is
    /// marked used, it is kept for turn ticking if it has a duration, and it is cleared, so update
    /// waits for its effects and then refills. _InConsumableFlow makes that pass return to connect
    /// without a full turn. On failure, a booster needing confirmation stays active for another
    /// target, and any other booster is cancelled.
    /// </summary>
    public void tryApplyBooster()
    {
        if (this._ActiveConsu.apply())
        {
            CRM.sendEvent("consumable", "consumable_" + this._ActiveConsu.getItemID(), null, "used");

            this._ActiveConsu.playEffect();

            if (this._ConsumablePointer != null)
            {
                this._ConsumablePointer.hide();
            }

            this.paintHighLight(null, -1);
            PlayerProfile.Instance.Inventory.removeItem(this._ActiveConsu);
            this.updateConsuButtonContent(this._ActiveConsu);

            if (this._ActiveConsu.hasDuration())
            {
                this._UsedConsus.Add(this._ActiveConsu);
            }

            this._ActiveConsu = null;
            this._BoosterPanel.setItem(null, this._InGameView.bottomRightAnchor, this._InGameView.bottomLeftAnchor);
            this._InConsumableFlow = true;
        }
        else
        {
            if (!this._ActiveConsu.needsConfirm)
            {
                this.cancelBooster();
            }
        }
    }

    /// <summary>
    /// Clears highlights, pointer and panel. The state stays STATE_USING_CONSUMABLE with no active
    /// booster, so update runs the refill and deliverable steps, and _InConsumableFlow sends that
    /// pass back to connect.
    /// </summary>
    public void cancelBooster()
    {
        foreach (Tile t in this._Grid.getAllNonEmptyTiles())
        {
            if (t != null)
            {
                t.highlightGonnaExplode(false);
            }
        }
        this.paintHighLight(null, -1);
        if (this._ConsumablePointer != null)
        {
            this._ConsumablePointer.hide();
        }
        this._ActiveConsu = null;
        this._BoosterPanel.setItem(null, this._InGameView.bottomRightAnchor, this._InGameView.bottomLeftAnchor);
        this.updateConsuButtonContent();
        this._InConsumableFlow = true;
    }

    /// <summary>
    /// Refreshes the buttons from the level's consumable slots. Buttons are disabled while a popup
    /// is open, and buttons beyond the level's slots are emptied. A slot is unlocked when
    /// lastCompletedLevelID + 2 exceeds its unlock level, or when its unlock level is the current
    /// one-based level: with 4 completed, unlock levels up to 5 are open. usedConsu marks its
    /// button as used.
    /// </summary>
    public void updateConsuButtonContent(ConsumableItem usedConsu = null)
    {
        int lvl = GeneralManager.lastCompletedLevelID;
        bool pop = PopupManager.instance.isPopupOpen();

        for (int i = 0; i < this._ConsuButtons.Count; ++i)
        {
            if (i < this.currentLevel.getConsus().Length && this.currentLevel.getConsus()[i] != null)
            { // has to be redone each time as buttons can disappear
                ConsumablesEntry cEntry = this.currentLevel.getConsus()[i];
                bool unlocked = (lvl + 2) > cEntry.UnlockAtLevel || cEntry.UnlockAtLevel == GameManager.instance.currentLevel.levelId + 1;
                this._ConsuButtons[i].setItemFromEntry(cEntry, !pop, unlocked);
                if (usedConsu != null && usedConsu.getItemID() == cEntry.Id)
                {
                    this._ConsuButtons[i].setUsed();
                }
            }
            else
            {
                this._ConsuButtons[i].setItemFromEntry(null, !pop, false);
            }
        }
    }

    public void consuClicked(ConsumableItem item)
    {
        if (this._GameState == GameState.STATE_CONNECT && item != null && TutorialManager.consumableAllowed(item))
        {
            this.startConsuFlow(item);
        }
    }

    /// <summary>
    /// Tears the level down for a restart. Tiles and backgrounds go back to the pool, the line is
    /// detached before the grid reset and kept for the next init, and the view and pointer are
    /// released.
    /// </summary>
    public override void reset()
    {
        base.reset();
        CollectTileAnimator.resetAll();
        HeartManager.instance.playingEnded();
        this._Highlights = null;

        foreach (TileBase t in this._Grid.getTiles())
        {
            if (t != null)
            {
                TilePool.Instance.tryAddTile(t, false);
            }
        }

        foreach (GridCellBG cell in this._Grid.getCells())
        {
            if (cell != null)
            {
                TilePool.Instance.tryAddBG(cell, false);
            }
        }

        this._Line.disable();
        this._Line.transform.parent = null;

        this._Grid.reset();
        this._InGameView.reset();
        this._InGameView = null;

        if (this._ConsumablePointer != null)
        {
            Object.Destroy(this._ConsumablePointer.gameObject);
            this._ConsumablePointer = null;
        }
        this._IsGrandeBannerShown = false;

        TutorialManager.clean();
    }

    /// <summary>
    /// Releases the view and the pointer without returning any tiles to the pool.
    /// </summary>
    public void clean()
    {
        this._InGameView.clean();
        this._InGameView = null;

        if (this._ConsumablePointer != null)
        {
            Object.Destroy(this._ConsumablePointer.gameObject);
            this._ConsumablePointer = null;
        }

        this._InGameView = null;
    }
}
