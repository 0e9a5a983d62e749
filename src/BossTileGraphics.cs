/*
 * Visuals for a boss tile. setTile loads the prefab named in the tile's config entry, mounts it
 * under the bottom pivot and attaches a BossTileAnim. A countdown in update then picks a random
 * idle animation whose kind depends on remaining health. setInChain restores the static state when
 * the tile leaves a chain undamaged, and playDeathParticle spawns an effect on a top effects
 * layer.
 */
using System;
using UnityEngine;

public class BossTileGraphics : TileGraphics
{
	private const float GLOW_BASE_SCALE = 1.8f;
	private const float GLOW_GROW_T = 0.3f;
	private const float GLOW_GROW_PULSE = 0.4f;
	private const float GLOW_GROW_MAX = 0.07f;
	
	private const int IDLE_ANIM_TIMER_START_MIN = 5;
	private const int IDLE_ANIM_TIMER_START_MAX = 20;
	private const int IDLE_ANIM_TIMER_FOLLOWUP_MIN = 10;
	private const int IDLE_ANIM_TIMER_FOLLOWUP_MAX = 20;
	private static readonly Vector2 BOSS_OFFSET = new Vector2(-45,-50);

	private const float _COLLIDER_SCALE = 0.8f;

	private bool _WasInChain = false;

	public override int idleStartMin { get { return IDLE_ANIM_TIMER_START_MIN; } }
	public override int idleStartMax { get { return IDLE_ANIM_TIMER_START_MAX; } }
	public override int idleFollowUpMin { get { return IDLE_ANIM_TIMER_FOLLOWUP_MIN; } }
	public override int idleFollowUpMax { get { return IDLE_ANIM_TIMER_FOLLOWUP_MAX; } }

	
	public override void setTile( Tile t )
	{
		_Tile = t;
		
		// The cast requires the tile to be a BossTile. The entry's prefab path both loads the
		// prefab and names the instance.
		BossTile bt = (BossTile)t;
		GameObject prefab = Resources.Load<GameObject>( bt.getEntry().Prefab );
		GameObject animPrefab = (GameObject)Instantiate( prefab );
		
		animPrefab.transform.parent = _BottomPivot.transform;
		_BottomPivot.transform.localPosition = BOSS_OFFSET;
		animPrefab.name = bt.getEntry().Prefab;
		
		_CurrentAnim = animPrefab.AddComponent<BossTileAnim>();
		_CurrentAnim.init();
		// Setting REGULAR_IDLE and then STILL starts the animator and marks it still at once, so
		// BossTileAnim begins counting toward disabling it.
		_CurrentAnim.changeState( TileAnimBase.STATE_REGULAR_IDLE );
		_CurrentAnim.changeState( TileAnimBase.STATE_STILL);
	}
	
	protected override void initGraphics()
	{
	}
	
	public override void updateGraphics()
	{
	}
	
	protected override void update()
	{
		if( _CurrentAnim != null )
		{
			_CurrentAnimTimer -= Time.deltaTime;
			if( _CurrentAnimTimer < 0.0f )
			{	
				// Health below 25 percent picks the damaged idle and below 50 the boss idle.
				// Otherwise Random.Range(1, 100) yields 1 to 99: values 51 to 99 choose the
				// regular idle and the rest the flop. At 30 percent the boss idle plays.
				int healthPrc = _Tile.getHealthPrc();
				if( healthPrc < 25 )
				{
					_CurrentAnim.changeState( TileAnimBase.STATE_BOSS_IDLE_DAMAGED );
				}
				else if( healthPrc < 50 )
				{
					_CurrentAnim.changeState( TileAnimBase.STATE_BOSS_IDLE );
				}
				else
				{
					if( UnityEngine.Random.Range( 1, 100 ) > 50 )
					{
						_CurrentAnim.changeState( TileAnimBase.STATE_REGULAR_IDLE );
					}
					else
					{
						_CurrentAnim.changeState( TileAnimBase.STATE_BOSS_FLOP );
					}
					AudioManager.sendBossTrigger("idle");
				}
				// The integer Range excludes its maximum, so the next idle comes after 10 to 19
				// whole seconds.
				_CurrentAnimTimer = 	UnityEngine.Random.Range( 10, 20 );
			}
		}
	}
	
	public override void setInChain( Chain chain )
	{
		// With a chain present, or after damage this round, the current animation is left as it
		// is.
		if( chain == null && ( ((BossTile)_Tile).damagedThisRound != true ) )
		{
			if(  _CurrentAnim != null )
			{
				_CurrentAnim.changeState( _Tile.getStaticAnimState() );	
			}
		}
	}
	
	// can't spawn particles quite the same way because puzzle tiles are hidden behind black background tiles!
	[ContextMenu("playDeathParticle")]
	public void playDeathParticle()
	{
		GameObject particles = (GameObject)Instantiate(GameModeAssets.get()._BossDeathParticles) ;
		particles.transform.parent = transform;
		particles.transform.position = transform.position;
		particles.transform.localScale = Vector3.one;
		particles.layer = LayerMask.NameToLayer( "TopUnityEffects" );
		// Iterating a Transform visits direct children only, so deeper descendants keep their own
		// layer.
		foreach (Transform child in particles.transform)
		{		
			child.gameObject.layer = LayerMask.NameToLayer( "TopUnityEffects" );
		}
		particles.gameObject.SetActive( true );	
	}
}
