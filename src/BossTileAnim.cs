/*
 * Animation driver for a boss that treats its idle, flop, telegraph and damage states as one-shot
 * triggers. On the next update while active, the state drops to STATE_STILL, and after
 * DISABLE_TIME in that state the animator is switched off.
 */
using UnityEngine;

public class BossTileAnim : TileAnimBase
{
	public override void changeState( int state )
	{
		base.changeState (state);
	}
	
	protected override void update()
	{
		if(( _Anim != null) && ( _Anim.gameObject.activeInHierarchy))
		{
			if( _State == STATE_REGULAR_IDLE || 
				_State == STATE_BOSS_FLOP ||
				_State == STATE_BOSS_IDLE ||
				_State == STATE_BOSS_IDLE_DAMAGED ||
				_State == STATE_BOSS_TELEGRAPH ||
				_State == STATE_BOSS_TAKE_DAMAGE
			)
			{
				changeState( STATE_STILL );
			}
			
			
			if( _State == STATE_STILL )
			{
				_EnabledTimer += Time.deltaTime;
				if( _EnabledTimer > DISABLE_TIME )
					_Anim.enabled = false;
			}
		}
	}
}
