/*
 * Shows earned progress rewards one at a time and credits their sum when the popup closes.
 * setReward stores how many tier-1, tier-2 and boss rewards were earned and hides the reward
 * widgets. When the opening transition ends, transitionInEnded turns those counts into parallel
 * description and amount arrays and starts the first tween. Each frame, update plays one tween per
 * array entry and reveals that entry's text, icon and amount as the tween overshoots, while a
 * running total ticks up toward the revealed sum. closePopup sends one analytics event per reward
 * and credits _TotalRewardsNet once.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class ProgressRewardPopup : PopupBase
{
    public UISprite _Icon;
    public UILabel _Desc;
    public UILabel _RewardAmount;
    public UILabel _RewardDesc;

    private InteractiveObject _ThankYouButton;
    
    /// <summary>
    /// Units per second that the displayed total climbs toward _TotalRewardsShown; a revealed sum
    /// of 50 takes 2.5 seconds to count up from zero.
    /// </summary>
    const float COUNT_SPEED = 20;
    const float END_SCALE = 2;
    /// <summary>
    /// Net is the sum credited at close, Shown is the sum of entries revealed so far, and Counting
    /// is the fractional value actually printed, truncated to an int.
    /// </summary>
    private int _TotalRewardsNet = 0;
    private int _TotalRewardsShown = 0;
    private float _TotalRewardsCounting = 0;
    
    /// <summary>
    /// Per-reward amounts are read once, from the first progress-reward config entry, when the
    /// class is first used.
    /// </summary>
    private static readonly int REWARD_1 = Config.Instance.ProgressRewardsManager.All[0].Reward1;
    private static readonly int REWARD_2 = Config.Instance.ProgressRewardsManager.All[0].Reward2;
    private static readonly int REWARD_BOSS = Config.Instance.ProgressRewardsManager.All[0].BossReward;
	
    private int _Tier1 = 1;
	private int _Tier2 = 1;
	private int _Boss = 1;

    private Tweener _Tween;

    private string[] ICONS = { "soft_currency1", "soft_currency2", "soft_currency3", "soft_currency4", "soft_currency5" };
    /// <summary>
    /// Has one fewer entry than ICONS, so the icon search in update can end at index 4 and pick the
    /// last icon.
    /// </summary>
    private int[] REWARD_TO_ICON_MAP = new int[] { 10, 20, 30, 40 };
    private string[] _ToDisplayDesc;
    private int[] _ToDisplayAmount;
    private int _Counter;
    private bool _TextSet = false;

    protected override void awake()
    {
        base.awake();
        // Registers the sparkle under the icon in the base class's particle list.
        _Particles.Add(_Icon.transform.FindChild("ConsumableSparkle").gameObject);
    }

    protected override void start()
    {
        _ThankYouButton = transform.Find("MiddleButton").GetComponent<InteractiveObject>();
        _ThankYouButton.addEventListener(InteractiveEvent.ON_CLICK, close);

        base.start();

        _TitleLabel.text = TextManager.Instance.getText(Collectible.ID_TID_REWARDS_TITLE);
        _ThankYouButton.GetComponentInChildren<UILabel>().text = TextManager.Instance.getText(Collectible.ID_TID_COLLECT);
        // Shows a zero total before any reward is revealed.
        _Desc.text = TextManager.Instance.getText(Collectible.ID_TID_REWARDS_TOTAL) + 0;
    }

    void close(IBaseEvent e)
    {
        closePressed();
    }

    public void closeTest()
    {
        closePressed();
    }

    public void setReward(int tier1, int tier2, int boss)
    {
        _Tier1 = tier1;
		_Tier2 = tier2;
		_Boss = boss;
        // The reward widgets start invisible; update fades them in only after the first entry's
        // text is set.
        _RewardDesc.alpha = 0;
        _RewardAmount.alpha = 0;
        _Icon.alpha = 0;
    }

    protected override void transitionInEnded()
    {
        base.transitionInEnded();
        int tier1 = _Tier1;
        int tier2 = _Tier2;
        int boss = _Boss;
        // Example: tier1=2, tier2=1, boss=0 gives 2*REWARD_1 + REWARD_2, and arrays of length 3
        // ordered tier-1, tier-1, tier-2.
        this._TotalRewardsNet = ( REWARD_1 * tier1 ) + ( REWARD_2 * tier2 ) + ( boss * REWARD_BOSS );
        
        // One slot per earned reward, filled by the loops below in tier-1, tier-2, boss order; the
        // loops count down local copies, so the fields keep their values for closePopup.
        this._ToDisplayDesc = new string[tier1 + tier2 + boss];
        this._ToDisplayAmount = new int[tier1 + tier2 + boss];
        int _index = 0;
        while (tier1 > 0)
        {
            this._ToDisplayDesc[_index] = TextManager.Instance.getText(Collectible.ID_TID_REWARDS_STARS_LIMIT_1);
            this._ToDisplayAmount[_index] = REWARD_1;
            _index++;
            tier1--;
        }
        while (tier2 > 0)
        {
            this._ToDisplayDesc[_index] = TextManager.Instance.getText(Collectible.ID_TID_REWARDS_STARS_LIMIT_2);
            this._ToDisplayAmount[_index] = REWARD_2;
            _index++;
            tier2--;
        }
        while (boss > 0)
        {
            this._ToDisplayDesc[_index] = TextManager.Instance.getText(Collectible.ID_TID_REWARDS_BOSS);
            this._ToDisplayAmount[_index] = REWARD_BOSS;
            _index++;
            boss--;
        }
        // _Counter indexes the entry currently being revealed.
        this._Counter = 0;
        this.startNextTween();
    }

    private void startNextTween()
    {
        _Tween = new Tweener();
        // BackEaseOut goes past one before settling on it, and update relies on that overshoot for
        // both the scale pop and the moment the text is revealed.
        _Tween.easeFromTo(Vector3.zero, Vector3.one, 2, Easing.BackEaseOut);
        // Resetting _TextSet lets the next entry be written once; alpha is not reset, so later
        // entries appear at the alpha already reached.
        _TextSet = false;
        _Icon.transform.localScale = Vector3.one;
    }

    protected override void update()
    {
        base.update();

        if (_Tween != null)
        {
            _Tween.update(true);

            if (_TextSet)
            {
                // Fades all three widgets together at 2 per second, starting from the amount
                // label's alpha, so a full fade from zero takes half a second.
                _RewardDesc.alpha = _RewardAmount.alpha = _Icon.alpha = Mathf.Clamp01(_RewardAmount.alpha + 2 * Time.deltaTime);
            }

            //update all the elements that can scale
            float scale = _Tween.progression.x;

            // While the tween is below one the widgets stay at scale one. The first frame it
            // reaches one or more writes the current entry once; the overshoot then enlarges the
            // widgets and the settle brings them back to one.
            if (scale < 1)
                scale = 1;
            else if (!_TextSet)
            {
                _RewardDesc.text = this._ToDisplayDesc[this._Counter];
                _RewardAmount.text = "+" + this._ToDisplayAmount[this._Counter];
                // The revealed sum grows once per entry and drives both the counting display and
                // the icon choice.
                this._TotalRewardsShown += this._ToDisplayAmount[this._Counter];
                int _icon = 0;
                // Stops at the first threshold the revealed total does not exceed. A total of 25
                // passes 10 and 20 and stops at 30, giving index 2 and "soft_currency3"; a total
                // of 45 exceeds all four and uses index 4.
                for (; _icon < this.REWARD_TO_ICON_MAP.Length && this._TotalRewardsShown > this.REWARD_TO_ICON_MAP[_icon]; _icon++) { }
                this._Icon.spriteName = this.ICONS[_icon];
                _TextSet = true;
            }

            _RewardDesc.transform.localScale = _Icon.transform.localScale = _RewardAmount.transform.localScale = scale * Vector3.one;

            // When a tween finishes, the next entry starts. After the last entry, _Tween is
            // cleared so this block stops running, while the counter below keeps going.
            if (!_Tween.animating)
            {
                this._Counter++;
                if (this._Counter >= this._ToDisplayAmount.Length)
                    _Tween = null;
                else
                    startNextTween();
            }
        }
        // Runs every frame, even after the tweens end, so the printed count keeps climbing to the
        // revealed sum.
        _Desc.text = TextManager.Instance.getText(Collectible.ID_TID_REWARDS_TOTAL) +" "+ (int)this._TotalRewardsCounting;
        if (this._TotalRewardsCounting < this._TotalRewardsShown)
        {
            this._TotalRewardsCounting += ProgressRewardPopup.COUNT_SPEED * Time.deltaTime;
            // The clamp stops the float from passing the revealed sum.
            if (this._TotalRewardsCounting >= this._TotalRewardsShown)
                this._TotalRewardsCounting = this._TotalRewardsShown;
        }
    }

    protected override Vector2 getPopupSize()
    {
        return new Vector2(1200, 968);
    }

    public override void closePopup()
    {
        //add currency
        if (_TotalRewardsNet > 0)
        {
            // The post-decrement runs each loop exactly as many times as that tier's count and
            // leaves the field at -1, sending one event per reward.
            while (_Tier1 -->0)
            {
                CRM.sendEvent(CRM.CATEGORY_REWARD, CRM.TYPE_REWARD_PROGRESS, null, CRM.NAME_10_STARS, REWARD_1.ToString());
            }
            while (_Tier2 -- > 0)
            {
                CRM.sendEvent(CRM.CATEGORY_REWARD, CRM.TYPE_REWARD_PROGRESS, null, CRM.NAME_25_STARS, REWARD_2.ToString());
            }
            while (_Boss-- > 0)
            {
                CRM.sendEvent(CRM.CATEGORY_REWARD, CRM.TYPE_REWARD_PROGRESS, null, CRM.NAME_BOSS, REWARD_BOSS.ToString());
            }

            SoftCurrencyManager.creditBalance(_TotalRewardsNet);
            ProgressRewarder.instance.markCollected();
            // Zeroing the net sum makes a second closePopup call skip both the events and the
            // credit.
            _TotalRewardsNet = 0;
        }
        base.closePopup();
    }
}
