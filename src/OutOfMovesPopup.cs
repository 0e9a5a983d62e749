/*
 * Shows the out-of-moves popup with a gold-priced buy-moves button, the level's objectives with
 * their progress, and a boss or normal layout. initBG first hides both characters and both title
 * bars, then fills the objective slots, then picks the layout, which on boss levels hides those
 * slots again. Buying with enough gold debits it, resumes the game with extra moves and closes the
 * popup; otherwise the gold shop opens on top. Closing this popup marks the game as ended.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class OutOfMovesPopup : PopupBase
{
    public UISprite _RequirementsBevel;
    private GameObject _RequirementsHolder;
    public TextButton _BuyButton;
    public UISprite _Girl_Character;
    public UISprite _Boss_Character;
    private UISprite _BossTitle;
    private UILabel _BossTitleLabel;
    private UISprite _NormalTitle;
    private UILabel _NormalTitleLabel;
    private UILabel _BossInfoTextLabel;
    private ObjectivesButtonCheck[] _Objectives;

	protected override void initBG()
	{
		base.initBG();

        // The second text on the button is the numeric price, turned into a string by
        // concatenation.
        _BuyButton = new TextButton("OutOfMovesPopup.BuyButton", "TID_BUTTON_BUY_MOVES", true);
        _BuyButton.textTwo = GeneralManager.BUY_MORE_MOVES_PRICE + "";
        _BuyButton.interactiveObject.addEventListener("OnClick", this.buyMoreMoves);
        
        addButton(_BuyButton.interactiveObject.gameObject, true);


        // GameObject.Find searches the whole scene by name and returns only active objects, so
        // these must be active when initBG runs.
        _RequirementsHolder = GameObject.Find("Requirements");
        _Objectives = (_RequirementsHolder.transform.GetComponentsInChildren<ObjectivesButtonCheck>());

        _BossTitle = GameObject.Find("PopupTitleBarBoss").GetComponent<UISprite>();
        _NormalTitle = GameObject.Find("PopupTitleBarNormal").GetComponent<UISprite>();

        _BossTitleLabel = GameObject.Find("TitleTextBoss").GetComponent<UILabel>();
        _NormalTitleLabel = GameObject.Find("TitleTextNormal").GetComponent<UILabel>();

        _BossInfoTextLabel = GameObject.Find("RequirementsLabel").GetComponent<UILabel>();
        _BossInfoTextLabel.gameObject.SetActive(false);
        

        // Both characters and both title bars start hidden; setVisibility then turns on exactly
        // one of each pair.
        _Girl_Character.gameObject.SetActive(false);
        _Boss_Character.gameObject.SetActive(false);
        _BossTitle.gameObject.SetActive(false);
        _NormalTitle.gameObject.SetActive(false);

        showTopbar();
        // Order matters: objectives are shown first so that the boss branch of setVisibility can
        // hide them again.
        setObjectivesButtons();
        setVisibility();
    }

    private void setVisibility()
    {
        if (GameManager.instance.game.isBossLevel())
         {
             _Girl_Character.gameObject.SetActive(false);
             _Boss_Character.gameObject.SetActive(true);
             _NormalTitle.gameObject.SetActive(false);
             _BossTitle.gameObject.SetActive(true);
             _BossTitleLabel.text = TextManager.Instance.getText("TID_NO_MOVES");
             _BossInfoTextLabel.text = TextManager.Instance.getText("TID_NO_MOVES_BOSS_DESC");
             _BossInfoTextLabel.gameObject.SetActive(true);
             AudioManager.sendBossTrigger("win");

             // On boss levels every objective slot is hidden, including the ones
             // setObjectivesButtons just enabled.
             foreach (ObjectivesButtonCheck obj in _Objectives)
             {
                 obj.gameObject.SetActive(false);
             }
         }
        else
         {
             _BossTitle.gameObject.SetActive(false);
             _NormalTitle.gameObject.SetActive(true);
             _Girl_Character.gameObject.SetActive(true);
             _Boss_Character.gameObject.SetActive(false);
             _BossInfoTextLabel.gameObject.SetActive(false);
             _NormalTitleLabel.text = TextManager.Instance.getText("TID_NO_MOVES");
         }
         
    }

    protected override void transitionInEnded()
    {
        base.transitionInEnded();
    }
    
    /// <summary>
    /// Unlike the base version, this has no transitioning guard and plays no click sound, and it
    /// also ends the game.
    /// </summary>
    public override void closePressed()
    {
        closePopup();
        hideTopbar();

        GameManager.instance.game.setEnded();
        
    }

    public void buyMoreMoves(IBaseEvent baseEvent)
    {
		// With too little gold, nothing is debited, this popup stays open, and the shop popup
		// opens above it.
		if (Payments.GetGoldBalance() >= GeneralManager.BUY_MORE_MOVES_PRICE)
		{
            Debug.Log("Enough Money!!! " + GameManager.instance.currentLevel.levelId);
			Payments.DebitBalance(Payments.currencyGoldIdentifier, (decimal)GeneralManager.BUY_MORE_MOVES_PRICE);
            AudioManager.sendSFXPurchase();
			// The game resumes with BUY_MORE_MOVES_COUNT added moves before the popup closes, and
			// the two analytics events are sent afterwards.
			GameManager.instance.game.resumeEnded(GeneralManager.BUY_MORE_MOVES_COUNT);
			PopupManager.instance.closePopupImmediate();
			CRM.sendEvent("consumable", "consumable_more_moves", null, "used", null, null, null);
            CRM.sendEvent("coins_purchase", "consumables", null, "consumable_more_moves", GeneralManager.BUY_MORE_MOVES_PRICE.ToString(), null, null);
            hideTopbar();
		}
		else
		{
			PopupManager.instance.openPopup<HCShopPopup>("Popups/HCShopPopup");
		}
    }

	/// <summary>
	/// Uses the same pay-or-open-shop pattern as buyMoreMoves, but debits HEART_REFILL_COST and
	/// fills the hearts.
	/// </summary>
	private void doRefillHearts(PopupBase pop)
	{
		if (Payments.GetGoldBalance() >= GeneralManager.HEART_REFILL_COST)
		{
			Payments.DebitBalance(Payments.currencyGoldIdentifier, (decimal)GeneralManager.HEART_REFILL_COST);
            HeartManager.instance.fillHearts();
			PopupManager.instance.closePopupImmediate();
		}
		else
		{
			PopupManager.instance.openPopup<HCShopPopup>("Popups/HCShopPopup");
		}
	}

    public void setObjectivesButtons()
    {
        // Does nothing without a current level, or when the level has no objectives; in that case
        // the slots keep their prefab state.
        if (GameManager.instance != null && GameManager.instance.currentLevel != null)
        {
            if (GameManager.instance.currentLevel.objectives.Count > 0)
            {
                for (int j = 0; j < _Objectives.Count(); j++)
                {
                    _Objectives[j].gameObject.SetActive(false);
                }

                List<ObjectivesButton> tButtons = new List<ObjectivesButton>();

                int a = 0;
                foreach (KeyValuePair<int, int> pair in GameManager.instance.currentLevel.objectives)
                {
                    // Keys of -1 or lower are skipped. The slot index a advances only when
                    // setSpriteWithTile succeeds, so a failed key leaves its slot free for the
                    // next objective.
                    if (pair.Key > -1)
                    {
                        int amount = 0;
                        // When the type has not been collected, TryGetValue leaves amount at 0.
                        GameScoreManager.collectedByType.TryGetValue(pair.Key, out amount);

                        if (_Objectives[a].setSpriteWithTile(pair.Key))
                        {
                            tButtons.Add(_Objectives[a]);
                            _Objectives[a].setScore(amount, pair.Value, true);
                            _Objectives[a].gameObject.SetActive(true);
                            a++;
                        }
                    }
                }

                // Centres the visible slots 260 units apart. Three buttons give offset 1 and x =
                // -260, 0, 260; two give offset 0.5 and x = -130, 130.
                float offset = (tButtons.Count - 1) / 2f;

                for (a = 0; a < tButtons.Count; a++)
                {
                    tButtons[a].transform.localPosition = new Vector3(260 * (a - offset), tButtons[a].transform.localPosition.y, 0);
                }
            }
        }
    }

	
	protected override Vector2 getPopupSize()
	{
        return new Vector2(1200, 775);
	}
	
	/// <summary>
	/// Adds a Test entry to the component's context menu in the Unity editor, which reruns initBG.
	/// </summary>
	[ContextMenu("Test")]
	private void TestUi()
	{
		initBG();
	}
}
