/*
 * Boss tile spanning several grid cells, built from a config entry that supplies its size, health,
 * colors, attack interval and prefab. init places it, fills health and color bits and then builds
 * its ability set. useAbilities advances a turn counter that gates attacks, and
 * highlightGonnaExplode builds up a count that reduceHealth subtracts for damage of type 1.
 */
using UnityEngine;

public class BossTile : MultiTile
{
	protected com.valnoza.config.generated.BossEntry _BossEntry;
	
	private const int COLLECTED = 0;
	private const int REQUIRED = 1;
	
	private bool _Stunned = false;
	private int _AttackTurnCounter = 0;
	private BossAbilitySet _Abilities;
	
	private int _TilesExploding;
	
	public BossTile( com.valnoza.config.generated.BossEntry be, TileGraphics prefab )
	{
		_BossEntry = be;
		_W = be.Width;
		_H = be.Height;
		_Graphics = prefab as BossTileGraphics;
		// The offset is half the span beyond the first cell on each axis, so a 3 by 2 boss gives
		// (186, 93).
		cd = new Vector2(((_W-1)*186)/2, ((_H-1)*186)/2);
	}
	
	public com.valnoza.config.generated.BossEntry getEntry()
	{
		return _BossEntry;
	}
	
	protected override void setGraphicsPos()
	{
		_Graphics.transform.localPosition = getCorrectGraphicsPos();
	}
	
	public void init(int x, int y)	
	{
		revive();
		
		_Graphics.setTile( this );
		
		base.init( x, y, 0, SPECIAL_BITS_BOSS, null );
		
		_Area = new Rect( x, y, _W, _H );
		
		_MaxHealth = _Health = _BossEntry.RequiredToKill;
		
		_ColorBits = getMultiColorBitsFromEntryString( _BossEntry.TileColors );
		
		setColliderStatus();
		setNonDropping();
		setGraphicsPos();
		
		// The ability set takes _ColorBits, so it has to be built after the color bits are read
		// above.
		_Abilities = new BossAbilitySet( com.valnoza.config.generated.Config.Instance.BossAbilitiesManager.FindById(_BossEntry.Id), 
			GameManager.instance.game.getGrid(), _ColorBits
		);
		_TileDirty = true;
	}
	
	
	// This function only executes attacks for the boss (the "do something I'm mean" stuff), it does nothing else.
	public override bool useAbilities()
	{
		// The counter advances even on a stunned turn, so a stun cancels that attack without
		// shifting the schedule. With AttackEveryNTurns of 3, turns 3, 6 and 9 attack.
		_AttackTurnCounter++;
		
		if( _Stunned )
		{
			_Stunned = false;
			return false;
		}
		
		if (_AttackTurnCounter % _BossEntry.AttackEveryNTurns == 0)
		{
			_Graphics.currentAnim.changeState( TileAnimBase.STATE_BOSS_TELEGRAPH );
			AudioManager.sendBossTrigger("attack");
			_Abilities.apply();
			return true;
		}

		return false;
	}

	public override bool willAttackNextTurn()
	{
		// True when the next increment lands on a multiple. With N of 3 and a counter of 2, the
		// next useAbilities makes it 3 and attacks. _Stunned is not checked here.
		return _AttackTurnCounter % _BossEntry.AttackEveryNTurns == _BossEntry.AttackEveryNTurns - 1;
	}
	
	public override void reduceHealth( Chain chain, int type, int amount )
	{
		_Graphics.currentAnim.changeState( TileAnimBase.STATE_BOSS_TAKE_DAMAGE );
		_DamagedThisRound = true;
		AudioManager.sendBossTrigger("damaged");
		
		// Type 1 damage subtracts the count built up by highlightGonnaExplode instead of amount.
		if( type == 1 )
		{
			_Health -= _AffectedByChorusAmount;
		}
		else
		{
			_Health -= amount;
		}
		
		if( _Health <= 0 )
		{
			GameScoreManager.objectiveSpecialRemoved(this, SPECIAL_BITS_BOSS, type, 1 );
			//Boss is dead, don't turn black anymore.
			GameManager.instance.game.getGrid()._GridDraw.normalizeBGTiles(this);
		}
	}
	
	public int getLowHealthPrc()
	{
		return 35;
	}
	
	public override void collect( int type, Chain chain, float delay )
	{
		// Passes REQUIRED (1) as the extra argument to the base overload.
		collect( type, chain, delay, REQUIRED );
	}
	
	//Boss only
	public override void highlightGonnaExplode( bool gonnaExplode )
	{
		if( gonnaExplode )
		{
			// Each true call adds one pending hit, and a false call clears the count.
			_AffectedByChorusAmount ++;
		}
		else
		{
			_AffectedByChorusAmount = 0;
		}
	}

	
	public override string getColorsString()
	{
		return _BossEntry.TileColors;
	}
}
