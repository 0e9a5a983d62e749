/*
 * Keeps the score and objective tallies for one level in static state. gameStarted resets
 * everything, finds the score labels and seeds the collected and required counts from the
 * configured tile colors and the level's objectives. It must run before the other methods, which
 * read those dictionaries and labels. During play, analyseChain and the objective removal methods
 * write per-tile point values and raise the counters, addScore accumulates totals, and the
 * progress methods turn counts into ratios. Once gameWon is set, points switch to grande-finale
 * values and stop feeding the CRM tallies.
 */
using UnityEngine;
using System.Collections.Generic;

/** 
    <summary>Utility class to manage how scoring works in the game as well as some of the rewarding.</summary> */
public static class GameScoreManager
{
    /// <summary>
    /// Multiplies per-tile chain points once the game is won, truncated to int: 10 points become
    /// 15.
    /// </summary>
    private const float GRANDE_FINALE_POINT_FACTOR = 1.5f;
    private const int MAX_OBJECTIVE_TILES_ON_BOARD = 2;
    /// <summary>
    /// Objective key that stands for the score target rather than a tile type.
    /// </summary>
    private const int SCORE_TYPE = -2;

    public const int STAR_ONE = 1;
    public const int STAR_TWO = 2;
    public const int STAR_THREE = 3;

    private const float TIME_SCALE_GRANDE = 0.4f;

    /// <summary>
    /// Config values are read once, before these fields are first used, so later config changes do
    /// not reach them.
    /// </summary>
    private static readonly int _ConfigBasePointsPerTile = com.valnoza.config.generated.Config.Instance.ScoreManager.FindById("basePointsPerTile").Amount;
    private static readonly int _ConfigCriticalCumulativeCount = com.valnoza.config.generated.Config.Instance.ScoreManager.FindById("criticalCumulativeCount").Amount;
    private static readonly int _ConfigChorusBonus = com.valnoza.config.generated.Config.Instance.ScoreManager.FindById("chorusBonus").Amount;
    private static readonly int _ConfigChorusPointsSpecial = com.valnoza.config.generated.Config.Instance.ScoreManager.FindById("chorusPointsPerSpecialTile").Amount;
    private static readonly int _ConfigBasePointsSpecial = com.valnoza.config.generated.Config.Instance.ScoreManager.FindById("basePointsPerSpecial").Amount;
    private static readonly int _ConfigBasePointsConsumableRemoved = com.valnoza.config.generated.Config.Instance.ScoreManager.FindById("consumablePointsPerTile").Amount;
    private static readonly int _ConfigGrandeFinaleTilePoints = com.valnoza.config.generated.Config.Instance.ScoreManager.FindById("grandeFinalePointerTile").Amount;

    private static Dictionary<int, int> _CollectedByType;
    /// <summary>
    /// These collected counts grow only before the win, while _CollectedByType also counts
    /// collections made during the finale.
    /// </summary>
    private static Dictionary<int, int> _CollectedBeforeWinCRM;
    private static CRMGameData _CollectedBeforeWinData;
    private static Dictionary<int, int> _RequiredByType;

    private static InGameScore _ScoreAnim;
    private static InGameScoreDesc _ScoreAnimDesc;

    /// <summary>
    /// Needs gameStarted to have assigned both labels. After the win, both animations play with
    /// time scale 0.4.
    /// </summary>
    public static void showScoreAnim(int score, Vector3 pos)
    {
        float timeScale = 1f;
        if (_GameWon)
        {
            timeScale = TIME_SCALE_GRANDE;
        }
        _ScoreAnim.show(score, pos, timeScale);
        _ScoreAnimDesc.show(score, timeScale);
    }

    private static int _TurnScore = 0;
    private static int _TotalScore = 0;
    private static int _TargetTotalScore = 0;
    private static int _PreviousStarCount = 0;
    private static int _DeliverableTotalStartingOffset = 0;
    private static bool _GameWon = false;
    private static float _BoosterScoreFactor = 1;

    public static float BoosterScoreFactor
    {
        get { return _BoosterScoreFactor; }
        set { _BoosterScoreFactor = value; }
    }

    /// <summary>
    /// Returns collected minus required, so the result is negative while items are still needed:
    /// required 10 and collected 4 give -6. For SCORE_TYPE it is total minus target. A type not in
    /// the required map yields 0, because TryGetValue sets the out value to 0.
    /// </summary>
    public static int getMissingFromObjective(int objectiveType)
    {
        int required = 0;
        if (objectiveType == SCORE_TYPE)
        {
            required = _TotalScore - _TargetTotalScore;
        }
        else if (_RequiredByType.TryGetValue(objectiveType, out required))
        {
            required = _CollectedByType[objectiveType] - required;
        }
        return required;
    }   

    /// <summary>
    /// Fraction of an objective done, capped at 1: 3 of 12 gives 0.25. A type that is not required
    /// reports 1.
    /// </summary>
    public static float getObjectiveDonePct(int objectiveType)
    {
        float pct = 1;
        int required = 0;
        if (objectiveType == SCORE_TYPE)
        {
            pct = (float)_TotalScore / (float)_TargetTotalScore;
        }
        else if (_RequiredByType.TryGetValue(objectiveType, out required))
        {
            pct = (float)_CollectedByType[objectiveType] / (float)required;
        }
        if (pct > 1) { return 1; }
        return pct;
    }

    /**
     * Returns a ratio (value between 0 and 1) of level completion/progress.
     * 1 : level completed.
     * between 0...1 : progress.
     * 0 : initial state/level failed.
    */
    public static float getLevelGoalsMetRatio()
    {
        // A won game, a score target or a boss each decide the ratio before the objective counting
        // below. The score ratio is not capped at 1.
        if (_GameWon) { return 1; }
        if (_TargetTotalScore > 0)
        {
            return ((float)_TotalScore / (float)_TargetTotalScore);
        }

        GameConnect game = GameManager.instance.game;
        if (game.bossTile != null)
        {
            // Boss health at 25 percent gives (100 - 25) / 100 = 0.75.
            return (100f - game.bossTile.getHealthPrc()) / 100f;
        }

        //Normal levels
        float deliverables = 0;
        float deliveredMax = 0;
        float reqDoneSum = 0;
        float totalRequired = 0;
        // Collected counts are capped at each requirement, so an over-collected type cannot make
        // up for another.
        foreach (KeyValuePair<int, int> objective in _RequiredByType)
        {
            //count the amount needed
            totalRequired += objective.Value;
            if (objective.Key == TileBase.SPECIAL_BITS_DELIVER) 
            { 
                deliverables = objective.Value; 
            }

            //count what's already been collected
            int collected = 0;            
            if (_CollectedByType.TryGetValue(objective.Key, out collected))
            {
                if (objective.Key == TileBase.SPECIAL_BITS_DELIVER) 
                { 
                    deliveredMax = collected; 
                }
                //if it went over the requirement, still clamp it so it doesn't go over 1.
                if (collected > objective.Value)
                {
                    collected = objective.Value;
                }
                reqDoneSum += collected;
            }
        }

        //calculate the ratio of deliverables left on their way down
        float deliverablesRatio = 0;
        // Deliverables not yet delivered earn partial credit by position. Example: two
        // deliverables out of 10 required in total, none delivered, grid height 10, and deliver
        // tiles at y 3 and y 8. The ratio is 7/10/2 + 2/10/2 = 0.45 and its share of the whole is
        // 2/10 = 0.2, so 0.09 is added to reqDoneSum / totalRequired.
        float deliverablesLeft = deliverables - deliveredMax;
        float deliverablesRolePct = deliverablesLeft / totalRequired;
        if (deliverablesLeft > 0)
        {
            TileBase[] tiles = game.getGrid().getTiles();
            float gridH = game.getGrid().getGridH();            
            float deliverablesEvalLeft = deliverablesLeft;
            // Tiles at y 0 are skipped, and a smaller y earns more. The loop stops after it has
            // counted as many tiles as deliverables are still missing.
            for (int i = 0; i < tiles.Length && deliverablesEvalLeft > 0; i++)
            {
                TileBase tile = tiles[i];
                if (tile != null)
                {
                    if (tile.getSpecialBits() == TileBase.SPECIAL_BITS_DELIVER
                        && tile.getY() > 0)
                    {
                        deliverablesRatio += (gridH - tile.getY()) / gridH / deliverablesLeft;
                        deliverablesEvalLeft--;
                    }
                }
            }
        }
        //Overall progress / ratio of goals fulfilled.
        float reqMetRatio = reqDoneSum / totalRequired;
        float reqMetRatioDeliverables = deliverablesRatio * deliverablesRolePct;
        
        return reqMetRatio + reqMetRatioDeliverables;
    }

    /// <summary>
    /// True when the deliver objective has a positive count and no other objective does. Objectives
    /// with a count of 0 are ignored.
    /// </summary>
    private static bool requiresOnlyDeliverables()
    {
        bool otherThanDeliverable = false;
        bool justDeliverable = false;
        foreach (KeyValuePair<int, int> objective in _RequiredByType)
        {
            if (objective.Key.Equals(TileBase.SPECIAL_BITS_DELIVER) &&
                objective.Value > 0)
            {
                justDeliverable = true;
            }
            else if (objective.Value > 0)
            {
                otherThanDeliverable = true;
            }
        }
        return justDeliverable && !otherThanDeliverable;
    }

    /// <summary>
    /// Assigns each tile's points rather than adding to them, and zeroes the turn score before the
    /// new chain is counted.
    /// </summary>
    public static void analyseChain(Chain chain)
    {
        _CollectedBeforeWinData.reportChain(GameManager.instance.game.turnsUsed, chain);

        _TurnScore = 0;
        int cumulativeAmount = 1;
        int points = 0;
        // Truncated to int: base 10 with booster 1.25 gives 12, and 18 after the win.
        int pointsPerTile = (int)((float)_ConfigBasePointsPerTile * _BoosterScoreFactor);
        if (_GameWon)
        {
            pointsPerTile = (int)((float)pointsPerTile * GRANDE_FINALE_POINT_FACTOR);
        }
        List<Tile> tiles = chain.getTiles();
        for (int i = 0; i < tiles.Count; i++)
        {
            points = 0;
            // Tiles past the critical count get a growing multiplier. With base 10 and critical
            // count 3, a five-tile chain scores 10, 10, 10, 20, 30 before the objective worth is
            // applied.
            if (i + 1 > _ConfigCriticalCumulativeCount)
            {
                cumulativeAmount++;
                points = pointsPerTile * cumulativeAmount;
            }
            else
            {
                points = pointsPerTile;
            }

            points *= tiles[i].getObjectiveWorth();

            tiles[i].points = points;
        }

        if (chain.resultsInChorus())
        {
            // The chorus bonus is a flat amount on the last tile and is not scaled by the booster
            // or the finale factor.
            chain.getLastTile().points += _ConfigChorusBonus;
        }
    }

    public static bool gameWon
    {
        get { return _GameWon; }
        set { _GameWon = value; }
    }

    public static int totalScore { get { return _TotalScore; } }

    /// <summary>
    /// Feeds both the running total and the current turn. resetTurnScore or the next analyseChain
    /// clears only the turn part.
    /// </summary>
    public static void addScore(int score)
    {
        _TotalScore += score;
        _TurnScore += score;        
    }

    public static int turnScore { get { return _TurnScore; } }

    public static void resetTurnScore()
    {
        _TurnScore = 0;
    }

    public static int previousStarCount { get { return _PreviousStarCount; } }
    
    public static Dictionary<int, int> collectedByType { get { return _CollectedByType; } }
    public static Dictionary<int, int> crmCollected { get { return _CollectedBeforeWinCRM; } }
    public static CRMGameData collectData { get { return _CollectedBeforeWinData; } }
    public static int deliverableTotalStartingOffset
    {
        get { return _DeliverableTotalStartingOffset; }
        set { _DeliverableTotalStartingOffset = value; }
    }


    public static void objectiveSpecialRemoved(Tile collectedTile, int bit, int collectType, int amount)
    {
        // Collect type 7 is ignored entirely: no counters change and no points are given.
        if (collectType == 7)
        {
            return;
        }
        int numberOfBitsFound = 0;
        int[] manyBits = new int[2];
        
        // Each set bit in the collectable special range becomes its own single-bit key, so one
        // removal can count toward more than one objective.
        for (int i = TileBase.COLOR_COUNT_NORMALS; i <= TileBase.SPECIAL_BITS_LAST_COLLECTBLE_SHIFT; i++)
        {
            if ((bit & 1 << i) > 0)
            {
                manyBits[numberOfBitsFound++] = 1 << i;
            }
        }

        // A missing key raises KeyNotFoundException, which is logged. Increments made before the
        // failing key are kept.
        try
        {
            for (int i = 0; i < numberOfBitsFound; i++)
            {
                _CollectedByType[manyBits[i]] += amount;
            }
        }
        catch (System.Exception)
        {
            Debug.LogError("Trying to increment objective " + bit + " but that type wasn't present in _CollectedByType");
        }

        int pointers = 0;
        if (_GameWon)
        {
            // After the win, the tile's points are replaced by the fixed finale value and no CRM
            // counts are kept.
            if (collectedTile != null) { collectedTile.points = _ConfigGrandeFinaleTilePoints; }
        }
        else
        {
            for (int i = 0; i < numberOfBitsFound; i++)
            {
                _CollectedBeforeWinCRM[manyBits[i]] += amount;
            }
            _CollectedBeforeWinData.collected(GameManager.instance.game.turnsUsed, bit);

            // Collect type 1 uses the chorus rate for specials and every other type uses the base
            // rate. Both rates are scaled by the booster, then by the tile's objective worth,
            // before being added to the tile's points.
            if (collectType == 1)
            {
                pointers = (int)((float)_ConfigChorusPointsSpecial * _BoosterScoreFactor);
            }
            else
            {
                pointers = (int)((float)_ConfigBasePointsSpecial * _BoosterScoreFactor);
            }

            if (collectedTile != null)
            {
                pointers *= collectedTile.getObjectiveWorth();
                collectedTile.points += pointers;
            }
        }
    }

    public static void objectiveNormalRemoved(Tile collectedTile, int bit, int collectType, int amount)
    {
        int pointers = 0;
        // Only collect type 4 earns the consumable points, and these are not scaled by the
        // booster. Other types add 0 points to the tile.
        if (collectType == 4)
        {
            pointers = _ConfigBasePointsConsumableRemoved;
        }
        
        // Type 7 skips the counters but still reaches the point step below. Achievements and CRM
        // tallies are updated only before the win.
        if (collectType != 7)
        {
            _CollectedByType[bit] += amount;
            if (!_GameWon)
            {
                _CollectedBeforeWinData.collected(GameManager.instance.game.turnsUsed, bit);
                _CollectedBeforeWinCRM[bit] += amount;
                Achievements.instance.accumulateBy("COLLECT", Tile.getTileTypeName(bit), amount);
            }
        }
        
        if (collectedTile != null)
        {
            if (_GameWon)
            {
                collectedTile.points = _ConfigGrandeFinaleTilePoints;
            }
            else
            {
                pointers *= collectedTile.getObjectiveWorth();
                collectedTile.points += pointers;
            }
        }
    }

    /// <summary>
    /// _PreviousStarCount is left as it is here, because gameStarted recomputes it.
    /// </summary>
    public static void Reset()
    {
        _GameWon = false;
        int zero = 0;
        _TotalScore = zero;
        _TargetTotalScore = zero;
        _TurnScore = zero;        
        _CollectedBeforeWinCRM = null;
        _CollectedByType = null;
        _RequiredByType = null;
        _DeliverableTotalStartingOffset = 0;
        _BoosterScoreFactor = 1;

        // The score labels are reset and released, so the next gameStarted looks them up again.
        if (_ScoreAnim != null)
        {
            _ScoreAnim.reset();
            _ScoreAnim = null;
        }
        if (_ScoreAnimDesc != null)
        {
            _ScoreAnimDesc.reset();
            _ScoreAnimDesc = null;
        }

        _CollectedBeforeWinData = null;
    }

    public static void gameStarted(Level l)
    {
        Reset();

        // The labels are found by object name and stay hidden until a score is shown.
        _ScoreAnim = GameObject.Find("InGameScoreLabel").GetComponent<InGameScore>();
        _ScoreAnim.gameObject.SetActive(false);
        _ScoreAnimDesc = GameObject.Find("InGameScoreDescLabel").GetComponent<InGameScoreDesc>();
        _ScoreAnimDesc.gameObject.SetActive(false);

        //prepare what's already been accomplished
        _PreviousStarCount = GeneralManager.rateProgression(GeneralManager.instance.levelIDToStart);
        int completedLvlID = GeneralManager.lastCompletedLevelID;
        // A level at or below the last completed one counts as at least one star, even when its
        // rating reads 0.
        if (_PreviousStarCount < 1 && GeneralManager.instance.levelIDToStart <= completedLvlID)
        {
            _PreviousStarCount = 1;
        }
      
        var allColors = com.valnoza.config.generated.Config.Instance.TileColorsManager.All;        

        _CollectedBeforeWinData = new CRMGameData();
        _CollectedByType = new Dictionary<int, int>();
        _CollectedBeforeWinCRM = new Dictionary<int, int>();
        // Every configured tile color is seeded with a zero count under key 1 << Number, so the +=
        // updates in the removal methods find an entry for those keys.
        foreach (com.valnoza.config.generated.TileColorsEntry t in allColors)
        {
            _CollectedBeforeWinCRM.Add(1 << t.Number, 0);
            _CollectedByType.Add(1 << t.Number, 0);            
        }

        _RequiredByType = new Dictionary<int, int>();
        foreach (KeyValuePair<int, int> objective in l.objectives)
        {
            if (objective.Key == SCORE_TYPE)
            {
                _TargetTotalScore = objective.Value;
            }
            else
            {
                // Objectives carrying a multi-tile special bit get a requirement of 1 whatever
                // count the level gives, so 3 becomes 1.
                if ((objective.Key & TileBase.SPECIAL_MASK_MULTITILE) > 0)
                {
                    //it's a special objective that can only be requested once
                    _RequiredByType[objective.Key] = 1;
                }
                else
                {
                    _RequiredByType[objective.Key] = objective.Value;
                }
            }
        }
    }

    /// <summary>
    /// Sums the y of every deliver tile on the grid: tiles at y 2 and y 5 give 7.
    /// </summary>
    public static int sumDeliverableOffsets()
    {
        int sum = 0;
        GridRectangular grid = GameManager.instance.game.getGrid();
        for (int x = 0; x < grid.getGridW(); x++)
        {
            for (int y = 0; y < grid.getGridH(); y++)
            {
                TileBase t = grid.getNonEmptyTile(x, y);
                if (t != null && t.specialMatches(TileBase.SPECIAL_BITS_DELIVER))
                {
                    sum += t.getY();
                }
            }
        }
        return sum;
    }

    /// <summary>
    /// Only sets the won flag. No counts or score change.
    /// </summary>
    public static void cheatWin()
    {
        _GameWon = true;
    }


    public static bool shouldRandomSpawnSpecial(int specType)
    {
        // Fleas skip both the board limit and the requirement check.
        if (specType == TileBase.SPECIAL_BITS_FLEA)
        {
            //we can always spawn new fleas
            return true;
        }

        //See how many are already on the board
        TileBase[] tiles = GameManager.instance.game.getGrid().getTiles();
        int amountOfSpecialOnTheBoard = 0;
        for (int i = 0; i < tiles.Length; i++)
        {
            if (tiles[i] != null && tiles[i].specialMatches(specType))
            {
                amountOfSpecialOnTheBoard++;
            }
        }

        // At most two tiles of one special type may be on the board at once.
        if (amountOfSpecialOnTheBoard >= MAX_OBJECTIVE_TILES_ON_BOARD)
        {
            return false;
        }

        //See if we still need more
        int required = 0;
        if (_RequiredByType.TryGetValue(specType, out required))
        {
            int collected = 0;
            if (_CollectedByType.TryGetValue(specType, out collected))
            {
                Debug.Log("should we spawn special tile " + specType + ": " + required + " - " + collected + " = " + (required > collected));
                // Spawns only while the requirement exceeds collected plus those already on the
                // board. Required 5, collected 3 and one on the board give 5 > 4, which is true.
                // The logged comparison leaves out the board count. Types that are not required,
                // or that have no collected entry, still return true.
                return required > (collected + amountOfSpecialOnTheBoard);
            }
            return true;
        }

        return true;
    }
}
