/*
 * Renders one tile of the daily-reward row: a day label, the reward amount, a coin icon, and a
 * past, today or future look. The look is chosen by comparing the tile's index with the current
 * day. setSize sizes the background and highlight, and setValues fills in and styles the tile.
 */
using UnityEngine;

public class DailyRewardDay : MonoBehaviour {
	
	private const float HIGHLIGHT_W_ADDITION = 56f;
	private const float HIGHLIGHT_H_ADDITION = 52f;
	
	public UIPanel _Panel;
	public UISprite _BG;
	public UISprite _Highlight;
	public UILabel _PrizeLabel;
	public UILabel _Label;
	public UISprite _Icon;
	public UISprite _Tick;
	
	private static readonly string[] ICONS = new string[]{"daily_rewards_coins_01","daily_rewards_coins_02","daily_rewards_coins_03","daily_rewards_coins_04","daily_rewards_coins_05","daily_rewards_coins_06","daily_rewards_coins_07"};    

	private void Start(){
	
	}
	
	private void Update(){
	
	}
	
	public void setSize(float w, float h){
		_BG.width = (int)w;
		_BG.height = (int)h;
		
		// The highlight is kept 56 wider and 52 taller than the background so it surrounds it.
		_Highlight.width = (int)(w+HIGHLIGHT_W_ADDITION);
		_Highlight.height = (int)(h+HIGHLIGHT_H_ADDITION);
	}

	public void setValues(int today, int thisOne, bool isLast, int startDepth){
	
		// today is 1-based and thisOne is 0-based. For example, today 3 becomes 2, so tiles 0 and
		// 1 are past, tile 2 is today and tile 3 onward is future.
		today--;

		_Label.text = TextManager.Instance.getText("TID_DAY") + " " + (thisOne+1);

		if(thisOne < today){
			setOld(startDepth);
		} else if (thisOne > today){
			setFuture(startDepth);
		} else {
			setToday(startDepth);
			_Label.text = TextManager.Instance.getText("TID_TODAY");
		}
		
		_PrizeLabel.text = DailyRewarder.getReward(thisOne+1).ToString();
		// thisOne indexes ICONS directly, so it must be between 0 and 6.
		_Icon.spriteName = ICONS[thisOne];
		_Icon.MakePixelPerfect();
		_Icon.transform.localScale = Vector3.one * 0.7f;
	}
	
	private void setToday(int depth){
		// Today's panel gets one more depth than the other tiles so its highlight draws above its
		// neighbours.
		_Panel.depth = depth+3;
		
		_Highlight.gameObject.SetActive(true);
	}
	
	private void setOld(int depth){
		_Panel.depth = depth+2;
		_Highlight.gameObject.SetActive(false);
		_Tick.gameObject.SetActive(true);
	}
	
	private void setFuture(int depth){
		_Panel.depth = depth+2;
		_Highlight.gameObject.SetActive(false);
		_Tick.gameObject.SetActive(false);
		
		// Future days are drawn at half opacity.
		Color c = new Color(1,1,1,0.5f);
		_PrizeLabel.color = c;
		_Label.color = c;
		_Icon.color = c;
	}
}
