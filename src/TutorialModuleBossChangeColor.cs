using UnityEngine;
/// <summary>
/// Boss-ability tutorial that only adds an instructor text at step 11; pausing, OK handling and
/// completion stay in the base.
/// </summary>
public class TutorialModuleBossChangeColor : TutorialModuleBossBase
{
	public TutorialModuleBossChangeColor(int level, int location) : base(level, location)
	{
	}
	protected override void advance()
	{
		base.advance();
		if (this._Step == 11)
		{
			base.showInstructor(TextManager.Instance.getText("TID_TUTORIAL_BOSS_ABILITY_20_1", true, 0), 3, 0, true);
		}
	}
}
