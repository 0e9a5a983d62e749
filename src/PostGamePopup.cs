/*
 * Builds and runs the end-of-level popup. initBG reads the finished session from GameScoreManager
 * and GeneralManager and uses it to lay out the stars, objective counters, result text, buttons
 * and daily share panel. transitionInEnded then creates elastic tweens for newly earned stars and
 * turns on the score count-up. update advances at most one star tween per frame and returns before
 * any score counting, so stars pop one after another and the score counts only once no star is
 * animating. Next and Replay share the _GoingToLevelAlready guard, and the daily share state is
 * kept in PlayerPrefs as a used flag plus a binary DateTime stamp.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class PostGamePopup : PopupBase
{

    private const bool MAP_PROGRESS_ENABLED = true;
    /// <summary>
    /// Duration given to easeFromTo for each star's scale-up tween.
    /// </summary>
    private const float STAR_INTERVAL = 0.700f;
    /// <summary>
    /// Set by setDepth to two above the popup's own depth, and applied to the friends bar only when
    /// the transition in ends.
    /// </summary>
    protected int _FacebookPanelDepth = 0;

    /// <summary>
    /// One slot per star sprite. A slot stays null unless transitionInEnded created a tween for
    /// that star, and update skips null slots.
    /// </summary>
    protected Tweener[] _StarTweens;

    /// <summary>
    /// Sorted by name in initBG so that index i matches tween slot i and _StarParticles[i].
    /// </summary>
    protected UISprite[] _Stars;
    protected UISprite _RequirementsBevel;
    protected UILabel _ResultLabel;
    protected ObjectivesButtonCheck[] _Objectives;
    protected UILabel _ScoreLabel;
    protected UILabel _ScoreValueLabel;
    protected UILabel _RequiredLabel;

    public ParticleSystem[] _StarParticles;
    public TextButton _NextLevelButton;
    public TextButton _PlayAgainButton;

    protected FriendsHighscorePanel _FacebookFriendsBar;

    /// <summary>
    /// setObjectivesButtons seeds this with totalScore divided by BoosterScoreFactor, and update
    /// counts it up to totalScore.
    /// </summary>
    private int _ShownScore;
    /// <summary>
    /// Becomes true only at the end of transitionInEnded, so the score does not count up during the
    /// transition in.
    /// </summary>
    private bool _ScoreAnimStarted = false;
    /// <summary>
    /// Set when Next or Replay leaves the popup, and both handlers return early while it is true.
    /// initBG clears it.
    /// </summary>
    private bool _GoingToLevelAlready = false;
    private bool _NewLevelUnlocked = false;

    /// <summary>
    /// Static, so it outlives this popup. nextPressed sets it when returning to the menu with
    /// levelIDToStart already pointing at the next level.
    /// </summary>
    public static bool _BackToGameAfterProgression = false;

    private GameObject _PostBottomChina;

    /// <summary>
    /// Encoded to PNG by encode and attached to the share post.
    /// </summary>
    public Texture2D shareData;

    /// <summary>
    /// Cleared when a won game sets up the popup. startChinaSocialShareAction only shares while
    /// this is false.
    /// </summary>
    private bool _ShareClicked = false;
    /// <summary>
    /// Computed by checkAndUpdateDailyShare from the PlayerPrefs flag and its expiry stamp.
    /// </summary>
    private bool _DailyShareUsed = false;

    private UILabel chnTitle;
    private UISprite rewardIcon;

    protected override void transitionInEnded()
    {
        int levelID = GameManager.instance.currentLevel.levelId;
        LevelInfo li = GeneralManager.getLevelInfo(levelID);
        // Clamped at zero so that a negative previous count behaves as no stars earned before.
        int scoreStarCount = UnityEngine.Mathf.Max(GameScoreManager.previousStarCount, 0);
        int levelStarCount = GeneralManager.checkStarsForScore(li, GameScoreManager.totalScore);
        if (GameScoreManager.gameWon)
        {
            for (int i = 0; i < _Stars.Length; i++)
            {
                // Only stars from the previous count up to the count this score reaches get a
                // tween. Example: previous 1 and now 3 create tweens for indices 1 and 2, while
                // index 0 was already set to full scale by initBG.
                if ((levelStarCount > scoreStarCount) && (i >= scoreStarCount) && (i < levelStarCount))
                {
                    _Stars[i].gameObject.SetActive(true);
                    Tweener t = new Tweener();
                    // Scales from zero to full size with an elastic ease, and update copies the
                    // tween's progression into localScale each frame.
                    t.easeFromTo(Vector3.zero, Vector3.one, STAR_INTERVAL, Easing.ElasticEaseOut);
                    this._StarTweens[i] = t;
                }
            }

			// Level ids are zero-based, so event names use levelID + 1.
			CRM.sendEvent("gameplay", "level_" + (levelID + 1).ToString(), null, "win", null, null,
                new string[] { "LevelScore", GameScoreManager.totalScore.ToString(), "LevelStars", levelStarCount.ToString() });

            // The first-attempt event fires only when this is the first play of the level.
            if (GeneralManager.currentPlayCountForThisLevel == 1)
            {
				CRM.sendEvent("gameplay", "first_attempt_level_" + (levelID + 1).ToString(), null, "win", null, null, null);
            }
        }

        if (this._FacebookFriendsBar != null)
        {
            this._FacebookFriendsBar.setDepth(this._FacebookPanelDepth);
            this._FacebookFriendsBar.show();
        }

        // Lets update start counting the score now that the popup is fully shown.
        this._ScoreAnimStarted = true;
        base.transitionInEnded();
    }

    public override void setDepth(int i)
    {
        base.setDepth(i);
        // The friends bar must sit behind the popup, so its depth is stored here and applied in
        // transitionInEnded.
        this._FacebookPanelDepth = i + 2;
    }

    /// <summary>
    /// Only acts on the Android China build; other builds keep the current value, which is false by
    /// default. If the flag is set and now is past the stored stamp, the flag is cleared in
    /// PlayerPrefs so the reward can be earned again.
    /// </summary>
    private void checkAndUpdateDailyShare()
    {
        if (GeneralManager.isBuildAndroidChina())
        {
            int sh = PlayerPrefs.GetInt("CHN_DAILY_SHARE_USED", 0);
            DateTime releaseTime = getTimeStamp("CHN_DAILY_SHARE_TIMESTAMP");
            DateTime now = System.DateTime.Now;

            Debug.Log("CHN RELEASE TIME:" + releaseTime + " share used: " + sh);

            if (sh == 0)
            {
                _DailyShareUsed = false;
            }
            else
            {
                _DailyShareUsed = true;

                //next day
                if (now.CompareTo(releaseTime) == 1)
                {
                    Debug.Log("share time limit passed, re-enable");
                    _DailyShareUsed = false;
                    PlayerPrefs.SetInt("CHN_DAILY_SHARE_USED", 0);
                }
                else//not yet
                {
                    Debug.Log("Share not expired, in hangup.");
                }
            }
            if (!_DailyShareUsed) { Debug.Log("Daily Share not used."); }
        }
    }

    /// <summary>
    /// Reads back a stamp that was stored as DateTime.ToBinary().ToString(). A missing key reads as
    /// an empty string, and both that case and a non-numeric string (which is logged) give the
    /// default DateTime.
    /// </summary>
    private System.DateTime getTimeStamp(string id)
    {
        string stringSTR = string.Empty;

        try
        {
            stringSTR = PlayerPrefs.GetString(id);
            if (stringSTR == string.Empty)
            {
                return new DateTime();
            }

            long binary = Convert.ToInt64(stringSTR);
            return System.DateTime.FromBinary(binary);
        }
        catch (FormatException e)
        {
            Debug.LogError(e + "/n ID: " + id + " as String " + stringSTR);
        }

        return new DateTime();
    }

    protected override void initBG()
    {
        base.initBG();
        // Runs first so that _DailyShareUsed is current before the share panel is decided below.
        checkAndUpdateDailyShare();
        _GoingToLevelAlready = false;

        _Stars = this.transform.FindChild("Stars").GetComponentsInChildren<UISprite>().OrderBy(go => go.name).ToArray();
        this._RequirementsBevel = this.transform.FindChild("Requirements").GetComponent<UISprite>();
        // 90 percent of the popup width: with the 1200 from getPopupSize this gives 1080.
        this._RequirementsBevel.width = (int)this.getPopupSize().x * 90 / 100;
        this._ResultLabel = this.transform.FindChild("ResultLabel").GetComponent<UILabel>();
        this._Objectives = this.transform.FindChild("Requirements").GetComponentsInChildren<ObjectivesButtonCheck>();
        this._ScoreLabel = GameObject.Find("ScoreLabelPopup").GetComponent<UILabel>();
        this._ScoreLabel.text = TextManager.Instance.getText("TID_SCORE");
        this._ScoreValueLabel = GameObject.Find("ScoreLabelValuePopup").GetComponent<UILabel>();
        this._RequiredLabel = this.transform.FindChild("Requirements").FindChild("RequirementsLabel").GetComponent<UILabel>();
        this._RequiredLabel.text = TextManager.Instance.getText("TID_PREGAME_POPUP_REQUIREMENTS");

        this._NextLevelButton = new TextButton("PostGamePopup.NextButton", "TID_NEXT_LEVEL", true);
        this.addButton(this._NextLevelButton.interactiveObject.gameObject, true);
        this._NextLevelButton.interactiveObject.addEventListener("OnClick", this.nextPressed);

        this._PlayAgainButton = new TextButton("PostGamePopup.ReplayButton", "TID_REPLAY", true);
        this.addButton(this._PlayAgainButton.interactiveObject.gameObject, true);
        this._PlayAgainButton.interactiveObject.addEventListener("OnClick", this.rePlayClicked);

        rewardIcon = GameObject.Find("RewardIcon").GetComponent<UISprite>();
        _PostBottomChina = GameObject.Find("PostBottomChina");
        

        //CHINA TEMPLATE START
        chnTitle = GameObject.Find("ChinaPostBottomTitle").GetComponent<UILabel>();
        // Reward amount shown in the title text, matching the 50 credited in
        // FAKEChinaSocialSuccess.
        string[] reward = { 50 + "" };

        chnTitle.text = TextManager.Instance.getText("TID_CHINA_SOCIAL_SHARE_REWARD_TITLE", reward);

        UILabel chinaBtnLabel = GameObject.Find("ChinaPostButtonLabel").GetComponent<UILabel>();
        chinaBtnLabel.text = TextManager.Instance.getText("TID_CHINA_BUTTON_SHARE");
        //CHINA TEMP END
        _PostBottomChina.SetActive(false);
        
        // Must run after the score labels are looked up, because it hides the score label and
        // writes the score value.
        this.setObjectivesButtons();

        this._StarTweens = new Tweener[this._Stars.Length];

        LevelInfo li = GeneralManager.getLevelInfo(GeneralManager.instance.levelIDToStart);
        int scoreStarCount = Math.Max(GameScoreManager.previousStarCount, 0);
        int levelStarCount = GeneralManager.checkStarsForScore(li, GameScoreManager.totalScore);

        // Takes the smaller of the previous and new star counts, so only stars earned before
        // appear at full scale and the rest wait at zero for their tweens. Example: previous 3 and
        // now 2 shows two stars, and no tweens are created.
        int showStars = (levelStarCount > scoreStarCount) ? scoreStarCount : levelStarCount;

        for (int i = 0; i < this._Stars.Length; i++)
        {
            _Stars[i].transform.localScale = ((i < showStars) ? Vector3.one : Vector3.zero);
        }

        this._ResultLabel.text = GameScoreManager.gameWon ? TextManager.Instance.getText("TID_WIN") : TextManager.Instance.getText("TID_LOSE");
        this._ResultLabel.color = (GameScoreManager.gameWon ? Color.green : Color.red);
        this._RequiredLabel.gameObject.SetActive(!GameScoreManager.gameWon);
        // Next appears after a win or on a level already completed before. Otherwise Replay is
        // centred at x = 0 on its own.
        bool showNextButton = GameScoreManager.gameWon || (GeneralManager.lastCompletedLevelID >= GameManager.instance.currentLevel.levelId);
        this._NextLevelButton.setActive(showNextButton);

        if (!showNextButton)
        {
            this._PlayAgainButton.gameObject.transform.localPosition = new Vector2(0, this._PlayAgainButton.gameObject.transform.localPosition.y);
        }
        else if (GeneralManager.lastCompletedLevelID == GameManager.instance.currentLevel.levelId && GameManager.instance.game.isBossLevel())
        {
            UniRate.Instance.LogEvent(true);
        }

        this._TitleLabel.text = TextManager.Instance.getText("TID_LEVEL_CAPS") + " " + (GameManager.instance.currentLevel.levelId + 1);

        // The China build hides the friends bar and leaves _FacebookFriendsBar null, so
        // transitionInEnded and clean skip it.
        if (!GeneralManager.isBuildAndroidChina())
        {
            _PostBottomChina.SetActive(false);
            this._FacebookFriendsBar = GameObject.Find("PostBottom").GetComponent<FriendsHighscorePanel>();
        }
        else//IS CHINA
        {
            GameObject.Find("PostBottom").SetActive(false);
        }

        // After a win, the score shows in place of the objective counters. The share panel is
        // shown when the daily share is unused, or when getShareExpiredStatus returns true.
        if (GameScoreManager.gameWon)
        {
            _ShareClicked = false;
            this._ScoreLabel.gameObject.SetActive(true);
            this._ScoreValueLabel.gameObject.SetActive(true);

            if (!_DailyShareUsed)
            {
                _PostBottomChina.SetActive(true);
            }
            else
            {
                // Besides deciding visibility, this call rewrites the panel title and the reward
                // icon.
                if (getShareExpiredStatus())
                {
                    _PostBottomChina.SetActive(true);
                }
                else
                {
                    _PostBottomChina.SetActive(false);
                }
            }
            hideObjectives();
        }
        else
        {
            _PostBottomChina.SetActive(false);
            this._ScoreLabel.gameObject.SetActive(false);
            this._ScoreValueLabel.gameObject.SetActive(false);
        }
    }
    //EXPIRED STATUS UPDATE START
    public bool getShareExpiredStatus()
    {
        string[] reward = { 50 + "" };
        bool expired = false;

        int sh = PlayerPrefs.GetInt("CHN_DAILY_SHARE_USED", 0);
        DateTime releaseTime = getTimeStamp("CHN_DAILY_SHARE_TIMESTAMP");
        DateTime now = System.DateTime.Now;

        if (sh == 0)
        {
            chnTitle.text = TextManager.Instance.getText("TID_CHINA_SOCIAL_SHARE_REWARD_TITLE_SHARED_ALREADY");

            expired = false;
        }
        else if (now.CompareTo(releaseTime) == 1)
        {
            Debug.Log("getShareExpiredStatus SH1 -FALSE");
            chnTitle.text = TextManager.Instance.getText("TID_CHINA_SOCIAL_SHARE_REWARD_TITLE", reward);
            rewardIcon.gameObject.SetActive(true);

            expired = false;

            PlayerPrefs.SetInt("CHN_DAILY_SHARE_USED", 0);
        }
        else
        {
            expired = true;
            chnTitle.text = TextManager.Instance.getText("TID_CHINA_SOCIAL_SHARE_REWARD_TITLE_SHARED_ALREADY");
            rewardIcon.gameObject.SetActive(false);
            Debug.Log("getShareExpiredStatus SH2 -TRUE");
        }

        return expired;
    }
    //EXPIRED STATUS UPDATE END

    public void startChinaSocialShareAction()
    {
        Debug.Log("Social Share Clicked");
        if (_ShareClicked == false)
        {
            //START CHINA SHARE
            if (!GeneralManager.isBuildAndroidChina())
            {
                Debug.Log("And Aborting, not China");
                return;
            }
            Debug.Log("Social Share Init");
            SinoMoGoConnect.init();
            String sharePostContent = string.Empty;
                            
            string[] texts = { (GeneralManager.instance.levelIDToStart + 1) + "", GameScoreManager.totalScore.ToString() };

            sharePostContent = TextManager.Instance.getText("TID_CHINA_SOCIAL_SHARE_POST_PART_1",texts);
            SinoMoGoConnect.shareAction(sharePostContent, encode(), SNSType.ALL, "http://www.share.example/melodymonsters/");
        }
        else
        {
            Debug.Log("NO RESHARE");
        }
    }

    /// <summary>
    /// Because getShareExpiredStatus returns false whenever the flag is 0, the grant happens
    /// exactly when the flag is 0. It then stores a stamp one day ahead in the format getTimeStamp
    /// reads, sets the flag and credits 50. The panel is hidden in either case.
    /// </summary>
    private void FAKEChinaSocialSuccess()
    {
        Debug.Log("FAKE CHINA PROGRESS");

        int sh = PlayerPrefs.GetInt("CHN_DAILY_SHARE_USED", 0);

        if (!getShareExpiredStatus() && sh == 0)
        {
            Debug.Log("WRITE FAKE");
            PlayerPrefs.SetString("CHN_DAILY_SHARE_TIMESTAMP", DateTime.Now.AddDays(1).ToBinary().ToString());
            PlayerPrefs.SetInt("CHN_DAILY_SHARE_USED", 1);

            SoftCurrencyManager.creditBalance(50);
        }
        else
        {
            Debug.Log("FAKED SHARE AGAIN DONE.\t");
        }
        this.hideChinaPostGame();
    }

    public void hideChinaPostGame()
    {
        _PostBottomChina.SetActive(false);
    }

    private byte[] encode()
    {
        return shareData.EncodeToPNG();
    }

    /// <summary>
    /// True only while a roadblock is active and its unlock time is still later than now.
    /// </summary>
    private bool roadBlocked()
    {
        if (GeneralManager.isCurrentlyRoadBlocked())
        {
            int diff = GeneralManager.getRoadblockUnlockDateTime().CompareTo(System.DateTime.Now);
            return diff > 0;
        }
        return false;
    }

    private void hideObjectives()
    {
        foreach (ObjectivesButton ob in this._Objectives)
        {
            ob.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Objectives map a tile type to a required count, and keys below 0 are skipped. Counts come
    /// from collectedByType, and TryGetValue leaves 0 for tiles never collected. The button index
    /// advances only when setSpriteWithTile accepts the tile, so a rejected tile leaves its slot
    /// free for the next objective.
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

        if (l.objectives.Count > 0)
        {
            Debug.Log("Setting OBJECTIVES: 2");
            this._ScoreLabel.gameObject.SetActive(false);
            // The displayed value starts at totalScore divided by BoosterScoreFactor, and update
            // then counts it up to the full total. Example: total 1000 with factor 2 starts at
            // 500.
            _ShownScore = (int)(GameScoreManager.totalScore / GameScoreManager.BoosterScoreFactor);
            this._ScoreValueLabel.text = _ShownScore.ToString();

            foreach (ObjectivesButton ob in this._Objectives)
            {
                ob.gameObject.SetActive(false);
            }

            List<ObjectivesButton> sets = new List<ObjectivesButton>();
            int i = 0;
            foreach (KeyValuePair<int, int> pair in l.objectives)
            {
                if (pair.Key > -1)
                {
                    int achieved;
                    GameScoreManager.collectedByType.TryGetValue(pair.Key, out achieved);
                    if (_Objectives[i].setSpriteWithTile(pair.Key))
                    {
                        sets.Add(_Objectives[i]);
                        _Objectives[i].setScore(achieved, pair.Value, true);
                        _Objectives[i].gameObject.SetActive(true);
                        i++;
                    }
                }
            }

            // Centres the shown buttons 260 apart around x = 0. Three buttons give a centre of 1
            // and positions -260, 0 and 260.
            float center = (sets.Count - 1) / 2.0f;
            i = 0;
            for (i = 0; i < sets.Count; i++)
            {
                sets[i].transform.localPosition = new Vector3(260 * (i - center), sets[i].transform.localPosition.y, 0);
            }
        }
    }

    public void nextPressed(IBaseEvent baseEvent = null)
    {
        if (_GoingToLevelAlready)
        { return; }

        if (!GeneralManager.isBuildAndroidChina())
        {
            Upsight.sendContentRequest("play_next_level");
        }

        bool roadblockConflict = roadBlocked() && (GeneralManager.getActiveRoadBlockLeveId() == GameManager.instance.currentLevel.levelId);

        // If the roadblock is on this level or this is the last level, the session is reset and
        // the player returns to the menu.
        if (roadblockConflict || GameManager.instance.currentLevel.levelId >= GeneralManager.levelCount - 1)
        {
            ProgressionView.setMapProgressAnimVars(GameManager.instance.currentLevel.levelId);
            GameObject.Find("UI Root").gameObject.GetComponent<InGameView>().reset();
            GameScoreManager.Reset();
            GameManager.backToMenu();
        }
        else if (HeartManager.instance.getHeartsRemaining() > 0)
        {
            // back to main menu
            if ((GeneralManager.lastCompletedLevelID == GameManager.instance.currentLevel.levelId) &&
                (GameScoreManager.previousStarCount < 1))
            {
                ProgressionView.setMapProgressAnimVars(GameManager.instance.currentLevel.levelId);
                _BackToGameAfterProgression = _GoingToLevelAlready = true;    
                GeneralManager.instance.levelIDToStart = GameManager.instance.currentLevel.levelId + 1;
                this.closePopup();
                GameManager.backToMenu();
            }
            else // start next level
            {
                // Otherwise the next level starts directly in a new session, after the in-game
                // view and score are reset.
                _GoingToLevelAlready = true;    
                this.closePopup();
                GameObject.Find("UI Root").gameObject.GetComponent<InGameView>().reset();
                GameScoreManager.Reset();
                GeneralManager.instance.levelIDToStart = GameManager.instance.currentLevel.levelId + 1;
                GameManager.instance.startAnotherSession();
            }
        }
        else
            GeneralManager.openHeartShop(false);
    }

    public void rePlayClicked(IBaseEvent baseEvent = null)
    {
        if (_GoingToLevelAlready)
        { return; }
        if (HeartManager.instance.getHeartsRemaining() > 0)
        {
            _GoingToLevelAlready = true;
            this.closePopup();
            GameObject.Find("UI Root").gameObject.GetComponent<InGameView>().reset();
            GameScoreManager.Reset();
            GameManager.instance.startAnotherSession();

            // Read after startAnotherSession, with 1 added for the one-based level name.
            int levelID = GeneralManager.instance.levelIDToStart + 1;
			CRM.sendEvent("gameplay", "level_" + levelID.ToString(), null, "replay", null, null, null);

            if (GeneralManager.currentPlayCountForThisLevel == 1)
            {
				CRM.sendEvent("gameplay", "first_attempt_level_" + levelID, null, "replay", null, null, null);
            }
        }
        else
            GeneralManager.openHeartShop(false);
    }

    /// <summary>
    /// Only the first animating star tween advances each frame, and the method returns before the
    /// score step. The particles and the star sound play once per tween, guarded by sfxSent, and
    /// the sound gets the one-based star number.
    /// </summary>
    protected override void update()
    {
        base.update();
        if (this._StarTweens != null)
        {
            for (int i = 0; i < this._StarTweens.Length; i++)
            {
                if ((this._StarTweens[i] != null) && (this._StarTweens[i].animating))
                {
                    this._StarTweens[i].update(true);
                    this._Stars[i].transform.localScale = this._StarTweens[i].progression;
                    if (!_StarTweens[i].sfxSent)
                    {
                        this._StarParticles[i].gameObject.SetActive(true);
                        AudioManager.sendSFXGainedStar(i + 1);
                        _StarTweens[i].sfxSent = true;
                    }
                    return;
                }
            }
        }

        if (this._ScoreAnimStarted && (this._ShownScore < GameScoreManager.totalScore))
        {
            int diff = (GameScoreManager.totalScore - this._ShownScore);
            // Adds a tenth of the remaining gap each frame and snaps to the total once the gap
            // drops below a tenth of it. Example: total 1000 from 0 goes 100, 190, 271 and so on,
            // then jumps to 1000.
            if (diff < (GameScoreManager.totalScore / 10))
                this._ShownScore = GameScoreManager.totalScore;
            else
                this._ShownScore += (diff / 10);
            this._ScoreValueLabel.text = this._ShownScore.ToString();
        }
    }

    public override void closePressed()
    {
        // Closing from here always returns to the menu.
        this.closePopup();
        GameManager.backToMenu();
    }

    public override void clean()
    {
        // The friends bar is cleaned and released before the base cleanup.
        if (this._FacebookFriendsBar != null)
        {
            this._FacebookFriendsBar.clean();
            this._FacebookFriendsBar = null;
        }
        base.clean();
    }

    protected override Vector2 getPopupSize()
    {
        // initBG uses this width to size the requirements bevel.
        return new Vector2(1200, 1000);
    }

    /// <summary>
    /// Lets initBG be rerun from the editor's context menu.
    /// </summary>
    [ContextMenu("Test")]
    private void TestUi()
    {
        this.initBG();
    }

    public override void closePopup()
    {
        base.closePopup();
    }

    public override void becameCurrentPopup()
    {
        base.becameCurrentPopup();
        // Hides the top bar whenever this popup comes to the front.
        GeneralManager.instance.dispatch(new BaseEvent("HideTopBar"));
    }
}
