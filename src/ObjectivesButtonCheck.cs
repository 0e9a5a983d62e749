/*
 * Objective line with a pass/fail box. getReferences also finds FailPassBox/CheckMark. setScore
 * shows the boss text for multitile bits; otherwise it shows "collected/required" and, once the
 * target is met, switches the check mark to the pass sprite and the label to green. The color and
 * originalRequired arguments are ignored, so no halving animation is armed.
 */
using UnityEngine;

public class ObjectivesButtonCheck : ObjectivesButton 
{
	protected const string PASS_SPRITE_NAME = "green_sign";
	protected UISprite _CheckMark;
	
	public override void getReferences()
	{
		base.getReferences ();
		Transform go = transform.FindChild("FailPassBox").FindChild("CheckMark");
		_CheckMark = go.GetComponent<UISprite>();
	}
	
	public override void setScore(int collected, int required, bool color = true, int originalRequired = 0)
	{
		_ScoreLabel.gameObject.SetActive(true);
		
		if ((_TileColorBits & TileBase.SPECIAL_MASK_MULTITILE) != 0)
        {
            _ScoreLabel.text = TextManager.Instance.getText("TID_DEFEAT_BOSS_OBJECTIVE");
        }
        else
        {
            _ScoreLabel.text = collected + "/" + required;

            if (collected >= required)
            {
                _CheckMark.spriteName = PASS_SPRITE_NAME;
                _ScoreLabel.color = GameModeAssets.get()._ObjectiveTextGreen;
            }
            else
            {
                _ScoreLabel.color = GameModeAssets.get()._ObjectiveTextRed;
            }
        }
    }
}
