/*
 * Pre-game consumable that adds Power turns once, when the base updatePregameHighlight first
 * succeeds; _Applied stops repeats, and a false result blinks the moves display instead.
 */
using com.valnoza.config.generated;

class PreExtraMoves : PreGameConsumable
{
	private bool _Applied;

	public PreExtraMoves(ConsumablesEntry e) : base (e)
	{
	}

	public override string getItemID ()
	{
		return _Conf.Id;
	}

	public override void apply (GameConnect game)
	{
		base.apply (game);
		GameManager.instance.game.inGameView.blinkMoves ();
	}
	public override bool updatePregameHighlight ()
	{
		bool ok = base.updatePregameHighlight ();
		if (!ok) 
		{
			GameManager.instance.game.inGameView.blinkMoves ();
		} else if (!_Applied) 
		{
			GameManager.instance.game.addTurns(_Conf.Power);
			_Applied = true;
		}

		return ok;
	}
}
