/*
 * Shared base for boss-ability tutorials. Turn changes advance only before step 2.
 * reportBossAbilityStarting sets step 10, pauses play and advances. OK presses at steps 11 and 12
 * advance, and step 12 unpauses, hides highlights and the instructor, and saves completion.
 */
using UnityEngine;
public class TutorialModuleBossBase : TutorialModule
{
	/// <summary>
	/// Returned by pauseGame; set by the boss ability starting and cleared at step 12.
	/// </summary>
	protected bool _Paused;
	public TutorialModuleBossBase(int level, int location) : base(level, location)
	{
	}
	protected override void advance()
	{
		base.advance();
		if (this._Step != 12)
		{
			return;
		}
		this._Paused = false;
		base.hideHighlights(0.3f);
		base.hideInstructor(false);
		base.saveAsCompleted();
	}
	public override void reportTurnChange(int changedTo)
	{
		if (this._Step >= 2)
		{
			return;
		}
		this.advance();
	}
	public override bool consumableAllowed(ConsumableItem item)
	{
		return true;
	}
	public override bool startBannerAllowed()
	{
		return true;
	}
	public override void reportBossAbilityStarting()
	{
		this._Paused = true;
		this._Step = 10;
		this.advance();
	}
	public override bool pauseGame(int state)
	{
		return this._Paused;
	}
	public override void okPressed()
	{
		if (this._Step == 11 || this._Step == 12)
		{
			this.advance();
		}
	}
	public override bool allowGrandFinale()
	{
		return true;
	}
}
