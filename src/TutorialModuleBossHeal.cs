using UnityEngine;
/// <summary>
/// Boss-ability tutorial adding only a step 11 instructor text; the base handles pausing, OK
/// presses and saving completion.
/// </summary>
public class TutorialModuleBossHeal : TutorialModuleBossBase
{
	public TutorialModuleBossHeal(int level, int location) : base(level, location)
	{
	}
	protected override void advance()
	{
		base.advance();
		if (this._Step == 11)
		{
			base.showInstructor(TextManager.Instance.getText("TID_TUTORIAL_BOSS_ABILITY_50_1", true, 0), 3, 0, true);
		}
	}
}
