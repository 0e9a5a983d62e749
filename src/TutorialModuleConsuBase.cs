/*
 * Base for consumable tutorials. Turn changes and fake consumable use advance the step, and steps
 * 2 and 3 make items free and show a free price. At step 2 an opening popup advances; at step 3
 * closing the popup, by either route, advances.
 */
using System;
using UnityEngine;
public class TutorialModuleConsuBase : TutorialModule
{
	public TutorialModuleConsuBase(int level, int location) : base(level, location)
	{
	}
	protected override bool isRepeating()
	{
		return false;
	}
	public override void reportTurnChange(int changedTo)
	{
		this.advance();
	}
	public override bool buyForFree(string id)
	{
		return this._Step == 3 || this._Step == 2;
	}
	public override bool showFreePrice(string id)
	{
		return this._Step == 3 || this._Step == 2;
	}
	public override string getMaskName()
	{
		if (this._Step == 3)
		{
			return "Straight Five";
		}
		return "One";
	}
	public override bool allowGrandFinale()
	{
		return true;
	}
	public override void useFakeConsumable()
	{
		// The base handling runs before the step changes.
		base.useFakeConsumable();
		this.advance();
	}
	public override void reportPopupOpened(Type t)
	{
		if (this._Step == 2)
		{
			this.advance();
		}
	}
	public override void reportPopupClosed(Type t)
	{
		if (this._Step == 3)
		{
			this.advance();
		}
	}
	public override void reportPopupClosedOut(Type t)
	{
		if (this._Step == 3)
		{
			this.advance();
		}
	}
}
