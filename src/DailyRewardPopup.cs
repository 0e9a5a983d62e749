/*
 * Shows a seven-day reward calendar and pays the current day's reward when the popup closes.
 * setReward stores the streak count, looks up the amount and builds the seven day cards from one
 * template. closePopup credits the amount, reports it to CRM and marks it collected, and after the
 * close transition the progress-rewards popup is tried.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class DailyRewardPopup : PopupBase
{
	private const int DAYS_BEVEL_W = 1150;
    private const int TOP_ROW = 4;
    private const int BOT_ROW = 3;
	public DailyRewardDay _Day1;
	public UILabel _Desc;
	
	private InteractiveObject _ThankYouButton;
	private DailyRewardDay[] _Days;
	private int _RewardAmount = 0;
	private int _Consecutive = 0;
	
	protected override void start()
	{
		_ThankYouButton = transform.Find("MiddleButton").GetComponent<InteractiveObject>();		
		_ThankYouButton.addEventListener("OnClick", close);
		
		base.start();		
		_TitleLabel.text = TextManager.Instance.getText("TID_DAILY_REWARD_TITLE");
		_ThankYouButton.GetComponentInChildren<UILabel>().text = TextManager.Instance.getText("TID_COLLECT");
		_Desc.text = TextManager.Instance.getText("TID_DAILY_REWARD_DESC");
	}
	
	private void setupDays()
	{
		// Four cards go in the top row and three in the bottom; all but the first are clones of
		// _Day1 under the same parent.
		_Days = new DailyRewardDay[7];
		_Days[0] = _Day1;
		
        // copy reward templates
		for(int i=1; i<_Days.Length; ++i)
		{
			_Days[i] = UnityEngine.Object.Instantiate(_Day1) as DailyRewardDay;
			_Days[i].transform.parent = _Day1.transform.parent;
			
			_Days[i].transform.localScale = Vector3.one;
			_Days[i].transform.localPosition = _Day1.transform.localPosition;
			
			_Days[i].name = "Day"+(i+1);
		}

        // positioning
        int H = 345;
        int TOP_W = REQ_SPACING;
        int BOT_W = H;
        int BOT_COMPENSATE = BOT_W - TOP_W;
		for(int i=0; i<_Days.Length; ++i)
		{
            if (i < TOP_ROW)
            {
                _Days[i].transform.localPosition += new Vector3(i * (TOP_W + 6), 0, 0);
                _Days[i].setSize(TOP_W, H);
            }
            else
            {
                int j = i - TOP_ROW;
                // Bottom cards sit H + 10 below the top row and are shifted right by half the
                // width difference plus 10. For example, the third bottom card (j = 2) moves 702 +
                // BOT_COMPENSATE / 2 + 10 to the right.
                _Days[i].transform.localPosition += new Vector3(j * (BOT_W + 6) + BOT_COMPENSATE / 2f + 10, -H - 10, 0);
                _Days[i].setSize(BOT_W, H);
            }

			_Days[i].setValues(_Consecutive, i, i == _Days.Length-1, _Panel.depth);
		}
	}
	
	public override void closePopup()
	{
		if(_RewardAmount > 0)
		{
			CRM.sendEvent("reward", "daily", null, "day_" + _Consecutive, _RewardAmount + "", null, null);
			SoftCurrencyManager.creditBalance(_RewardAmount);
			// Zeroing the amount makes a second close credit nothing.
			_RewardAmount = 0;
			DailyRewarder.instance.markCollected();
		}		
		
		base.closePopup();
	}
	
	protected override void transitionOutEnded()
	{
		base.transitionOutEnded();		
		GeneralManager.tryOpenProgressRewards();
	}

	private void close(IBaseEvent e)
	{
		closePressed();
	}
	
	public void setReward(int consecutive)
	{	
		_Consecutive = consecutive;		
		_RewardAmount = DailyRewarder.getReward(consecutive);
		
		setupDays();
	}	
	
	protected override Vector2 getPopupSize()
	{
		return new Vector2(1200, 1400);
	}
}
