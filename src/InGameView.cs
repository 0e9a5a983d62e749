/*
 * Drives the in-game HUD of a match-type level: the background image and its end-of-level colour
 * fade, the star display, objective counters, the moves blinker, and a pool of tile animators that
 * fly collected tiles to their objective button or at a boss. init runs at each level start; its
 * one-time scene lookups and pool creation happen on the first call only, then _Init is set.
 * Update throttles the score and objective refresh to one tick every UPDATE_INTERVAL and counts
 * down frames after an orientation change before retargeting the pooled animators. The
 * "TileCollect" event feeds tileCollectedHandler, which picks an idle pooled animator and a target
 * for it.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using com.valnoza.config.generated;

public class InGameView : MonoBehaviour
{
	//=======================================================================================================================================
	// constants
	//=======================================================================================================================================
	
	public static string[] LEVEL_BG_IMAGES = new string[] { "area_01", "area_02", "area_03", "area_04", "area_05" };
	public static Color COLOR_WHITE = new Color(1, 1, 1);

	private const float OBJECTIVE_INCREMENT_DELAY = 0.9f;
	private const float UPDATE_INTERVAL = 0.3f;
  	private const int SCORE_BLINK_MOVES = 5;
	private const float BLINK_DEPTH = 0.45f;
	private const float BLINK_SPEED = 1f;
	private const int COLLECT_POOL_MAX = 30;
	private const int CONSU_BUTTON_SPACING = 245;
	private const int OBJ_BUTTON_SPACING = 200;
	

	//=======================================================================================================================================
	// Instance Vars
	//=======================================================================================================================================

	private bool _Init = false;

	/// <summary>
	/// One slot per HUD objective counter, filled on the first init from scene objects
	/// "ObjectiveCount1" to "ObjectiveCount4".
	/// </summary>
	private ObjectivesButtonHUD[] _ObjectiveButtonsArray = new ObjectivesButtonHUD[4];
	private List<ConsumableButtonGame> _ConsuButtons;
	private GameObject _TopLeftGo;
	private GameObject _TopRightGo;
	private GameObject _BottomLeftGo;
	private GameObject _BottomRightGo;
	private GameObject _TamburineObject;
	private SettingsButtonGame _SettingsButton; 
	private TambourinePanel _TambourinePanel;

	public ParticleSystem _DiscoParticle;
	public ParticleSystem _DiscoBall;
	public ParticleSystem _RayParticle;
	public ParticleSystem _FlyParticle;

	private LevelInfo _LevelsEntry;
	/// <summary>
	/// -1 means no score seen since the last reset, so the first tick always differs from the real
	/// total.
	/// </summary>
	private int _CurrentScore = -1;
	/// <summary>
	/// Below zero forces updateTick to refresh the stars on its next run, even if the score has not
	/// changed.
	/// </summary>
	private int _CurrentStarRating = -1;
	private MultiTile _Boss = null;
	/// <summary>
	/// Set once the boss colours have been laid out on the objective buttons; after that
	/// updateObjectivesButtons does nothing until resetVars clears it.
	/// </summary>
	private bool _BossLevelAndTopBarUpdated = false;
	private bool _ScoreObjectiveLookedFor = false;
	private bool _ScoreObjectiveFound = false;
	private int _ScoreObjective = -1;
	private int _CurrentAnimScore;
	private bool _ScoreAnimate = false;

	/// <summary>
	/// Seconds left until the next updateTick; Update lowers it every frame and refills it with
	/// UPDATE_INTERVAL when it reaches zero.
	/// </summary>
	private float _Interval;
	/// <summary>
	/// Seconds gathered toward the next moves blink; it only grows while no popup is open.
	/// </summary>
	private float _PulseCounter;
	private Tweener _BGFadeTween;
	private SpriteRenderer _BGSprite;
	private GameObject _BossBGDecos;

	public Color _BGFadeToColor = Color.white;

	private GameObject _CollectedParent;
	/// <summary>
	/// Holds COLLECT_POOL_MAX animators built once in init and reused: a busy one reports animating
	/// and is skipped.
	/// </summary>
	private List<CollectTileAnimator> _CollectTilePool = new List<CollectTileAnimator>();
	public MovesBlinker _MovesBlinker;

	//=======================================================================================================================================
	// Public Properties
	//=======================================================================================================================================
	
	private static float _ObjectivesDirtyTime = 0f;
	/// <summary>
	/// Real-time stamp at which the objectives were marked as changed; updateObjectivesButtons
	/// redraws them once OBJECTIVE_INCREMENT_DELAY has passed and then stores -1, so only a
	/// positive stamp set here triggers another redraw.
	/// </summary>
	public static float objectivesDirtyTime{ get{ return _ObjectivesDirtyTime; } set{ _ObjectivesDirtyTime = value; } }

	/// <summary>
	/// Frames left before the pooled animators and the moves blinker are repositioned after an
	/// orientation change; zero means nothing is pending.
	/// </summary>
	private int _UpdatesToRetarget = 0;
	private UIAnchor _BrAnchor;
	private UIAnchor _BlAnchor;
	private UIAnchor _TrAnchor;
	private UIAnchor _TlAnchor;
	
	public UIAnchor bottomLeftAnchor
	{
		get{ return _BlAnchor; }
	}

	public UIAnchor bottomRightAnchor
	{
		get{ return _BrAnchor; }
	}

	//=======================================================================================================================================
	// Instance  methods
	//=======================================================================================================================================
	private string getBGImage()
	{
		// Walks the worlds from the last one back and stops at the first whose LevelIdStart is at
		// or below the current level id. Worlds beyond the image list share the last image: with
		// seven worlds and a level in the seventh, index 6 is clamped to 4, giving "area_05".
		int worldIndex = Config.Instance.WorldsManager.All.Count;
		
		while ((--worldIndex) >= 0)
		{
			if (Config.Instance.WorldsManager.All[worldIndex].LevelIdStart <= GameManager.instance.currentLevel.levelId)
			{
				if (worldIndex >= LEVEL_BG_IMAGES.Length) { worldIndex = LEVEL_BG_IMAGES.Length - 1; }
				break;
			}
		}
		return ImageAssetHandler.getImagePath(LEVEL_BG_IMAGES[worldIndex]);
	}
	
	public void doGrandeFinaleFade()
	{
		// Fades from white to _BGFadeToColor over one second; Update advances the tween each frame
		// and copies its x, y and z into the background sprite colour.
		_BGFadeTween = new Tweener();
		_BGFadeTween.easeFromTo(Vector3.one, new Vector3(_BGFadeToColor.r, _BGFadeToColor.g, _BGFadeToColor.b), 1.0f, Easing.Linear);
		_DiscoParticle.gameObject.SetActive(AssetSettings.deviceProfile().getAssetProfile().UseParticles);
		_DiscoBall.gameObject.SetActive(AssetSettings.deviceProfile().getAssetProfile().UseParticles);
	}

	private void resetVars()
	{
		if(_TambourinePanel != null)
		{
			_TambourinePanel.reset();
			_MovesBlinker.deActivate();
		}		
		_BossLevelAndTopBarUpdated = false;		
		_ScoreObjectiveLookedFor = false;
		_ScoreObjectiveLookedFor = false;
		_ScoreObjectiveFound = false;
		_ScoreAnimate = false;
		_ScoreObjective = -1;
		_Boss = null;
		_CurrentStarRating = -1;
		_CurrentScore = -1;
		_Interval = 0;
		_PulseCounter = 0;
		// Backdating the stamp by the full delay lets the first objective refresh after a reset
		// pass the delay check at once.
		_ObjectivesDirtyTime = Time.realtimeSinceStartup - OBJECTIVE_INCREMENT_DELAY;
	}
	
	public void resetGraphics()
	{
		_DiscoParticle.gameObject.SetActive(false);
		_DiscoBall.gameObject.SetActive(false);
	}

	/// <summary>
	/// Must run before the HUD is used in each level. The _Init checks keep scene lookups, the
	/// event subscription and pool creation to the first call; later calls only reset the pool and
	/// the per-level state.
	/// </summary>
	public void init()
	{
		
		resetVars();
		_FlyParticle.gameObject.SetActive(AssetSettings.deviceProfile().getAssetProfile().UseParticles);
		_RayParticle.gameObject.SetActive(AssetSettings.deviceProfile().getAssetProfile().UseParticles);

		_BGSprite = GameObject.Find("BackgroundImage").GetComponent<SpriteRenderer>();
		_BGSprite.sprite = Resources.Load<Sprite>(getBGImage());
		_BGSprite.color = Color.white;

		_LevelsEntry = GeneralManager.getLevelInfo(GameManager.instance.currentLevel.levelId);

		if (!_Init)
		{
			//========================================== get objects
			_TopLeftGo = GameObject.Find("TopLeftAnchor");
			_TopRightGo = GameObject.Find("TopRightAnchor");
			_BottomLeftGo = GameObject.Find("BottomLeftAnchor");
			_BottomRightGo = GameObject.Find("BottomRightAnchor");

			_BrAnchor = _BottomRightGo.GetComponent<UIAnchor>();
			_BlAnchor = _BottomLeftGo.GetComponent<UIAnchor>();
			_TrAnchor = _TopRightGo.GetComponent<UIAnchor>();
			_TlAnchor = _TopLeftGo.GetComponent<UIAnchor>();

		}

		// The top-left group, which holds the tambourine and its stars, is hidden for levels with
		// endless turns; showAmountStars then skips its work.
		_TopLeftGo.SetActive(!GameManager.instance.currentLevel.endlessTurns);

		if (_TopLeftGo == null || _TopRightGo == null || _BottomLeftGo == null || _BottomRightGo == null)
		{
			Console.LogError("Anchors is missing!!");
		}


		if (!_Init)
		{
			_TamburineObject = _TopLeftGo.transform.FindChild("TamburineObject").gameObject;

			//========================================== get buttons/tachos objects (this can only be done after all screen resizing is done!!)
			_SettingsButton = _BottomLeftGo.GetComponentInChildren<SettingsButtonGame>();

			_TambourinePanel = new TambourinePanel(_TamburineObject.transform);
			
			for (int i = 0; i < _ObjectiveButtonsArray.Length; i++)
			{
				if (_ObjectiveButtonsArray[i] == null)
				{
					_ObjectiveButtonsArray[i] = GameObject.Find("ObjectiveCount" + (i + 1)).GetComponent<ObjectivesButtonHUD>();					
				}
			}
		}
		
		_TambourinePanel.setLevelInfo(_LevelsEntry);

		for (int i = 0; i < _ObjectiveButtonsArray.Length; i++)
		{
			_ObjectiveButtonsArray[i].init();
		}


		if (GameManager.instance != null && GameManager.instance.game != null)
		{
			updateObjectivesButtons(GameManager.instance.game);
		}

		if (!_Init)
		{
			// Subscribed once only, because this block runs on the first init alone; clean removes
			// the same handler, which matches since C# delegates compare by target and method.
			GeneralManager.instance.addEventListener("TileCollect", new EventDispatcher.EventDelegate(tileCollectedHandler));
			
			_CollectedParent = GameObject.Find("CollectedParent");
			CollectTileAnimator anim = null;
			GameObject ctg = null;

			for (int i = 0; i < COLLECT_POOL_MAX; i++)
			{
				ctg = Utils.instantiatePrefabToParent("Prefabs/CollectedTile", _CollectedParent);
				ctg.name += (i);
				TileGraphics graph = Utils.instantiatePrefabToParent("Prefabs/Tile", ctg).GetComponent<TileGraphics>();
				GridCellBGGraphic bgGraph = Utils.instantiatePrefabToParent("Prefabs/BGTile", ctg).GetComponent<GridCellBGGraphic>();
				anim = ctg.GetComponent<CollectTileAnimator>();
				anim.setGraphic(graph);
				anim.setBGGraphic(bgGraph);
				graph.transform.localPosition = Vector3.zero;
				graph.shakeAllowed = false;

				if (anim != null)
				{
					_CollectTilePool.Add(anim);
					// Layers cycle through 0 to 19, so the thirty animators share them: index 25
					// gets layer 5.
					anim.layer = i % 20;
					anim.gameObject.SetActive(false);
				}
				else
				{
					Console.LogError("Could not init CollectTileAnimator to Pool");
				}
			}
		}
		else
		{
			for (int i = 0; i < _CollectTilePool.Count; i++)
			{
				// On later inits the existing animators are reset instead of rebuilt, so the pool
				// keeps its size.
				_CollectTilePool[i].resetMe();
			}
		}

		// Set before adjustOrientation because TurnToLandScape and TurnToPortrait return at once
		// while _Init is false.
		_Init = true;
		adjustOrientation();
	}

	/// <summary>
	/// A forced refresh first assigns sprites and labels, then every button is hidden.
	/// </summary>
	public void hideObjectives()
	{
		updateObjectivesButtons(GameManager.instance.game, true);
		for (int i = 0; i < _ObjectiveButtonsArray.Length; i++)
		{
			_ObjectiveButtonsArray[i].setVisibility(false, false);
		}
	}
	
	public void fadeInObjectives()
	{
		updateObjectivesButtons(GameManager.instance.game, true);
		for (int i = 0; i < _ObjectiveButtonsArray.Length; i++)
		{
			_ObjectiveButtonsArray[i].fadeIn();
		}
	}
	
	/// <summary>
	/// The order of checks decides what the escape key does: a won game whose post-game popup has
	/// not appeared yet ignores it; otherwise the post-game popup is closed first, then the
	/// out-of-moves popup, then any other popups, and only with no popup open does it leave for the
	/// map.
	/// </summary>
	public static void escapeClicked()
	{
		// If the game is won and postgame popup has not been closed yet, only then allow escapeClick
		if(GameScoreManager.gameWon && PopupManager.instance.getOpenPopupOfType<PostGamePopup>()==null)
		{
			return;
		}
		
		// check if PostGamePopup is open.
		var pgPopup = PopupManager.instance.getOpenPopupOfType<PostGamePopup>();
		if(pgPopup!=null)
		{
			pgPopup.closePressed();
			return;
		}
		
		var outOfMovesPopup = PopupManager.instance.getOpenPopupOfType<OutOfMovesPopup>();
		if(outOfMovesPopup!=null)
		{
			outOfMovesPopup.closePressed();
			return;
		}

		if (!PopupManager.instance.isPopupOpen()) 
		{
			SettingsButtonGame.gameToMapPressed(null);
		}
		else
		{
			PopupManager.instance.closeAllPopups();
		}
	}

	private void tileCollectedHandler(IBaseEvent baseEvent = null)
	{
		// An event carries either a tile or a non-zero background type; anything else is ignored
		// here.
		if (baseEvent.tile != null || baseEvent.bgType != 0)
		{
			if (_CollectTilePool.Count > 0)
			{
				CollectTileAnimator anim = null;
				MultiTile bossTile = GameManager.instance.game.bossTile;
				// set info for tile that is animating. if there is a single boss monster don't pick objectives, it didn't look neat
				bool isTile = true;
				int specialBits = 0;
				int actsAsBits = 0;
				int colorBits = 0;
				if(baseEvent.tile != null)
				{
					specialBits = baseEvent.tile.getSpecialBits();
					actsAsBits = baseEvent.tile.getActsAsColorBits();
					colorBits = baseEvent.tile.getColorBits();
				}
				else if(baseEvent.bgType != 0)
				{
					// A background piece uses its type for all three bit sets, so it can only
					// match an objective whose TileColorBits equal that type.
					specialBits = actsAsBits = colorBits = baseEvent.bgType;
					isTile = false;
				}
				else
				{
					throw new System.ArgumentException("No tile or tile BG in Tile collection event");
				}
				// if boss is in play, attack it instead..unless we collect a monster
				if (isTile && bossTile != null && ((bossTile.getColorBits() & actsAsBits) != 0 || (specialBits == TileBase.SPECIAL_BITS_HAPPEE && actsAsBits == 0)))
				{
					for (int i = 0; i < _CollectTilePool.Count; i++)
					{
						anim = _CollectTilePool[i];
						if (anim && !anim.animating)
						{
							anim.setTileType(baseEvent.tile);
							break;
						}
					}
					Vector3 _bossPos = bossTile.getGraphicsWorldPos();
					anim.transform.localPosition = baseEvent.tile.position;
					anim.attackBoss(baseEvent.tile.position, _bossPos, bossTile);
					return;
				}

				ObjectivesButtonHUD objButton = null;
				// The first pass matches special bits against a button's bits, so special tiles
				// find their objective before the colour match below is tried.
				for (int i = 0; i < _ObjectiveButtonsArray.Length; i++)
				{
					if ((_ObjectiveButtonsArray[i].TileColorBits & specialBits) != 0)
					{

						objButton = _ObjectiveButtonsArray[i];
						break;
					}
				}
				// The second pass runs only when the first found nothing and takes the first
				// button whose bits equal the colour bits, or equal the non-zero acts-as bits.
				for (int i = 0; i < _ObjectiveButtonsArray.Length && objButton == null; i++)
				{
					if (_ObjectiveButtonsArray[i].TileColorBits == colorBits || (_ObjectiveButtonsArray[i].TileColorBits == actsAsBits && actsAsBits != 0))
					{
						objButton = _ObjectiveButtonsArray[i];
					}
				}

				if(objButton != null)
				{
					for (int i = 0; i < _CollectTilePool.Count; i++)
					{
						anim = _CollectTilePool[i];
						if (anim && !anim.animating)
						{
							if (isTile)
							{
								anim.setTileType(baseEvent.tile);
							}
							else
							{
								anim.setBGType(baseEvent.bgType);
							}
							
						break;
						}
					}
					// With a boss on the board the animator is prepared but does not fly to the
					// objective.
					if(bossTile == null)
					{
						anim.transform.localPosition = baseEvent.pos;
						anim.animateFromTo(anim.transform.localPosition, objButton.transform);
					}					
				}
			}
		}
	}

	private void Update()
	{
		// Counts frames, not seconds: after adjustOrientation sets the count, the retarget runs on
		// the frame it reaches zero, giving the layout time to settle first.
		if (_UpdatesToRetarget > 0)
		{
			--_UpdatesToRetarget;
			if (_UpdatesToRetarget == 0)
			{
				retargetCollectionAnims();
				_MovesBlinker.position();
			}
		}
		if(_Init)
		{
			
			GameConnect game = (GameManager.instance == null ? null : GameManager.instance.game);

			if(_BGFadeTween != null && _BGFadeTween.animating)
			{
				_BGFadeTween.update();
				_BGSprite.color = new Color(_BGFadeTween.progression.x, _BGFadeTween.progression.y,_BGFadeTween.progression.z);
			}

			if(game!=null)
			{
				if (_Interval <= 0)
				{
					_Interval = UPDATE_INTERVAL;
					updateTick(game);
				}

				// Blinks only while one to SCORE_BLINK_MOVES turns remain, and never in
				// endless-turn levels.
				if(game.turnsLeft <= SCORE_BLINK_MOVES && game.turnsLeft > 0 && !GameManager.instance.currentLevel.endlessTurns)
				{
					blinkMoves();
				}
			}

			updateTambourine();
		}
				
		// Runs every frame, so a tick that comes due during a long frame fires on the next one
		// with a fresh interval.
		_Interval -= Time.deltaTime;
	}

	private void updateTambourine()
	{
		if(_TambourinePanel != null)
		{
			_TambourinePanel.Update();
		}
	}

	public void blinkMoves()
	{
		if (!PopupManager.instance.isPopupOpen())
		{
			// Leftover time is kept when a blink fires: at 0.98 plus a 0.04 frame the counter
			// reaches 1.02, activates the blinker and keeps 0.02.
			_PulseCounter += Time.deltaTime;
			if (_PulseCounter > BLINK_SPEED)
			{
                _MovesBlinker.activate();
				_PulseCounter -= 1;				
			}
		}
	}

	private void updateTick(GameConnect game)
	{
		// The boss is cached the first time it appears and stays until resetVars clears it.
		if (game.bossTile != null && _Boss == null)
		{
			_Boss = game.bossTile;
		}

		if ((_LevelsEntry != null && _CurrentScore != GameScoreManager.totalScore) || _CurrentStarRating < 0)
		{
			_CurrentScore = GameScoreManager.totalScore;
			_ScoreAnimate = true;
			

			// The gained-star sound is skipped while the score is zero, so the first tick after a
			// reset is silent.
			if ((_CurrentScore != 0) && (_CurrentStarRating != GeneralManager.checkStarsForScore(_LevelsEntry, GameScoreManager.totalScore)))
			{
				AudioManager.sendSFXGainedStar(GeneralManager.checkStarsForScore(_LevelsEntry, GameScoreManager.totalScore));
			}
			
			_CurrentStarRating = GeneralManager.checkStarsForScore(_LevelsEntry, GameScoreManager.totalScore);

			if (_Boss == null)
			{
				showAmountStars(_CurrentStarRating);
			}
			else
			{
				// Stars are hidden for the whole level once a boss has been seen.
				showAmountStars(_CurrentStarRating, true);
			}
		}

		updateObjectivesButtons(game);
	}

	/// <summary>
	/// Lays out the objective buttons in one of two ways. On a boss level each boss colour takes
	/// the next free button, once. Otherwise the buttons are redrawn from the level objectives, but
	/// only when forced or when the dirty stamp is older than OBJECTIVE_INCREMENT_DELAY.
	/// </summary>
	public void updateObjectivesButtons(GameConnect game, bool force = false)
	{
		// skip if more pressing matters, if forced it does it anway
		if (TutorialManager.pauseGame() && !force) {return; }
		if (game != null && game.initialized && GameManager.instance.currentLevel.objectives.Count > 0 && !_BossLevelAndTopBarUpdated)
		{
			if (game.bossTile != null && game.bossTile.getColorsString() != string.Empty)
			{
				int colorArray = MultiTile.getMultiColorBitsFromEntryString(game.bossTile.getColorsString());
				
				if (colorArray < TileBase.COLOR_ALL)
				{
					// j walks the colour bits from 0 to COLOR_BITS_LAST and i moves to the next
					// button only on a match: boss colours 0b1010 give button 0 the value 2 and
					// button 1 the value 8. The walk stops when the buttons run out.
					for (int i = 0, j = 0; i < _ObjectiveButtonsArray.Length && j <= TileBase.COLOR_BITS_LAST; j++)
					{
						int tempVal = 1 << j;
						ObjectivesButtonHUD button = _ObjectiveButtonsArray[i];
						if (button != null && (tempVal & colorArray) > 0)
						{
							button.setSpriteWithTile(tempVal);
							button.setVisibility(!TutorialManager.hideObjectives(), !TutorialManager.hideObjectives());
							i++;
						}
					}
				}

				_BossLevelAndTopBarUpdated = true;
			}
			else
			{
				if(force || _ObjectivesDirtyTime > 0)
				{
					float _objDt = Time.realtimeSinceStartup - _ObjectivesDirtyTime;
					if(force || _objDt >= OBJECTIVE_INCREMENT_DELAY)
					{
						// -1 stops further timed redraws until objectivesDirtyTime is set to a
						// positive time again.
						_ObjectivesDirtyTime = -1;
						int index = 0;
						int current = 0;
						foreach (KeyValuePair<int, int> pair in GameManager.instance.currentLevel.objectives)
						{
							// An objective takes the next button only when its key is not negative
							// and the button accepts its sprite, so skipped objectives leave no
							// gaps.
							if (pair.Key > -1 && GameScoreManager.collectedByType != null && _ObjectiveButtonsArray[index].setSpriteWithTile(pair.Key))
							{
								// TryGetValue sets current to 0 for a type not collected yet, so a
								// missing entry reads as 0, not the previous objective's count.
								GameScoreManager.collectedByType.TryGetValue(pair.Key, out current);
								if (current >= pair.Value)
								{
									_ObjectiveButtonsArray[index].label.color = GameModeAssets.@get()._ObjectiveTextGreen;
								}
								else
								{
									_ObjectiveButtonsArray[index].label.color = COLOR_WHITE;
								}
								bool isObjectiveVisible = !TutorialManager.hideObjectives();
								bool col = isObjectiveVisible;
								// Multi-tile objectives keep the first visibility flag but have
								// the second turned off and get no count text. Other visible
								// objectives show "collected/target", such as "3/10".
								if(((pair.Key & TileBase.SPECIAL_MASK_MULTITILE)) != 0)
								{
									isObjectiveVisible = false;
								}
								else if(isObjectiveVisible)
								{
									_ObjectiveButtonsArray[index].label.text = current + "/" + pair.Value;
								}
								_ObjectiveButtonsArray[index].setVisibility(col, isObjectiveVisible);
								index++;
							}
						}
					}
				}
			}
		}
	}

	private void showAmountStars(int value, bool hideAll = false)
	{	
		if(!_TopLeftGo.activeSelf)
		{
			return;
		}

		Transform star = null;

		// Handles Star1 to Star3. A value of 2 fills the first two and empties the third; the
		// scale animation plays only when a star turns full, so repeated ticks do not replay it.
		for (int i = 1; i <= 3; i++)
		{
			star = _TamburineObject.transform.FindChild("Star" + i);

			if (star != null)
			{
				if (!hideAll)
				{
					star.gameObject.SetActive(true);
					
					if (value >= i)
					{
						if (star.GetComponentInChildren<UISprite>().spriteName != "star_full")
						{
							star.GetComponentInChildren<UISprite>().spriteName = "star_full";
							star.GetComponentInChildren<StarAnimator>().animateScale();
						}
					}
					else
					{
						star.GetComponentInChildren<UISprite>().spriteName = "star_empty";
					}					
				}
				else
				{
					star.gameObject.SetActive(false);
				}
			}
			else
			{
				Console.Log("Cant find Star with name: Star" + i);
			}
		}
	}

	/// <summary>
	/// Settings can open only with no popup or banner visible, no scene loading, the booster panel
	/// closed, the game not yet won, the game in STATE_CONNECT and the tutorial letting the
	/// "Settings" button through.
	/// </summary>
	public bool isSettingsPressPossible()
	{
		return !PopupManager.instance.isPopupOpen() &&
				!SceneLoader.loading &&
				TutorialManager.handleButton("Settings") && 
				!GameManager.instance.game.boosterPanel.isOpen() &&
				!PopupManager.instance.isBannerVisible() &&
				!GameScoreManager.gameWon &&
				GameManager.instance.game.getState() == GameConnect.GameState.STATE_CONNECT;
	}
		
	private void settingsButtonPressed(IBaseEvent baseEvent = null)
	{
		if (isSettingsPressPossible())
		{
			PopupManager.instance.openPopup<SettingsPopup>("Popups/SettingsPopup");
			CRM.sendEvent("gameplay", "in_game", null, "settings_pressed");
		}
	}

	/// <summary>
	/// Reruns init; because _Init is already set, this reuses the scene objects and pool and only
	/// resets the per-level state.
	/// </summary>
	public void reset()
	{
		Debug.Log("RESET    RESET    RESET    RESET    ");
		init();
	}
		
	public void setEnabled(bool enable)
	{
		_SettingsButton.setEnabled(enable);
		foreach(ConsumableButtonGame consu in _ConsuButtons)
		{
			consu.collider.enabled = enable;
		}
	}

	/// <summary>
	/// Centres the objective buttons that have an enabled sprite, 200 units apart: three give a
	/// start of -200 and positions -200, 0, 200. The start is clamped to no further left than 340
	/// units inside the left screen edge. Only the first n slots are moved, where n is the count of
	/// enabled sprites.
	/// </summary>
	public void setObjectiveButtons()
	{
		
		int visitsMore = 0;
		for (int i = 0; i < _ObjectiveButtonsArray.Length; i++)
		{
			if(_ObjectiveButtonsArray[i]._Sprite.enabled)
			{
				visitsMore++;
			}			
		}
		
		float rightEdgeMin = -ScreenSizer.NGUIScreenWidth/2;
		float leftEdgeMargin = 340;
		float leftEdgeMin = rightEdgeMin + leftEdgeMargin;
		float startFromCenter = -(int)((visitsMore-1) * 0.5f * OBJ_BUTTON_SPACING);
		float startX = Mathf.Max(leftEdgeMin, startFromCenter);
		for(int i=0; i < visitsMore; i++)
		{
			Vector2 pos = _ObjectiveButtonsArray[i].transform.localPosition;
			pos.x = startX + (i) * OBJ_BUTTON_SPACING;

			_ObjectiveButtonsArray[i].transform.localPosition = pos;
		}
	}
	
	/// <summary>
	/// Stores the list for later orientation changes and centres the active buttons 245 units
	/// apart. The (int) cast truncates half-steps: two buttons start at -122, not -122.5, and sit
	/// at -122 and 123.
	/// </summary>
	public void setConsuButtons (List<ConsumableButtonGame> consuButtons)
	{
		_ConsuButtons = consuButtons;
		int visitsMore = 0;
		for(int i=0; i < _ConsuButtons.Count; i++)
		{
			if(_ConsuButtons[i].gameObject.activeSelf)
			{
				visitsMore++;
			}
		}
		
		float rightEdgeMin = -ScreenSizer.DEV_RESOLUTION_WH;
		float leftEdgeMargin = 400;
		float leftEdgeMin = rightEdgeMin + leftEdgeMargin;
		float startFromCenter = -(int)((visitsMore-1) * 0.5f * CONSU_BUTTON_SPACING);
		float startX = Mathf.Max(leftEdgeMin, startFromCenter);
		for(int i=0; i < visitsMore; i++)
		{
			Vector2 pos = _ConsuButtons[i].transform.localPosition;
			pos.x = startX + i * CONSU_BUTTON_SPACING;

			_ConsuButtons[i].transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Undoes the one-time work of init: the event subscription, the pooled animators and their
	/// parent object.
	/// </summary>
	public void clean()
	{
		GeneralManager.instance.removeEventListener("TileCollect", new EventDispatcher.EventDelegate(tileCollectedHandler));
		foreach (CollectTileAnimator anim in _CollectTilePool)
		{
			Destroy(anim.gameObject);			
		}

		Destroy(_CollectedParent);
	}

	/// <summary>
	/// Expects setConsuButtons to have supplied the consumable list, since the relayout below reads
	/// it. The frame countdown set here delays the animator retarget in Update.
	/// </summary>
	public void adjustOrientation()
	{
		if (ScreenSizer.isLandscape)
		{
			TurnToLandScape();
		}
		else
		{
			TurnToPortrait();
		}

		_UpdatesToRetarget = ScreenSizer.ADJUST_DELAY_GAME;
		setConsuButtons(_ConsuButtons);
		setObjectiveButtons();
		
		if (_BGSprite != null)
		{
			ScreenSizer.scaleSmart(_BGSprite, ScreenSizer.DEV_RESOLUTION_W, ScreenSizer.DEV_RESOLUTION_H);
		}

		_TambourinePanel.positionBossHeart();
		_MovesBlinker.position();
	}

	private void retargetCollectionAnims()
	{
		if (_CollectTilePool != null)
		{
			for (int i = 0; i < _CollectTilePool.Count; i++)
			{
				_CollectTilePool[i].adjustScreenOrientation();
			}
		}
	}

	public void TurnToLandScape()
	{
		if(!_Init)
		{
			return;
		}

		(_BrAnchor).enabled = (_TlAnchor).enabled = (_BlAnchor).enabled = (_TrAnchor).enabled = true;

		    _TlAnchor.runOnlyOnce = _BlAnchor.runOnlyOnce = _TrAnchor.runOnlyOnce = _BrAnchor.runOnlyOnce = true;
			_TlAnchor.side = UIAnchor.Side.TopLeft;
			_BlAnchor.side = UIAnchor.Side.BottomLeft;
			_TrAnchor.side = UIAnchor.Side.Left;
			// The right groups are turned 90 degrees and their buttons turned back by 270, so the
			// buttons end upright in a column on the side.
			_TrAnchor.gameObject.transform.localRotation = Quaternion.Euler(0,0,90);
			foreach (ObjectivesButtonHUD button in _ObjectiveButtonsArray)
			{
				button.gameObject.transform.localRotation = Quaternion.Euler(0,0,270);
			}
			_BrAnchor.side = UIAnchor.Side.Right;
			_BrAnchor.gameObject.transform.localRotation = Quaternion.Euler(0,0,90);
			foreach (ConsumableButtonGame consu in _ConsuButtons)
			{
				consu.gameObject.transform.localRotation = Quaternion.Euler(0,0,270);
			}

			_TopLeftGo.transform.localScale = _BottomRightGo.transform.localScale = _BottomLeftGo.transform.localScale = _TopRightGo.transform.localScale = Vector3.one;
		
	}

	public void TurnToPortrait()
	{
		if(!_Init)
		{
			return;
		}

		Debug.Log("Portrait");
			
		(_BrAnchor).enabled = (_TlAnchor).enabled = (_BlAnchor).enabled = (_TrAnchor).enabled = true;

			_TlAnchor.runOnlyOnce = _BlAnchor.runOnlyOnce = _TrAnchor.runOnlyOnce = _BrAnchor.runOnlyOnce = true;
			_TrAnchor.side = UIAnchor.Side.Top;
			_TrAnchor.gameObject.transform.localRotation = Quaternion.identity;
			foreach (ObjectivesButtonHUD button in _ObjectiveButtonsArray)
			{
				button.transform.localRotation = Quaternion.identity;
			}
			_BrAnchor.side = UIAnchor.Side.Bottom;
			_BrAnchor.gameObject.transform.localRotation = Quaternion.identity;
			foreach (ConsumableButtonGame consu in _ConsuButtons)
			{
				consu.transform.localRotation = Quaternion.identity;
			}

			// Portrait clears all the rotations and shrinks the four groups by smallWidthScale;
			// landscape keeps them at full scale.
			_TopLeftGo.transform.localScale = _BottomRightGo.transform.localScale = _BottomLeftGo.transform.localScale = _TopRightGo.transform.localScale = ScreenSizer.smallWidthScale * Vector3.one;
		
	}

	/// <summary>
	/// Returns false while any pooled animator in boss mode has not struck the boss yet; an empty
	/// pool counts as all done.
	/// </summary>
	public bool allMonstersHitBoss()
	{
		if (_CollectTilePool != null)
		{
			for (int i = 0; i < _CollectTilePool.Count; i++)
			{
				CollectTileAnimator anim = _CollectTilePool[i];
				if (anim != null && anim.bossMode && !anim.alreadyHitBoss)
				{
					return false;
				}
			}
		}
		
		return true;
	}
}
