/*
 * Short tutorial that shows one instructor text and keeps the game paused while it is up. Any
 * chain report, turn change or OK press advances the step. The next two steps hide the text and
 * then save completion.
 */
using UnityEngine;
public class TutorialModuleChorus : TutorialModule
{
	public TutorialModuleChorus(int level, int location) : base(level, location)
	{
	}
	protected override void advance()
	{
		base.advance();
		switch (this._Step)
		{
		case 1:
			base.showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CHORUS_1", true, 0), 0, 1, true);
			return;
		case 2:
			base.hideInstructor(false);
			return;
		case 3:
			base.saveAsCompleted();
			return;
		default:
			return;
		}
	}
	public override bool pauseGame(int state)
	{
		return this._Step == 1;
	}
	public override void reportchainLength(int val)
	{
		this.advance();
	}
	public override void reportTurnChange(int changedTo)
	{
		this.advance();
	}
	public override void okPressed()
	{
		this.advance();
	}
	public override bool delayChorusSFX()
	{
		return true;
	}
	protected override bool isRepeating()
	{
		return false;
	}
}
