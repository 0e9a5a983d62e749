/*
 * Builds the popup shown before a level starts. initBG sets the stars from the player's rating of
 * the level, lays out the required objectives and the pre-game booster buttons, and may open a
 * booster reminder after repeated failures. Play, when the tutorial allows it, moves each selected
 * booster from the inventory into the profile's pre-game boosters and starts the session. The
 * booster row is rebuilt whenever the popup becomes current or goes to the background, with
 * sparkle only when it is current.
 */
using com.valnoza.config.generated;
using System.Linq;
using UnityEngine;

public class PreGamePopup : PopupBase
{
    /// <summary>
    /// When the fail count reaches this value, initBG opens the booster reminder and resets the
    /// count.
    /// </summary>
    private const int FAIL_COUNT_FOR_BOOSTER_PROMO = 4;

    protected UISprite[] _Stars;
    public ConsumableButtonPopup[] _BoosterButtons;
    public ObjectivesButton[] _ObjectivesButtons;
    public UISprite _RequirementsBevel;
    public UISprite _BoostersBevel;
    protected int _FacebookPanelDepth = 0;

    protected FriendsHighscorePanel _FacebookFriendsBar;

    public TextButton _PlayButton;
    /// <summary>
    /// Y of the first booster button, read once in initBG. setConsuButtons staggers buttons above
    /// and below it.
    /// </summary>
    protected float _BoosterButtonBaseY;

    protected override void initBG()
    {
        // Sets up the tutorial for this level before the UI is built; moduleActive and
        // handleButton are checked later.
        TutorialManager.initTutorial(GeneralManager.instance.levelIDToStart, 1);

        base.initBG();
        this._Stars = this.transform.FindChild("Stars").GetComponentsInChildren<UISprite>().OrderBy(go => go.name).ToArray();
        this._BoostersBevel.width = _RequirementsBevel.width = 1120;
        // Must be read before setConsuButtons moves the buttons, since the staggered rows are
        // offset from this base.
        this._BoosterButtonBaseY = this._BoosterButtons[0].transform.localPosition.y;

        UILabel rl = this._RequirementsBevel.transform.FindChild("RequirementsLabel").GetComponent<UILabel>();
        rl.text = TextManager.Instance.getText("TID_PREGAME_POPUP_REQUIREMENTS");
        UILabel bl = this._BoostersBevel.transform.FindChild("BoostersLabel").GetComponent<UILabel>();
        bl.text = TextManager.Instance.getText("TID_PREGAME_POPUP_BOOSTERS");

        this._PlayButton = new TextButton("PreGamePopup.PlayButton", "TID_START", true);
        this._PlayButton.interactiveObject.addEventListener("OnClick", this.playClicked);
        this.addButton(_PlayButton.interactiveObject.gameObject, true);

        this.setConsuButtons(true, true);
        this.setObjectivesButtons();

        int stars = GeneralManager.rateProgression(GeneralManager.instance.levelIDToStart);
        // A level already completed shows at least one star, even when its rating is below 1.
        if (stars < 1 && GeneralManager.instance.levelIDToStart <= GeneralManager.lastCompletedLevelID)
            stars = 1;

        for (int i = 0; i < _Stars.Length; i++)
        {
            _Stars[i].gameObject.SetActive(i < stars);
        }

        // Only non-China builds use the friends bar and register its button with the popup. The
        // China build hides it and leaves the field null.
        if (!GeneralManager.isBuildAndroidChina())
        {
            this._FacebookFriendsBar = GameObject.Find("PreBottom").GetComponent<FriendsHighscorePanel>();
            this.addButton(this._FacebookFriendsBar.getButton(), true);
        }
        else
        {
            GameObject.Find("PreBottom").SetActive(false);
        }

        int uiLevel = GeneralManager.instance.levelIDToStart + 1;

        this._TitleLabel.text = TextManager.Instance.getText("TID_LEVEL_CAPS") + " " + uiLevel;

        // The reminder never appears during an active tutorial. Resetting the fail count means it
        // reappears only after four more failures.
        if (!TutorialManager.moduleActive() && GeneralManager.getFailCountForLevel(GeneralManager.instance.levelIDToStart) >= FAIL_COUNT_FOR_BOOSTER_PROMO)
        {
            GeneralManager.resetLevelFailCount(GeneralManager.instance.levelIDToStart);
            BoosterReminderPopup popup = PopupManager.instance.openPopup<BoosterReminderPopup>("Popups/BoosterReminderPopup");
            popup.setParams(TextManager.Instance.getText("TID_BOOSTER_PROMPT_TITLE"), TextManager.Instance.getText("TID_BOOSTER_PROMPT_DESC"),
                            null, null, null, null, null, TextManager.Instance.getText("TID_OK"), null, false, null, true);
        }
    }

    protected override void placeTitleBar()
    {
        // Places the title bar at the top edge: half of 1400, so y = 700.
        this._TitleBar.transform.localPosition = new Vector3(0, getPopupSize().y / 2, 0);
    }

    // needs to be set so the highscore panel goes behind the popup

    public override void setDepth(int i)
    {
        base.setDepth(i);
        this._FacebookPanelDepth = i + 2;
    }

    public override void clean()
    {
        if (this._FacebookFriendsBar != null)
        {
            this._FacebookFriendsBar.clean();
            this._FacebookFriendsBar = null;
        }

        base.clean();
    }

    protected override void transitionInEnded()
    {
        if (this._FacebookFriendsBar != null)
        {
            this._FacebookFriendsBar.setDepth(this._FacebookPanelDepth);
            this._FacebookFriendsBar.show();
        }
        base.transitionInEnded();
    }

    protected override void transitionOutEnded()
    {
        base.transitionOutEnded();
    }

    /// <summary>
    /// Runs only when the tutorial allows the Play button. Each button with a selected entry has
    /// that item removed from the inventory and added as a pre-game booster before the session
    /// starts.
    /// </summary>
    public void playClicked(IBaseEvent baseEvent = null)
    {
        if (TutorialManager.handleButton("Play"))
        {
            for (int i = 0; i < _BoosterButtons.Length; i++)
            {
                ConsumableButtonPopup button = _BoosterButtons[i];
                ConsumablesEntry entry = button.selectedEntry();
                if (entry != null)
                {
                    PlayerProfile.Instance.Inventory.removeItem(entry.Id);
                    PlayerProfile.Instance.addPreGameBooster(PreGameConsumable.getNewItem(entry));
                }
            }
            CRM.sendEvent("gameplay", "in_game", null, "play_pressed", null, null, null);
            this.closePopup();
            GeneralManager.startGameSession();
        }
    }

    public override void closePressed()
    {
        // Tutorial-gated. In the GameMode scene, closing also returns to the menu.
        if (TutorialManager.handleButton("ClosePopup"))
        {
            base.closePressed();
            if (Application.loadedLevelName == "GameMode")
            {
                GameManager.backToMenu();
            }
        }
    }

    public override void closePopup()
    {
        base.closePopup();
    }

    /// <summary>
    /// num counts the non-null boosters, the spacing is 210 + (5 - num) * 40, and offset centres
    /// the row. Example: num 3 gives spacing 290 and x positions -290, 0 and 290. count advances
    /// only for a button that has a booster, so filled buttons take consecutive slots.
    /// </summary>
    public void setConsuButtons(bool enabled, bool sparkle)
    {
        int lastUnlockedLevelId = GeneralManager.lastCompletedLevelID;
        Level levelInfo = GeneralManager.loadTiledLevel(GeneralManager.instance.levelIDToStart);

        ConsumablesEntry[] possibleBoosters = levelInfo.getBoosters();
        int num = 0;
        for (int i = 0; i < possibleBoosters.Length; i++)
        {
            if (possibleBoosters[i] != null)
                num++;
        }

        int itemSpace = 210 + (5 - num) * 40;
        int offset = -((num - 1) * itemSpace) / 2;
        int count = 0;

        for (int i = 0; i < this._BoosterButtons.Length; i++)
        {
            ConsumableButtonPopup button = this._BoosterButtons[i];
            Vector3 buttonPos = button.transform.localPosition;
            buttonPos.x = offset + count * (itemSpace);

            if (num > 3)
            {
                // With more than three boosters, the buttons alternate 40 below and 40 above the
                // base Y by index parity.
                buttonPos.y = i % 2 == 0 ? _BoosterButtonBaseY - 40 : _BoosterButtonBaseY + 40;
            }

            button.transform.localPosition = buttonPos;
            this.addButton(button.gameObject, true);
            button.gameObject.SetActive(enabled);
            if (enabled)
            {
                if (i < levelInfo.getBoosters().Length && levelInfo.getBoosters()[i] != null)
                {
                    count++;
                    // SET THE BOOSTER DATA
                    ConsumablesEntry entry = levelInfo.getBoosters()[i];
                    // A booster glows when its UnlockAtLevel is below lastCompletedLevelID + 2, or
                    // when it unlocks at the one-based level being started. Example: last
                    // completed 4 and unlock 5 glows.
                    bool shouldGlow = (lastUnlockedLevelId + 2 > entry.UnlockAtLevel || entry.UnlockAtLevel == GeneralManager.instance.levelIDToStart + 1);
                    this._BoosterButtons[i].setItemFromEntry(levelInfo.getBoosters()[i], sparkle, shouldGlow);
                }
                else
                {
                    this._BoosterButtons[i].setItemFromEntry(null, sparkle, false);
                }
            }
        }
    }

    /// <summary>
    /// Shows only the required counts, with achieved set to 0, and returns when the level has no
    /// info. It uses the same slot and centring rules as the post-game popup.
    /// </summary>
    public void setObjectivesButtons()
    {
        Level l = null;
        if (GeneralManager.instance.levelIDToStart > -1)
        {
            LevelInfo li = GeneralManager.getLevelInfo(GeneralManager.instance.levelIDToStart);
            if (li != null)
            {
                l = new Level(li);
            }
        }
        if (l == null) { return; }
        if (l.objectives.Count > 0)
        {
            foreach (ObjectivesButton ob in this._ObjectivesButtons)
            {
                ob.gameObject.SetActive(false);
            }

            //Just Sets the required score, during POST or IN mode we'll worry about achieved score.

            System.Collections.Generic.List<ObjectivesButton> sets = new System.Collections.Generic.List<ObjectivesButton>();
            int i = 0;
            foreach (var pair in l.objectives)
            {
                if (pair.Key > -1)
                {
                    if (_ObjectivesButtons[i].setSpriteWithTile(pair.Key))
                    {
                        if (_ObjectivesButtons[i] != null)
                        {
                            sets.Add(_ObjectivesButtons[i]);
                            _ObjectivesButtons[i].gameObject.SetActive(true);
                            _ObjectivesButtons[i].setScore(pair.Value, 0, false);
                        }
                        i++;
                    }
                }
            }

            float center = (sets.Count - 1) / 2.0f;
            i = 0;
            for (i = 0; i < sets.Count; i++)
            {
                sets[i].transform.localPosition = new Vector3(260 * (i - center), sets[i].transform.localPosition.y, 0);
            }
        }
    }


    public override void becameCurrentPopup()
    {
        base.becameCurrentPopup();
        // Rebuilt with sparkle when the popup returns to the front.
        this.setConsuButtons(true, true);
    }

    public override void becameBackgroundPopup()
    {
        base.becameBackgroundPopup();
        // Rebuilt without sparkle while another popup covers it.
        this.setConsuButtons(true, false);
    }

    protected override Vector2 getPopupSize()
    {
        return new Vector2(1200, 1400);
    }

    [ContextMenu("Test")]
    private void TestUi()
    {
        this.initBG();
    }
}
