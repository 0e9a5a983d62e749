/*
 * Fixed-size popup telling the player the daily reward is unavailable. initBG fills the title,
 * description and OK label from text IDs.
 */
using UnityEngine;

public class CantDailyRewardPopup : PopupBase {

	public UILabel _Desc;
	public UILabel _ButtonLabel;

	protected override void initBG(){
		base.initBG();
		
		_TitleLabel.text 		= TextManager.Instance.getText("TID_CANT_DAILY_REWARD_TITLE");
		_Desc.text 				= TextManager.Instance.getText("TID_CANT_DAILY_REWARD_DESC");

		_ButtonLabel.text		= TextManager.Instance.getText("TID_OK");
	}

	protected override Vector2 getPopupSize(){
		return new Vector2(1200f, 800f);
	}
}
