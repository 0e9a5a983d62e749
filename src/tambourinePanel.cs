/*
 * Drives the in-game tambourine HUD: a rotating score bar, the remaining-moves label, and boss
 * heart icons with a health percentage when a boss is on the board. The constructor finds every
 * child by name. The owner must call setLevelInfo and then call Update every frame, because the
 * normal bar reads score thresholds from _Info. Each frame, Update detects a new boss tile, swaps
 * atlas and sprites between the normal and boss skins, and computes a target angle from either
 * boss health or total score. It eases the bar toward that angle with a Tweener that restarts only
 * when the target changes.
 */
using UnityEngine;

public class TambourinePanel {	

	private const string RATING_BAR_NORMAL = "rating_bar_01";
	private const string RATING_BAR_BOSS = "rating_bar_02";
	private const string RATING_BAR_SUPER_GRUMPY = "rating_bar_03";

	private const string TAMBURINE_NORMAL = "tamburine_01";
	private const string TAMBURINE_BOSS = "tamburine_02";
	private const string TAMBURINE_SUPER_GRUMPY = "tamburine_03";

	private const string HEART_BOSS = "heart_boss_01";
	private const string HEART_SUPER_GRUMPY = "heart_grumpeebattle_01";

	/// <summary>
	/// Bar angles in degrees at each score threshold. Update interpolates between them and jumps to
	/// the full angle once the third threshold is reached.
	/// </summary>
	private const float SCORE_0_DEGREES = 85;
	private const float SCORE_1_DEGREES = 101;
	private const float SCORE_2_DEGREES = 135;
	private const float SCORE_3_DEGREES = 167;
	private const float SCORE_FULL_DEGREES = 180;

	

	// variables for objects created from main
	private Transform _TweenBar;
	/// <summary>
	/// Start and target rotations for the bar tween; only z is used, as the angle.
	/// </summary>
	private Vector3 _FromVec = Vector3.zero;
	private Vector3 _ToVec = Vector3.zero;
	private Tweener _TamburineBarTween ;
	private LevelInfo _Info;

	UISprite _BgSprite;

	MultiTile _Boss;
	GameObject _BossHeartCharacter;
	UILabel _BossHealthCharacterLabel;
	GameObject _BossHeartFixed;
	UILabel _BossHealthFixedLabel;

	UILabel _TurnsValueLabel;
	UILabel _TurnsTextLabel;

	public UIAtlas _BossUIAtlas;
	public UIAtlas _NormalUIAtlas;
	
	/// <summary>
	/// Frames left before doAdjustHeart runs; -1 means no adjustment is pending.
	/// </summary>
	int _UpdatesToTouchVarUpdate = -1;

	public TambourinePanel(Transform parentObject) {

		// Children are found by fixed names, so the prefab must contain ScoreBar under
		// ParentRotation plus the other named objects.
		_TweenBar = parentObject.FindChild("ParentRotation").Find("ScoreBar");

		_BgSprite = parentObject.Find("TamburineSprite").GetComponent<UISprite>();
		// Both atlases are captured from the prefab so Update can swap between the normal and boss
		// skins.
		_NormalUIAtlas = _BgSprite.atlas;
		_BgSprite.spriteName = string.Empty;

		_BossHeartCharacter = parentObject.Find("BossHealthCharacter").gameObject;
		_BossUIAtlas = _BossHeartCharacter.GetComponent<UISprite>().atlas;
		_BossHeartCharacter.SetActive(false);
		_BossHealthCharacterLabel = _BossHeartCharacter.transform.Find("BossHealthCharacterLabel").GetComponent<UILabel>();
		_BossHealthCharacterLabel.gameObject.SetActive(false);

		_BossHeartFixed = parentObject.Find("BossHealthFixed").gameObject;
		_BossHeartFixed.SetActive(false);
		_BossHealthFixedLabel = _BossHeartFixed.transform.Find("BossHealthFixedLabel").GetComponent<UILabel>();
		_BossHealthFixedLabel.gameObject.SetActive(false);

		_TurnsValueLabel = parentObject.Find("TurnsValueLabel").GetComponent<UILabel>();

		_TurnsTextLabel = (parentObject.transform.FindChild("TurnsTextLabel")).GetComponent<UILabel>()	;
		_TurnsTextLabel.text = TextManager.Instance.getText( "TID_HUD_MOVES");

		
		if( _TweenBar == null )
		{
			Debug.LogError("ERROR No main tranform in: TambourinePanel");
		}
			
		_TweenBar.transform.localEulerAngles = Vector3.zero ;
	}
	
	public void setLevelInfo(LevelInfo info)
	{
		_Info = info ;
	}

	public void positionBossHeart()
	{
		// The heart is not placed at once; Update counts this many frames down first.
		_UpdatesToTouchVarUpdate = ScreenSizer.ADJUST_DELAY_BOSS;
	}
	
	private void doAdjustHeart()
	{
		if (_Boss != null) {
			
			Vector2 heartPos = Vector2.zero;
			
			// The heart sits a fixed distance below the boss, and further below for any boss that
			// is not a BossTile.
			if(_Boss is BossTile)
			{
				heartPos = _Boss.getWorldPos()+new Vector2(0, -50);		// valor para el boss que es bueno pero no perfecto :( sniff
			}
			else
			{
				heartPos = _Boss.getWorldPos()+new Vector2(0, -130);	// valor para el supergrumpy que es bueno pero no perfecto :( sniff
			}
			
			// heated conversion from world to NGUI
			_BossHeartCharacter.transform.position = (heartPos / ScreenSizer.DEV_RESOLUTION_H) * 2f;
		}
	}

	/// <summary>
	/// Leaves the bar drawn full before dropping the references. reset and Update both use
	/// _TweenBar.
	/// </summary>
	public void clean()
	{	
		if( _TweenBar != null) {
			_TweenBar.transform.localEulerAngles = new Vector3(0,0,SCORE_FULL_DEGREES) ;
		}
	
		_TweenBar = null ;
		_Info = null;
	}

	/// <summary>
	/// Clears the boss so the next Update can pick up a new boss tile and reskin; the bar returns
	/// to zero rotation.
	/// </summary>
	public void reset()
	{
		_Boss = null;
		_BossHeartCharacter.SetActive(false);
		_BossHealthCharacterLabel.gameObject.SetActive(false);

		_BossHeartFixed.SetActive(false);
		_BossHealthFixedLabel.gameObject.SetActive(false);
		
			
		_TweenBar.transform.localEulerAngles = new Vector3(0,0,0);
	}
	
	public void Update()
	{
		// Counts frames down to zero, runs the heart placement once, then decrements to -1 so it
		// does not repeat. A value of 3, for example, places the heart on the third Update.
		if( _UpdatesToTouchVarUpdate > 0)
		{
			_UpdatesToTouchVarUpdate--;
			if( _UpdatesToTouchVarUpdate == 0 )
			{
				doAdjustHeart();
				_UpdatesToTouchVarUpdate--;
			}
		}
	
		// position of boss' hearth for NGUI canvas
		// 1 changer boss hearth if boss
		// 2 update values and boss' hearth
		
		if(GameManager.instance != null && GameManager.instance.game != null) {
			
			// The boss is latched once and stays until reset, even if the game's bossTile changes.
			if(GameManager.instance.game.bossTile != null && _Boss == null)
			{
				_Boss = GameManager.instance.game.bossTile;
				positionBossHeart();
			}

			bool bossActive = (_Boss != null);
			_BossHeartCharacter.SetActive(bossActive);
			_BossHealthCharacterLabel.gameObject.SetActive(bossActive);
			
			_BossHeartFixed.SetActive(bossActive);
			_BossHealthFixedLabel.gameObject.SetActive(bossActive);
			
			if( bossActive)			// si tenemos boss
			{
				// boss specific references
				UISprite tweenBossSprite = _TweenBar.GetComponent<UISprite>();
				
				// las referencias es necesario que vayan a la par con los sprites, de otro modo, arroja error
				tweenBossSprite.atlas = _BossUIAtlas;
				_BgSprite.atlas = _BossUIAtlas;
							
				// The sprite-name check makes the reskin happen once per switch. The bar is set
				// full at that moment, so the tween later in this Update eases from 180 toward the
				// health angle.
				if(_Boss is BossTile && _BgSprite.spriteName != TAMBURINE_BOSS) {
					
					tweenBossSprite.spriteName  = "rating_bar_02";
					_BgSprite.spriteName = TAMBURINE_BOSS;
					
					_BossHeartCharacter.GetComponent<UISprite>().spriteName = HEART_BOSS;
					_BossHeartFixed.GetComponent<UISprite>().spriteName = HEART_BOSS;
					
					_TweenBar.transform.localEulerAngles = new Vector3(0,0,SCORE_FULL_DEGREES) ;
				}
				else if( _Boss is SuperGrumpyTile && _BgSprite.spriteName != TAMBURINE_SUPER_GRUMPY)
				{

					tweenBossSprite.spriteName  = "rating_bar_03";
					_BgSprite.spriteName = TAMBURINE_SUPER_GRUMPY;
					
					_BossHeartCharacter.GetComponent<UISprite>().spriteName = HEART_SUPER_GRUMPY;
					_BossHeartFixed.GetComponent<UISprite>().spriteName = HEART_SUPER_GRUMPY;
					
					_TweenBar.transform.localEulerAngles = new Vector3(0,0,SCORE_FULL_DEGREES) ;
				}
			}	
			else if( _BgSprite.spriteName != TAMBURINE_NORMAL)
			{
				
				// tambourine normal state, which is mostly the same, but referenciated difernt..
				UISprite tweenSprite = _TweenBar.GetComponent<UISprite>();
				
				// Switching back to the normal skin sets the bar at 80 degrees, just below the
				// zero-score angle of 85.
				tweenSprite.atlas = _NormalUIAtlas;
				tweenSprite.spriteName = "rating_bar_01" ;
				
				_BgSprite.atlas = _NormalUIAtlas;
				_BgSprite.spriteName = TAMBURINE_NORMAL ;
				
				_TweenBar.transform.localEulerAngles = new Vector3(0,0,80) ;
			}
			
			// Overrides the active state set just above: both heart objects are hidden once boss
			// health is zero or less.
			bool showBossHealth = bossActive && _Boss.getHealth() > 0;				// your life doesnt pull out the heart character!
			if(_BossHeartCharacter.gameObject.activeSelf != showBossHealth) {
				_BossHeartCharacter.gameObject.SetActive(showBossHealth);			// turn on heart boss character
				_BossHeartFixed.gameObject.SetActive(showBossHealth);
			}
			
			if(_TurnsValueLabel!=null)
			{
				// The label is rewritten only when the turn count text changes. Endless-turn
				// levels hide both labels instead, and a missing current level blanks the value.
				if(_TurnsValueLabel.text!= GameManager.instance.game.turnsLeft.ToString())
				{
					if(GameManager.instance.game.currentLevel!=null)
					{
						if(GameManager.instance.game.currentLevel.endlessTurns){
							_TurnsValueLabel.enabled = false;
							_TurnsTextLabel.enabled =false;
						}
						else{
							if(!_TurnsValueLabel.enabled)
							{
								_TurnsValueLabel.enabled = true;
								_TurnsTextLabel.enabled =true;
							}
							_TurnsValueLabel.text = GameManager.instance.game.turnsLeft.ToString();
						}
					}
					else
					{
						_TurnsValueLabel.text = string.Empty;	
					}
				}
			}
		}

		float pctCalc = 0;
		int iHealthper = 0;
		if(_Boss != null && _BossHealthCharacterLabel!=null)	
		{
			// Boss health maps onto a quarter turn from 90 to 180. Predictive health 50 of max 100
			// gives pct 0.5, a target angle of 135 and a label of 50. The label is clamped to
			// 0..100 but the angle is not.
			pctCalc = (float) _Boss.getPredictiveHealth() / (float) _Boss.getMaxHealth();
			_ToVec.z = 90 * pctCalc + 90;
			_FromVec = _TweenBar.transform.localEulerAngles ;
			
			pctCalc = pctCalc * 100;
			iHealthper = Mathf.Clamp((int) pctCalc , 0 , 100 );
			
			_BossHealthCharacterLabel.text = iHealthper+string.Empty;
			_BossHealthFixedLabel.text = iHealthper+string.Empty;
		}
		else
		{
			float iangle = 0 ;
			// Band widths 16, 34 and 32 match the gaps between the angle constants. With
			// thresholds 1000, 2000 and 3000, a score of 500 gives pct 0.5 and an angle of 85 + 8
			// = 93, and a score of 2500 gives 135 + 16 = 151.
			float ipct = GameScoreManager.totalScore;
			float pct = 0;
			// normal tambourine sore bar
			if( ipct < _Info.ScoreRequirement1)
			{
				pct = ipct / _Info.ScoreRequirement1;
				iangle = SCORE_0_DEGREES + (pct * 16);
			}
			else if(ipct < _Info.ScoreRequirement2)
			{
				pct = (ipct - _Info.ScoreRequirement1) / (_Info.ScoreRequirement2 - _Info.ScoreRequirement1);
				iangle = SCORE_1_DEGREES + (pct * 34);
			}
			else if(ipct < _Info.ScoreRequirement3)
			{
				pct = (ipct - _Info.ScoreRequirement2) / (_Info.ScoreRequirement3 - _Info.ScoreRequirement2);
				iangle = SCORE_2_DEGREES + (pct * 32);
			}
			else // highest score!
			{
				iangle = SCORE_FULL_DEGREES ;	
			}
			
			_ToVec.z = iangle;
			_FromVec = _TweenBar.transform.localEulerAngles ;
		}
		
		
		if( _TamburineBarTween == null )
		{
			_TamburineBarTween = new Tweener();	
		}
		
		// Restarting only when the target changes lets a running ease continue across frames. A
		// new ease starts from the bar's current rotation, captured above.
		if( _TamburineBarTween.to != _ToVec)
		{
			_TamburineBarTween.easeFromTo(_FromVec, _ToVec, 1f, Easing.BackEaseOut);
		}
		
		// Steps the ease by hand each frame and copies the whole vector to the bar's Euler angles.
		if( _TamburineBarTween.animating == true )
		{
			_TamburineBarTween.update(true) ;
			_TweenBar.transform.localEulerAngles = _TamburineBarTween.progression ;
		}
		
		return ;
	}
}
