using UnityEngine;

/// <summary>
/// Base class to control a given Tutorial sequence
/// Methods are called by the system to try and do set actions (fading, tweening
/// dialog, animation, etc) and to properly display tutorial components
/// </summary>
public class TutorialModule
{

	// constants
	
	public const string PREFS_KEY_TUTORIALS = "tutorial_completed_";

	protected const string FINGER_SPRITE_NAME = "tutorial_hand";
	protected const string ARROW_PREFAB = "Tutorial/TutorialPointer";

	public const int PANEL_DEPTH_GAME = 51;
	public const int PANEL_DEPTH_GAME_POPUP = 15;
	public const int PANEL_DEPTH_POPUP = 60;

	public const int FOG_DEPTH = 10;
	public const int FOGTOP_DEPTH = 11;

	private const int STATE_FADE_IN = 0;
	private const int STATE_DRAW = 1;
	private const int STATE_FADE_OUT = 2;

	// calc to match 5 second drawings in old comp mode tutorials
	private const float DRAW_TIME_PER_TILE = 0.25f;

	private const string LAYER_NAME = "Chirpies";
	private const string CAMERA_LAYER_NAME = "UILayerOnTop";
	private const string TOP_LAYER_NAME = "NGUITopAll";

	//STEP tags
	protected const int STEP_ENTERING_GAME = 0;
	//END

	public const string PARENT_GAMEOBJECT_NAME = "TutorialParent";
	public const string PARENT_GRID_GAMEOBJECT_NAME = "TutorialGridParent";

	// members

	private static readonly Vector3 POINTER_OFFSET = new Vector3(0.25f, 0.6f, 0);

	private float _DrawDuration;
	protected int _DrawState;
	protected float _DrawTimer;

	protected GameObject _HoleParent;
	
	protected GridPos _CustomSpot;

	protected int _Location;
	protected int _Level;

	protected int _Step;
	protected float _StepTime;
	protected bool _WasPaused;
	protected bool _ModuleComplete;
	protected bool _FakeConsuUsed;

	protected Tweener _FadeTween;

	private UIAtlas _Atlas;
	private Texture2D _Mask;

	protected UITexture[] _Fogs; // outer fogs [0] as a l/r/t/b fog rectangle in a frame, the remainder around the hole (cover the screen)
	protected UITexture _Hole; // hole for focus

	protected UISprite _Pointer; // pointer for chains/taps
	protected TutorialPointer _Arrow; // pointer for wheel and other places

	protected TutorialInstructor _Instructor;

	protected float _FogW;
	protected float _FogH;

	protected Vector2[] _Chain; // the chain to draw showing a gesture

	protected UIPanel _TutPanel; // container of some of the tutorial elements
	protected UIPanel _TutGridPanel; // container of some of the tutorial elements
	
	protected Transform _TutParent;
	protected Transform _TutGridParent;

	private int _UpdatesToTutorialAdjust = 0;
	// methods

	public TutorialModule (int level, int location) {
		_Location = location;
		_Level = level;

		var uiRootCameraTrans = GameObject.Find ("UI Root").transform.FindChild("Camera");
		GameObject tutGO = GameObject.Find(PARENT_GAMEOBJECT_NAME);
		if(tutGO != null){
			_TutParent = tutGO.transform;
		}else{
			_TutParent = new GameObject(PARENT_GAMEOBJECT_NAME).transform;
		}
		
		// Both parents are found again or made if absent, then put under the UI camera. Several
		// modules then share one pair of parents and panels, not a new pair for each instance.
		_TutParent.transform.parent = uiRootCameraTrans;
		

		_TutPanel = _TutParent.gameObject.GetComponent<UIPanel>();
		if (_TutPanel == null) {
			_TutPanel = _TutParent.gameObject.AddComponent<UIPanel>();
		}
		
		_TutParent.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
		_TutParent.transform.localScale = Vector3.one;
		_TutParent.transform.position = Vector3.zero;

		var gridTrans = uiRootCameraTrans.FindChild(PARENT_GRID_GAMEOBJECT_NAME);
		if(gridTrans != null){
			_TutGridParent = gridTrans;
		}else{
			_TutGridParent = new GameObject(PARENT_GRID_GAMEOBJECT_NAME).transform;
		}
		_TutGridParent.parent = uiRootCameraTrans;
		
		_TutGridPanel = _TutGridParent.gameObject.GetComponent<UIPanel>();
		if (_TutGridPanel == null) {
			_TutGridPanel = _TutGridParent.gameObject.AddComponent<UIPanel>();
		}
		
		_TutGridParent.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
		
		setDepth(PANEL_DEPTH_GAME);
		_FadeTween = new Tweener();

		// The step here is always 0, so every new module reports step_0. Levels are reported
		// 1-based.
		CRM.sendEvent("player","tutorial_" + (_Level + 1),null,"step_" + _Step);
	}

	/// <summary>
	/// A module counts as complete only after at least half a second of step time has passed since
	/// saveAsCompleted. A later advance() resets _StepTime to 0 and restarts that wait.
	/// </summary>
	public bool moduleComplete { get { return _ModuleComplete && _StepTime > 0.5f; } }
	public bool fakeConsuUsed { get { return _FakeConsuUsed; } }

	// properties

	public UIAtlas Atlas { 
		get { 
			if (_Atlas == null) {
				_Atlas = Resources.Load<UIAtlas>("UIAtlases/TutorialAtlas");
			}
			return _Atlas;
		}
	}

	public Texture2D Mask { 
		get { 
			if (_Mask == null) {
				_Mask = Resources.Load<Texture2D>("Tutorial/186x186_tutorial_01");
			}
			return _Mask;
		}
	}

	/// <summary>
	/// The tutorial panel always sits one depth above the grid panel, so the instructor and arrow
	/// under _TutParent draw over the hole and fog under _TutGridParent.
	/// </summary>
	private void setDepth(int i){
		_TutPanel.depth = i + 1;
		_TutGridPanel.depth = i;
	}

	#region reporting
	
	/// <summary>
	/// This is called for each color turn change. Turn '0' is the first turn (after two orbs have fallen).
	/// Allows us to do automatic advances per module, without coding it into the main loop
	/// The base class does nothing, so child classes will overload this. 
	/// </summary>
	/// <param name="changedTo">Changed to.</param>
	public virtual void reportTurnChange(int changedTo) {

	}

	
	/// <summary>
	/// This allows the tutorials to clean up after themselves, which may be different for each tutorial (heh).
	/// For example, in a cheat heavy tutorial, we'd want to do something different than a done-by-the-book
	/// </summary>
	public virtual void reportLevelEnd() {
		enableTiles();
	}

	#endregion

	#region state/step control

	/// <summary>
	/// Advance the module to the next step
	/// </summary>
	protected virtual void advance() {
		_Step++;
		_StepTime = 0;

		CRM.sendEvent("player","tutorial_" + (_Level + 1),null,"step_" + _Step);
	}

	/// <summary>
	/// Gets the minimum chain length for this tutorial module.
	/// This may be in the flow, not just initialized overall, so we check this every time.
	/// </summary>
	/// <returns>The minimum chain length.</returns>
	public virtual int getMinimumChainLength() {
		return 0;
	}

	/// <summary>
	/// Determines whether this instance [can use grand finale].
	/// </summary>
	/// <returns><c>true</c> if this instance [can use grand finale]; otherwise, <c>false</c>.</returns>
	public virtual bool allowGrandFinale() {
		return false;
	}

	#endregion

	#region masking

	/// <summary>
	/// Mask the specified tiles field with a specific fog size and mask.
	/// Centered around a tile
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="angle">Angle.</param>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	public virtual void maskTiles(int x, int y, float angle, int width, int height, float fadeDuration = 0){
		if(GameManager.instance != null){
			Transform ptrans = GameManager.instance.game.getGrid()._GridParent;
			
			// update gridParent to transform of current game

			
			_TutGridParent.localScale = ptrans.localScale;
			_TutGridParent.localPosition = ptrans.localPosition;
		}

		// Centre of tile (x, y) in grid units. Tile (2, 3) maps to (2.5, 3.5) * LARGE_SIZE.
		Vector3 gridBasedHolePosition = new Vector3((x + 0.5f) * TileBase.LARGE_SIZE, (y + 0.5f) * TileBase.LARGE_SIZE, 0);
		// Moves the bottom-left pivots back by half a tile, so the hole starts at the corner of
		// tile (x, y) and not at its centre.
		Vector3 masksOffset = new Vector3(-TileBase.LARGE_SIZE / 2, -TileBase.LARGE_SIZE / 2, 0);
		int holeW = TileBase.LARGE_SIZE * width;
		int holeH = TileBase.LARGE_SIZE * height;

		if (_HoleParent != null) {
			GameObject.Destroy(_HoleParent);
		}

		_HoleParent = new GameObject();
		_HoleParent.gameObject.name = "TutorialHoleParent";
		_HoleParent.transform.parent = _TutGridParent;
		_HoleParent.transform.localScale = Vector3.one;
		_HoleParent.transform.localPosition = gridBasedHolePosition;
		_HoleParent.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
		
		// A height of 0 covers the whole screen with one fog and creates no hole. _Hole is left at
		// whatever value it had before.
		if (height == 0) {
		// single mask over entire screen
			UITexture fogTexture = new GameObject().AddComponent<UITexture>();
			fogTexture.gameObject.name = "fog0";
			fogTexture.mainTexture = Mask;
			fogTexture.transform.parent = _HoleParent.transform;
			fogTexture.transform.localScale = Vector3.one;
			fogTexture.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
			fogTexture.depth = FOG_DEPTH; // fog is below hole, for tweening
			fogTexture.pivot = UIWidget.Pivot.Center;
			fogTexture.transform.position = Vector3.zero;
			fogTexture.width = (int) ScreenSizer.DEV_RESOLUTION_H * 2;
			fogTexture.height = (int) ScreenSizer.DEV_RESOLUTION_H * 2;

			_Fogs = new UITexture[1];
			_Fogs[0] = fogTexture;
		}
		else {
			_Hole = new GameObject().AddComponent<UITexture>();
			_Hole.mainTexture = Resources.Load<Texture2D>("Tutorial/" + getMaskName());
			_Hole.gameObject.name = "TutorialHole";
			_Hole.pivot = UIWidget.Pivot.BottomLeft;
			_Hole.transform.parent = _HoleParent.transform;
			_Hole.transform.localScale = Vector3.one;
			_Hole.transform.localPosition = masksOffset;
			_Hole.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
			_Hole.depth = FOG_DEPTH; // fog is below hole, for tweening
			_Hole.width = holeW;
			_Hole.height = holeH;
			
			// surround the hole with a "fog" consisting of 4 masks, one above, one below, one to the right, and one to the left
			// the hole offsets should allow this to support even huge amounts , though maybe not really giant :)
			_Fogs = new UITexture[4];

			for (int i = 0; i < _Fogs.Length; i++) {
				UITexture fogTexture = new GameObject().AddComponent<UITexture>();
				fogTexture.gameObject.name = "fog" + i;
				fogTexture.mainTexture = Mask;
				fogTexture.transform.parent = _HoleParent.transform;
				fogTexture.transform.localScale = Vector3.one;
				fogTexture.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
				fogTexture.depth = FOG_DEPTH; // fog is below hole, for tweening
				if (i == 0) {
					fogTexture.pivot = UIWidget.Pivot.BottomLeft;
					// Fog 0 is the band above the hole. It is 3 screen heights square and starts
					// 1.5 screen heights to the left, so it still covers the screen when the
					// parent is rotated.
					fogTexture.transform.localPosition = new Vector3(-ScreenSizer.DEV_RESOLUTION_H * 1.5f, holeH, 0f) + masksOffset;
					fogTexture.width = (int) ScreenSizer.DEV_RESOLUTION_H * 3;
					fogTexture.height = (int) ScreenSizer.DEV_RESOLUTION_H * 3;
				}
				else if (i == 1) {
					fogTexture.pivot = UIWidget.Pivot.TopLeft;
					fogTexture.transform.localPosition = new Vector3(-ScreenSizer.DEV_RESOLUTION_H * 1.5f, 0f, 0f) + masksOffset;
					fogTexture.width = (int) ScreenSizer.DEV_RESOLUTION_H * 3;
					fogTexture.height = (int) ScreenSizer.DEV_RESOLUTION_H * 3;
				}
				else if (i == 2) {
					fogTexture.pivot = UIWidget.Pivot.BottomRight;
					// Fogs 2 and 3 fill the hole's own rows to the left and the right. Fogs 0 and
					// 1 already cover everything above and below.
					fogTexture.transform.localPosition = masksOffset;
					fogTexture.width = (int) ScreenSizer.DEV_RESOLUTION_H;
					fogTexture.height = holeH;
				}
				else {
					fogTexture.pivot = UIWidget.Pivot.BottomLeft;
					fogTexture.transform.localPosition = new Vector3(_Hole.width, 0f, 0f) + masksOffset;
					fogTexture.width = (int) ScreenSizer.DEV_RESOLUTION_H;
					fogTexture.height = holeH;
				}
				
				_Fogs[i] = fogTexture;
			}
		
			// The rotation turns the hole and its four fogs together about the hole parent's
			// origin, which is the centre of tile (x, y).
			_HoleParent.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		}

		if (fadeDuration > 0) {
			_FadeTween.easeFromTo(Vector3.zero, Vector3.one, fadeDuration, Easing.Linear, fadedIn);

			// start hidden
			if (_Hole != null) _Hole.alpha = 0;
			// The fogs and hole start transparent, and update() raises their alpha from the
			// tween's x progression. When the fade ends, fadedIn moves the module to the next
			// step.
			for (int i = _Fogs.Length; --i >= 0; ) _Fogs[i].alpha = 0;
		}
	}

	public virtual void maskPosition(float x, float y, float angle, int width, int height, float fadeDuration = 0){
		if(GameManager.instance != null){
			Transform ptrans = GameManager.instance.game.getGrid()._GridParent;
			
			// update gridParent to transform of current game
			_TutGridParent.localScale = ptrans.localScale;
			_TutGridParent.localPosition = ptrans.localPosition;
		}

		// An open popup raises the panels above the popup layer so the mask stays visible on top
		// of it.
		if(PopupManager.instance.isPopupOpen()){
			setDepth(PANEL_DEPTH_POPUP);
		}else{
			setDepth(PANEL_DEPTH_GAME_POPUP);
		}

		// The parent's scale was just copied from the grid, and is reset to 1 here. Only its
		// copied position remains, so width and height are used as UI units.
		_TutGridParent.transform.localScale = Vector3.one;

		var uiRootTrans = GameObject.Find ("UI Root").transform;
		var camTrans = uiRootTrans.FindChild ("Camera");
		float uiScale = camTrans.transform.position.y * 1024;
		
		Vector3 screenPos = new Vector3 (x,y,0);
		Vector3 masksOffset = new Vector3(0,0,0);
		
		if (_HoleParent != null) {
			GameObject.Destroy(_HoleParent);
		}
		
		_HoleParent = new GameObject();
		_HoleParent.gameObject.name = "TutorialHoleParentPos";
		_HoleParent.transform.parent = _TutGridParent;
		_HoleParent.transform.localScale = Vector3.one;
		_HoleParent.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
		
		_HoleParent.transform.localScale = Vector3.one;
		_HoleParent.transform.position = screenPos;
		
		_Hole = new GameObject().AddComponent<UITexture>();
		_Hole.mainTexture = Resources.Load<Texture2D>("Tutorial/" + getMaskName());
		_Hole.gameObject.name = "TutorialHole";
		_Hole.pivot = UIWidget.Pivot.Center;
		_Hole.transform.parent = _HoleParent.transform;
		_Hole.transform.localScale = Vector3.one;
		_Hole.transform.localPosition = masksOffset;
		_Hole.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
		_Hole.depth = FOG_DEPTH; // fog is below hole, for tweening
		_Hole.width = width;
		_Hole.height = height;

		int halfHeight = height/2;
		int halfWidth = width/2;
		
		// surround the hole with a "fog" consisting of 4 masks, one above, one below, one to the right, and one to the left
		// the hole offsets should allow this to support even huge amounts , though maybe not really giant :)
		_Fogs = new UITexture[4];
		
		for (int i = 0; i < _Fogs.Length; i++) {
			UITexture fogTexture = new GameObject().AddComponent<UITexture>();
			fogTexture.gameObject.name = "fog" + i;
			fogTexture.mainTexture = Mask;
			fogTexture.transform.parent = _HoleParent.transform;
			fogTexture.transform.localScale = Vector3.one;
			fogTexture.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
			fogTexture.depth = FOG_DEPTH; // fog is below hole, for tweening

			// screenPos is multiplied by 1024 here, as uiScale is, to turn world position into UI
			// units.
			var localPos = screenPos * 1024;

			float uiHeightDiv2 = ScreenSizer.DEV_RESOLUTION_H;
			float uiWidthDiv2 = ScreenSizer.DEV_RESOLUTION_W;
			float halfUiW = uiWidthDiv2/2;
			float halfUiH = uiHeightDiv2/2;

			int right = (int)(halfUiW + localPos.x - halfWidth)+1;
			int left = (int)(halfUiW - localPos.x - halfWidth) +1;
			int top = (int)(halfUiH + localPos.y - uiScale - halfHeight)+1;
			int bottom = (int)(halfUiH - localPos.y + uiScale - halfHeight)+1;

			Vector2 localPosLocal;
			if (i == 0) {
				fogTexture.pivot = UIWidget.Pivot.BottomLeft;
				localPosLocal = new Vector2(-uiHeightDiv2 * 2, halfHeight);
				fogTexture.width = (int) (uiHeightDiv2 * 4);
				fogTexture.height = (int) (uiHeightDiv2 * 2);
			}
			else if (i == 1) {
				fogTexture.pivot = UIWidget.Pivot.TopLeft;
				localPosLocal = new Vector2(-uiHeightDiv2 * 2, -halfHeight);
				fogTexture.width = (int) (uiHeightDiv2 * 4);
				fogTexture.height = (int) (uiHeightDiv2 * 2);
			}
			else if (i == 2) {
				fogTexture.pivot = UIWidget.Pivot.BottomRight;
				localPosLocal = new Vector2(-halfWidth, -halfHeight);
				fogTexture.width = (int) (uiHeightDiv2 * 2);
				// The side fogs match the hole height exactly. The top and bottom fogs begin at
				// plus and minus halfHeight, so the four pieces meet the hole's edges.
				fogTexture.height = height;
			}
			else {
				fogTexture.pivot = UIWidget.Pivot.BottomLeft;
				localPosLocal = new Vector2(halfWidth, -halfHeight);
				fogTexture.width = (int) (uiHeightDiv2 * 2);
				fogTexture.height = height;
			}

			fogTexture.transform.localPosition = localPosLocal;
			
			_Fogs[i] = fogTexture;
		}
		_HoleParent.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		
		if (fadeDuration > 0) { 
			_FadeTween.easeFromTo(Vector3.zero, Vector3.one, fadeDuration, Easing.Linear, fadedIn);
			
			// start hidden
			_Hole.alpha = 0;
			for (int i = _Fogs.Length; --i >= 0; ) _Fogs[i].alpha = 0;
		}
	}

	
	/// <summary>
	/// By default, a tutorial module moves to the next step when the 
	/// tutorial fade in animation is complete
	/// </summary>
	protected virtual void fadedIn() {
		advance();
	}


	/// <summary>
	/// By default, a tutorial module moves to the next step when the 
	/// tutorial fade out animation is complete
	/// </summary>
	protected virtual void fadedOut() {
		advance();
	}


	/// <summary>
	/// Disables the tiles except tiles that match the specified color.
	/// </summary>
	protected void disableTilesExceptColor(int color, int special) {
		GridRectangular gr = GameManager.instance.game.getGrid();
		TileBase[] tiles = gr.getTiles();
		TileBase tile;

		// Like the other loops here, empty slots in getTiles() are skipped.
		for (int i = tiles.Length; --i >= 0; ) {
			tile = tiles[i];
			if (tile == null) continue;
			// color and special are bitmasks. A tile stays usable if any of its color bits or any
			// of its special bits overlap them. Passing 0 for both disables every tile.
			if ((tile.getColorBits() & color) != 0 || (tile.getSpecialBits() & special) != 0) {
				tile.setColliderStatus(); // to reenable
			}
			else {
				tile.disableCollider();
			}
		}
	}

	
	/// <summary>
	/// Disables the tiles except at the specified positions (x,y). All other tiles have colliders turned off
	/// </summary>
	/// <param name="positions">Positions.</param>
	protected void disableTilesExcept(Vector2[] positions) {
		GridRectangular gr = GameManager.instance.game.getGrid();
		TileBase[] tiles = gr.getTiles();
		Tile tile;

		// Every tile is disabled first and then only the listed ones are turned back on. Positions
		// that are empty or missing are skipped, and a null array leaves all tiles disabled.
		foreach (TileBase t in tiles) {
            if(t != null)
            {
                t.disableCollider();
            }
		}

		if (positions != null) {
			foreach (Vector2 p in positions) {
				tile = gr.getNonEmptyTile((int) p.x, (int) p.y);
				if (tile != null) tile.setColliderStatus(); // to reenable
			}
		}
	}

	protected void disableTilesExcept(GridPos position) {
		GridRectangular gr = GameManager.instance.game.getGrid();
		TileBase[] tiles = gr.getTiles();
		Tile tile;
		
		// This loop skips null entries, like the array overload above.
		foreach (TileBase t in tiles) {
			if (t != null) t.disableCollider();
		}

		tile = gr.getNonEmptyTile(position.x, position.y);

		if (tile != null) tile.setColliderStatus(); // to reenable
	}

	/// <summary>
	/// Enables the colliders of all tiles.
	/// </summary>
	protected void enableTiles() {
		if(GameManager.instance != null && GameManager.instance.game != null){
			GridRectangular gr = GameManager.instance.game.getGrid();
			TileBase[] tiles = gr.getTiles();
			foreach (TileBase t in tiles) {
				if(t != null)
				{
					t.setColliderStatus();
				}
			}
		}

	}

	
	/// <summary>
	/// Hides the mask, pointer and hole
	/// </summary>
	/// <param name="delay">Delay.</param>
	protected void hideHighlights(float delay = 0) {

		if (delay == 0) {
			destroyMasks();
		}
		else {
			// The tween goes from 1 to 0 and update() copies it into the alpha, so the masks fade
			// out and are then destroyed. Here the delay value is used as the fade length.
			_FadeTween.easeFromTo(Vector3.one, Vector2.zero, delay, null, destroyMasks);
		}
	}


	/// <summary>
	/// Destroys the masks.
	/// </summary>
	protected void destroyMasks() {
		if (_Fogs != null) {
			for (int i = 0; i < _Fogs.Length; i++) {
				if (_Fogs[i] != null) {
					GameObject.Destroy(_Fogs[i].gameObject);
				}
			}
			
			_Fogs = null;
		}

		if (_Pointer != null) {
			GameObject.Destroy(_Pointer.gameObject);
			_Pointer = null;
		}

		if (_Hole != null) {
			GameObject.Destroy(_Hole.gameObject);
			_Hole = null;
		}

		_Chain = null;

		// Destroying the masks also enables every tile again, so hiding the highlights lifts any
		// tile restriction.
		enableTiles();
	}

	
	/// <summary>
	/// Hides the finger.
	/// </summary>
	protected void hideFinger() {
		if (_Pointer != null) {
			GameObject.Destroy(_Pointer.gameObject);
			_Pointer = null;
		}
	}

	
	/// <summary>
	/// Points the and only enable tile.
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="disable">If set to <c>true</c> also disable all others.</param>
	protected void pointAndOnlyEnableTile(GridPos position, bool disable) {

		// Enabling all tiles first clears any restriction left by the previous step before the new
		// one is applied.
		enableTiles(); // to reset tiles next step
		if (disable) {
			disableTilesExcept(position);
		}
		
		if (_Pointer == null) {
			_Pointer = new GameObject().AddComponent<UISprite>();
		}
		_Pointer.transform.parent = _TutGridParent;
		_Pointer.transform.localScale = Vector3.one;
		_Pointer.atlas = Atlas;
		_Pointer.spriteName = FINGER_SPRITE_NAME;
		_Pointer.pivot = UIWidget.Pivot.TopLeft;
		_Pointer.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
		_Pointer.depth = FOGTOP_DEPTH;
		// POINTER_OFFSET moves the fingertip by a fraction of a tile. For tile (2, 3) the hand
		// sits at (2.25, 3.6) * LARGE_SIZE.
		_Pointer.transform.localPosition = (POINTER_OFFSET + position) * TileBase.LARGE_SIZE;
		_Pointer.MakePixelPerfect();
	}


	/// <summary>
	/// Modifies the position of the arrow and its rotation
	/// </summary>
	/// <param name="position">Position to move the arrow to.</param>
	/// <param name="angle">Angle to rotate the arrow as.</param>
	/// <param name="grid">Whether to place the arrow under the grid parent.</param>
	protected void arrowHighlight(Vector2 position, float angle,bool grid = true) {
		if (_Arrow == null) {
			_Arrow = Object.Instantiate(Resources.Load<TutorialPointer>(ARROW_PREFAB)) as TutorialPointer;
		}

		if(grid){
			_Arrow.transform.parent = _TutGridParent;
		}else{
			_Arrow.transform.parent = _TutParent;
		}
		
		_Arrow.transform.localScale = Vector3.one;
		_Arrow.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
		_Arrow.transform.position = position;
		_Arrow.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);

		if(PopupManager.instance.isPopupOpen()){
			_Arrow.depth = PopupManager.ongoingDepth + 5 + 1;
		}else{
			_Arrow.depth = PANEL_DEPTH_GAME_POPUP;
		}

		_Arrow.show();
	}


	/// <summary>
	/// Hides the arrow.
	/// </summary>
	protected void hideArrow() {
		if (_Arrow != null) {
			_Arrow.hide();
		}
	}


	/// <summary>
	/// Sets up a hand that is used to point at a chain, left to right and back
	/// </summary>
	/// <param name="positions">Positions.</param>
	protected void highlightChain(Vector2[] positions) {
		// Total time the hand spends moving, 0.25s per tile. A 20 tile chain takes 5 seconds and a
		// 4 tile chain takes 1 second.
		_DrawDuration = positions.Length * DRAW_TIME_PER_TILE;

		disableTilesExcept(positions); // firstly, position - we'll make only this one enabled
		_Chain = positions;
		// A single tile needs no drag gesture, so no hand is created. Tiles are still limited to
		// that one.
		if (_Chain.Length > 1) {
			if (_Pointer == null) {
				_Pointer = new GameObject().AddComponent<UISprite>();
			}
			_Pointer.transform.parent = _TutGridParent;
			_Pointer.transform.localScale = Vector3.one;
			_Pointer.atlas = Atlas;
			_Pointer.spriteName = FINGER_SPRITE_NAME;
			_Pointer.pivot = UIWidget.Pivot.TopLeft;
			_Pointer.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);
			_Pointer.depth = FOGTOP_DEPTH;
			_Pointer.transform.localPosition = (POINTER_OFFSET + new Vector3(_Chain[0].x, _Chain[0].y, 0)) * TileBase.LARGE_SIZE;
			// The hand starts invisible and at the first tile. update() fades it in before moving
			// it along the chain.
			_Pointer.alpha = 0;
			_Pointer.MakePixelPerfect();
		}
	}


	/// <summary>
	/// Shows the Instructor giving Tutorial guidance
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="instructorPos">Instructor position.</param>
	/// <param name="bubblePos">Bubble position.</param>
	public void showInstructor(string text, int instructorPos, int bubblePos, bool showButton = false) {
		if (_Instructor == null) {
			GameObject go = Object.Instantiate(Resources.Load<GameObject>("Tutorial/TutorialInstructor")) as GameObject;
			_Instructor = go.GetComponent<TutorialInstructor>();
		}

		_Instructor.transform.parent = _TutParent;
		_Instructor.transform.localScale = Vector3.one * ScreenSizer.smallWidthScale; // probably 1
		_Instructor.gameObject.layer = LayerMask.NameToLayer(TOP_LAYER_NAME);

		_Instructor.setGuyPlacement(instructorPos, bubblePos, text, showButton);
	}


	/// <summary>
	/// Hides the instructor.
	/// </summary>
	/// <param name="immediate">Skip the animation?</param>
	public void hideInstructor(bool immediate = true) {
		if (immediate) {
			destroyInstructor();
		}
		else if (_Instructor != null) {
			_Instructor.hide(destroyInstructor);
		}
	}


	/// <summary>
	/// Destroys the instructor.
	/// </summary>
	public void destroyInstructor() {
		if (_Instructor != null) {
			GameObject.Destroy(_Instructor.gameObject);
			_Instructor = null;
		}
	}


	/// <summary>
	/// Checks if module has removed masks and text follow up and hidden the instructor
	/// </summary>
	/// <returns><c>true</c>, if hidden was instructored, <c>false</c> otherwise.</returns>
	public bool instructorHidden() {
		// The pointer and hole are not checked here, only the fogs and the instructor.
		return _Fogs == null && _Instructor == null;
	}


	/// <summary>
	/// Determines whether this <see cref="TutorialModule"/> allow buttons such as a booster tap be on while this step is in effect.
	/// This is the "default" but not necessarily the state used in every tutorial module - one may choose not to allow buttons to be tapped,
	/// for example.
	/// </summary>
	/// <returns><c>true</c> if allow buttons; otherwise, <c>false</c>.</returns>
	public bool allowButtonsDefault() {
		// Buttons stay locked while step 0 is in progress and while any fog or instructor is on
		// screen.
		return instructorHidden() && _Step > 0;
	}

	
	/// <summary>
	/// Determines whether this instance can use the specified item.
	/// The default state is that the player can't, so the module must allow this
	/// for the item to be tappable, which is concerned more on the needs of being able to play the tutorial
	/// than giving the player options or control.
	/// </summary>
	/// <returns><c>true</c> if this instance [can use the specified item] otherwise, <c>false</c>.</returns>
	public virtual bool consumableAllowed(ConsumableItem item) {
		return false;
	}

	/// <summary>
	/// Determines whether this instance can use pre game popup booster.
	/// </summary>
	/// <returns><c>true</c> if this instance start booster allowed; otherwise, <c>false</c>.</returns>
	public virtual bool startBannerAllowed() {
		return false;
	}
	
	public virtual bool endBannerAllowed() {
		return false;
	}

	#endregion

	/// <summary>
	/// Find the step in progress and any other boilerplate work
	/// </summary>
	public virtual void update() {
		if(_UpdatesToTutorialAdjust > 0){
			_UpdatesToTutorialAdjust--;
			if(_UpdatesToTutorialAdjust == 0){
				doAdjustOrientation();
				// This second decrement moves the counter from 0 to -1. The outer check then stays
				// false, so the re-layout runs once per adjustOrientation call and not on every
				// later frame.
				_UpdatesToTutorialAdjust--; // we don't expect there will be three attempts to rotate the device... do expect some games to build layouts this length plus a frame render or 3
			}
		}

		_StepTime += Time.deltaTime;

		// update the hole/fog tween which fates them in/out
		if (_FadeTween.animating) {
			_FadeTween.update(true);
			if (_Hole != null) _Hole.alpha = _FadeTween.progression.x;
			if (_Fogs != null) for (int i = _Fogs.Length; --i >= 0; ) _Fogs[i].alpha = _FadeTween.progression.x;
		}

		// update the finger placement
		if (_Chain != null && _Pointer != null && _Chain.Length > 1) {

			if (_DrawState == STATE_FADE_IN) {
				_Pointer.alpha += Time.deltaTime;
				if (_Pointer.alpha >= 1) {
					_DrawState = STATE_DRAW;
				}
			}
			else if (_DrawState == STATE_DRAW) {

				_DrawTimer += Time.deltaTime;
				if (_DrawTimer < _DrawDuration) {
					// still have settings, with no rest, so we copy the way the chain display works to know where we're at on the chain in progress
					float tileSeg = _DrawDuration / (_Chain.Length - 1);
					// Picks the segment the pointer is on. With 4 tiles the duration is 1.0s,
					// giving 3 segments of about 0.333s; at 0.5s this gives index (int)(0.5 * 3) =
					// 1, so the hand sits between tiles 1 and 2.
					int startIdx = (int) (_DrawTimer / _DrawDuration * (_Chain.Length - 1));
					// Fraction through the current segment. With 0.333s segments, 0.5s leaves
					// 0.167s, so the pointer is about halfway along segment 1.
					float segProgress = (_DrawTimer % tileSeg) / tileSeg;
					Vector3 linePos = (_Chain[startIdx + 1] - _Chain[startIdx]) * segProgress + _Chain[startIdx];
					_Pointer.transform.localPosition = (POINTER_OFFSET + linePos) * TileBase.LARGE_SIZE;
				}
				else {
					int ct = _Chain.Length - 1;
					_DrawTimer = 0;
					_DrawState = STATE_FADE_OUT;
					_Pointer.transform.localPosition = (POINTER_OFFSET + new Vector3(_Chain[ct].x, _Chain[ct].y, 0)) * TileBase.LARGE_SIZE;
				}
			}
			else if (_DrawState == STATE_FADE_OUT) {

				_Pointer.alpha -= Time.deltaTime;
				if (_Pointer.alpha <= 0) {
					// Once the hand has faded out it goes back to the first tile and starts fading
					// in again. The gesture loops until _Chain or _Pointer is cleared.
					_DrawState = STATE_FADE_IN;
					_Pointer.transform.localPosition = (POINTER_OFFSET + new Vector3(_Chain[0].x, _Chain[0].y, 0)) * TileBase.LARGE_SIZE;
				}
			}
		}
	}


	public virtual void reportGrandFinale() {

	}


	public virtual void reportchainLength(int val) {
		// do nothing by default
	}

	public virtual void reportBossAbilityStarting() {

	}

	/// <summary>
	/// Gets the name of the texture in Resources/Tutorial/ to use as the fog "window" or circle or blob.
	/// </summary>
	/// <returns>The mask name.</returns>
	public virtual string getMaskName() {
		return "186x186_tutorial_06"; // default
	}


	/// <summary>
	/// Removes extra bits added by previous use of tutorials, exact effect depends on subclass
	/// </summary>
	public void clean() {
		// Children are destroyed from the last index down. Unity only destroys objects at the end
		// of the frame, so childCount does not shrink during the loop.
		int ct = 0;
		if (_TutGridParent != null) {
			ct = _TutGridParent.childCount;
			while (ct > 0) {
				GameObject.Destroy(_TutGridParent.GetChild(--ct).gameObject);
			}
		}

		if (_TutParent != null) {
			ct = _TutParent.childCount;
			while (ct > 0) {
				GameObject.Destroy(_TutParent.GetChild(--ct).gameObject);
			}
		}
	}
	
	
	/// <summary>
	/// Saves the module as completed, stored in it's preferences bitmask.
	/// </summary>
	public virtual void saveAsCompleted() {
		_ModuleComplete = true;

		//only save completed to prefs the first time a tutorial is finished
		if (!isRepeating()) {
			// The base isRepeating returns true, so nothing is written to prefs unless a subclass
			// returns false.
			saveCompletedToPrefs(_Level, _Location);
		}
	}


	/// <summary>
	/// Determines if the tutorial is repeating. Some tutorial only will be played once, while some are meant
	/// to be done repeatedly. Return true for repeating tutorials.
	/// </summary>
	/// <returns><c>true</c> if repeating; otherwise, <c>false</c>.</returns>
	protected virtual bool isRepeating() {
		return true;
	}


	/// <summary>
	/// Saves the completed to prefs.
	/// </summary>
	/// <param name="levelTutID">Level tut I.</param>
	/// <param name="location">Location.</param>
	protected void saveCompletedToPrefs(int levelTutID, int location) {
		int val = PlayerPrefs.GetInt(PREFS_KEY_TUTORIALS + levelTutID, 0);
		// Each tutorial level keeps one int bitmask in prefs, and location is ORed in as a flag.
		// Saving the same location twice changes nothing. A location that is not a single bit sets
		// several flags at once.
		PlayerPrefs.SetInt(PREFS_KEY_TUTORIALS + levelTutID, val | location);
	}

	/// <summary>
	/// Use by tutorial if ok is pressed.
	/// </summary>
	public virtual void okPressed() {
	}

	/// <summary>
	/// Some one tried to purchase, if the tutorial supports free guess it!
	/// </summary>
	/// <returns><c>true</c>, if for free was bought, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	public virtual bool buyForFree(string id) {
		return false;
	}

	/// <summary>
	/// Request if the price tag should show free, while in the tutorial.
	/// </summary>
	/// <returns><c>true</c>, avoid showing the price tag, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	public virtual bool showFreePrice(string id) {
		Debug.Log("SHOWFREEPRCE BASE");
		return false;
	}
	
	/// <summary>
	/// Some popup opened that the tutorial may want to react to
	/// </summary>
	/// <param name="t">Type of popup that was opened</param>
	public virtual void reportPopupOpened(System.Type t) {
	}
	

	/// <summary>
	/// Some popup closed that the tutorial may want to react to
	/// </summary>
	/// <param name="t">Type of popup that was closed</param>
	public virtual void reportPopupClosed(System.Type t) {
	}
	

	/// <summary>
	/// Some popup game over closed that the tutorial may want to react to
	/// </summary>
	/// <param name="t">Type of popup that was closed</param>
	public virtual void reportPopupClosedOut(System.Type t) {
	}
	
	/// <summary>
	/// Gives the module a chance to modify a button press or disallow it. Just don't return true here if you want to
	/// allow the given button
	/// </summary>
	/// <returns><c>true</c>, if handle button was overridden, passing in a change to the action if desired <c>false</c> otherwise.</returns>
	/// <param name="action">Action.</param>
	public virtual bool handleButton(string action = null) {

		// On the entering step, closing the pre-game popup is blocked so the player cannot leave
		// it.
		if(_Step == STEP_ENTERING_GAME && action == "ClosePopup" && PopupManager.instance.getOpenPopupOfType<PreGamePopup>() != null){
			return true;
		}
		// Booster info is blocked while the instructor is shown.
		if(action == "BoosterInfo" && _Instructor != null){
			return false;
		}
		// these buttons are allowed to remain active, even during tutorials. 
		if (action == "FBFriend" ||
		    action == "FBLogin" || 
		    action == "Settings" || 
		    action == "BuyLifes" || 
		    action == "ClosePopup" ||
		    action == "BoosterInfo" ||
		    action == "drums" || 
		    action == "harp" ||
		    action == "maraca" ||
		    action == "magicDustTriangle" ||
		    action == "trumpetCleanser" ||
		    action == "CancelConsumable" ||
		    action == "UseConsumable"
		  ) return false;

		// true means the button is blocked, and false means it may act.
		return true; // ban all other buttons unless told otherwise
	}

	/// <summary>
	/// Used for tutorials pushing the player in the right direction.
	/// </summary>
	public virtual void collectedWrongColour() {
	}


	/// <summary>
	/// Gets the amount of a consumable the module wants the player to see. Not nescessarily
	/// the amount they have (this is the role of a fake consumable). -1 means use the real num.
	/// </summary>
	/// <returns>The consumable amount.</returns>
	/// <param name="itemID">Item I.</param>
	public virtual int fakeConsumableAmount(string itemID) {
		return 0;
	}


	/// <summary>
	/// Some tutorials trigger text displays when the player selects a tile for using a consumable,
	/// such as the trumpet cleanser activating specific spots (or else not)
	/// </summary>
	public virtual void reportConsuTileSelected() {
	}


	/// <summary>
	/// Used to check no rescue over blocker popup triggered by module.
	/// </summary>
	public virtual void useFakeConsumable() {
		_FakeConsuUsed = true;
	}


	/// <summary>
	/// Returns true if a mask for highlighting things is covering the (relevant) screen
	/// </summary>
	/// <returns><c>true</c> if is masking; otherwise, <c>false</c>.</returns>
	public virtual bool isMasking() {
		// Having only a pointer, with no fog, still counts as masking.
		return _Fogs != null || _Pointer != null || _Hole != null;
	}

	public virtual bool pauseGame(int state) {
		return false;
	}
	public virtual bool allowInfect() {
		return true;
	}

	public virtual bool hideObjectives() {
		return false;
	}
	
	public virtual GridPos[] getSpecialCoordinates() {
		return null;
	}

	public virtual void reportBannerClosing(System.Type type) {

	}

	public virtual bool preventTopBarInPopup() {
		return false;
	}

	/// <summary>
	/// Resets all tutorial play state data
	/// </summary>
	public static void resetAll() {
		// Clears only the keys for levels 0 to 99. Completion saved under any higher level id
		// stays in prefs.
		for (int i = 0; i < 100; i++) {
			PlayerPrefs.SetInt(PREFS_KEY_TUTORIALS + i, 0);
		}
	}

	public virtual bool showScore() {
		return true;
	}
	
	
	public virtual void objectivesFadedIn() {
		// no action
	}


	public virtual bool chorusAllowed() {
		return true;
	}
	
	
	public virtual void setCustomSpot(GridPos pos) {
		_CustomSpot = pos;
	}

	public virtual void reportTopBarDown() {

	}

	public virtual void screenTapped() {

	}

	public void adjustOrientation()
	{
		// town main will call this on tutorial modules when the device reorients and it's okay/essential
		// to do so; otherwise, we queue the update and perform the change after a few updates so that the
		// positioning is based on the correct layout
		if (_Step > 0) // only meaningful after step 0 since Apu and similar's UI isn't set up yet ever
		{
			// The re-layout is put off by this many update() calls so that positions are read from
			// the new layout, not the old one.
			_UpdatesToTutorialAdjust = ScreenSizer.ADJUST_DELAY_TUTORIAL;
		}
	}

	private void doAdjustOrientation()
	{
		// undo the step, also clean up all messages and current tutorial text
		_Step--;
		hideArrow();
		hideHighlights();
		hideInstructor();
		advance();
		
	}

	public virtual bool delayChorusSFX() {
		return false;
	}
}
