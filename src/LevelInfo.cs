/*
 * Builds one level's definition from the JSON text asset Levels/Level_<id> in Resources. It reads
 * the grid size, appends each layer's "data" text to LevelData, and takes moves, objectives, score
 * thresholds, consumables and boosters from a layer's "properties". Drop rates per tile bit come
 * from the config table row named by the level's DropRate id. Unless Manual_Req is 1, the score
 * thresholds are recomputed from the objective values and the tuning multipliers. patch later
 * overlays a LevelPatchData on this, setting moves, per-colour drop rates and the four objective
 * slots. LevelPatchData itself parses goal and drop arrays into dictionaries keyed by tile colour
 * id.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class LevelInfo
{
	/// <summary>
	/// The star multipliers are read once, when the class is first used, from the first score-tuner
	/// row and turned from percent into a factor. For example, 150 becomes 1.5.
	/// </summary>
	private static float _ScoreMul1 = com.valnoza.config.generated.Config.Instance.ScoreTunerManager.All[0].Multiplier1starPercent / 100f;
	private static float _ScoreMul2 = com.valnoza.config.generated.Config.Instance.ScoreTunerManager.All[0].Multiplier2starPercent / 100f;
	private static float _ScoreMul3 = com.valnoza.config.generated.Config.Instance.ScoreTunerManager.All[0].Multiplier3starPercent / 100f;
	private static float _BasePoints = com.valnoza.config.generated.Config.Instance.ScoreTunerManager.All[0].BasePointsPerTile;

    #region PROPERTIES

    public int Id { get; set; }
    public int NoSadMusicTurns { get; set; }
    public int EasierAfterTries { get; set; }
	public int DifficultLastTurns { get; set; }
    /// <summary>
    /// Each "data" layer's JSON text is appended with a trailing ';', so several layers end up in
    /// one string.
    /// </summary>
    public string LevelData { get; set; }
    public string[] ObjectiveTypes { get; set; }
    public int[] ObjectiveValues { get; set; }
    public string[] Consumables { get; set; }
    public string[] Boosters { get; set; }
    public int MovesRemaining { get; set; }
    public int LevelWidth { get; set; }
    public int LevelHeight { get; set; }
    /// <summary>
    /// Keyed by TileBase colour and special bit constants, with values taken from the config table
    /// or from patches.
    /// </summary>
    public Dictionary<int, int> DropRatesOfLevel { get; set; }
	public int ScoreRequirement1 { get; set; }
	public int ScoreRequirement2 { get; set; }
	public int ScoreRequirement3 { get; set; }
	/// <summary>
	/// True only when the level's Manual_Req property is 1. It then keeps the Req_Score values from
	/// the file instead of computing them.
	/// </summary>
	private bool _ManualReqs = false;
	#endregion // PROPERTIES 

	/// <summary>
	/// The thresholds are chained, and each step truncates to int. For example, objective values
	/// 10,5,0,0 sum to 15; with base 20 and multiplier 1.0 that gives 300, then ×1.5 gives 450,
	/// then ×2 gives 900.
	/// </summary>
	private void calculateAutomaticScoreReqs ()
	{
        int i = 0;
        int sum_objVal = 0;
        while (i < ObjectiveValues.Length)
            sum_objVal += ObjectiveValues [i++];
		ScoreRequirement1 = (int) ((float)sum_objVal * _BasePoints * _ScoreMul1);
		ScoreRequirement2 = (int) ((float)ScoreRequirement1 * _ScoreMul2);
		ScoreRequirement3 = (int) ((float)ScoreRequirement2 * _ScoreMul3);
	}

	private void generateDropRates(int id)
    {
        // Only the first call fills the table; later properties layers leave the rates already
        // loaded in place.
        if (DropRatesOfLevel == null)
        {
			var dr = com.valnoza.config.generated.Config.Instance.DropRatesManager.FindById(id);
            DropRatesOfLevel = new Dictionary<int, int>();
			DropRatesOfLevel.Add(TileBase.COLOR_BITS_RED, dr.Red);
			DropRatesOfLevel.Add(TileBase.COLOR_BITS_BLUE, dr.Blue);
			DropRatesOfLevel.Add(TileBase.COLOR_BITS_GREEN, dr.Green);
			DropRatesOfLevel.Add(TileBase.COLOR_BITS_YELLOW, dr.Yellow);
			DropRatesOfLevel.Add(TileBase.COLOR_BITS_PURPLE, dr.Purple);
			DropRatesOfLevel.Add(TileBase.SPECIAL_BITS_FLEA, dr.Flea);
			DropRatesOfLevel.Add(TileBase.SPECIAL_BITS_HAPPEE, dr.Happy);
			DropRatesOfLevel.Add(TileBase.SPECIAL_BITS_GRUMPEE, dr.Grumpy);
			DropRatesOfLevel.Add(TileBase.SPECIAL_BITS_SLEEPEE, dr.Sleepy);
			DropRatesOfLevel.Add(TileBase.SPECIAL_BITS_DELIVER, dr.Deliver);
        }
    }

    public LevelInfo(int lvl)
    {
        Id = lvl;
        TextAsset txt = Resources.Load<TextAsset>("Levels/Level_" + lvl);

        // A missing or empty level asset stops construction with an exception instead of producing
        // a partially filled level.
        if (txt == null || txt.text == null || txt.text == string.Empty)
            throw new System.NullReferenceException("JSON for level id " + lvl + " was null ");
        JSONNode js = JSONNode.Parse(txt.text);
        LevelWidth = int.Parse(js["width"].Value);
        LevelHeight = int.Parse(js["height"].Value);

        for (int i = 0; i < js["layers"].Count; i++)
        {
            JSONNode layer = js["layers"][i];
            foreach (KeyValuePair<string, JSONNode> entry in layer.AsObject)
            {
                if (entry.Key == "data")
                    LevelData += entry.Value.ToString() + ";";
                else if (entry.Key == "properties")
                {
                    JSONNode prop = entry.Value;
                    // A parse failure logs the error and skips the rest of this block. Fields
                    // assigned before the failing line keep their values, and those after it stay
                    // unset.
                    try
                    {
						generateDropRates(int.Parse(prop["DropRate"].Value));
                        EasierAfterTries = int.Parse(prop["Easier_After_Tries"].Value);
                        NoSadMusicTurns = int.Parse(prop["No_Sad_Music_Turns"].Value);
                        // Difficult_Last_Turns is optional; when it is null it defaults to 0.
                        if (prop["Difficult_Last_Turns"] != null)
                            DifficultLastTurns = int.Parse(prop["Difficult_Last_Turns"].Value);
                        else
                            DifficultLastTurns = 0;
                        MovesRemaining = int.Parse(prop["Moves"].Value);
						ObjectiveTypes = new string[] { prop["Obj_Type_1"].Value, prop["Obj_Type_2"].Value, prop["Obj_Type_3"].Value, prop["Obj_Type_4"].Value };
						ObjectiveValues = new int[] { int.Parse(prop["Obj_Value_1"].Value), int.Parse(prop["Obj_Value_2"].Value), int.Parse(prop["Obj_Value_3"].Value), int.Parse(prop["Obj_Value_4"].Value) };

						string man = prop["Manual_Req"].Value;
						// An empty Manual_Req means automatic thresholds. A non-numeric value
						// makes int.Parse throw into the catch below.
						_ManualReqs = man != null && man.Length > 0 && int.Parse(man) == 1;

                        // These file values survive only when _ManualReqs is true, because the
                        // block below overwrites them otherwise.
                        ScoreRequirement1 = int.Parse(prop["Req_Score_1"].Value);
                        ScoreRequirement2 = int.Parse(prop["Req_Score_2"].Value);
                        ScoreRequirement3 = int.Parse(prop["Req_Score_3"].Value);
						Consumables = new string[] { prop["Consu1"].Value, prop["Consu2"].Value, prop["Consu3"].Value, prop["Consu4"].Value, prop["Consu5"].Value };
						Boosters = new string[] { prop["Booster1"].Value, prop["Booster2"].Value, prop["Booster3"].Value, prop["Booster4"].Value, prop["Booster5"].Value };
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogError(" ID " + Id + "  --  " + ex + " FAULTY LEVEL DATA " + prop["Easier_After_Tries"]);
                    }

					// This runs outside the try, so thresholds are still computed after a later
					// parse failure, as long as the objective values were read.
					if (!_ManualReqs && ObjectiveValues != null)
						calculateAutomaticScoreReqs();
                }
            }
        }
    }

    // Apply a patch to the level info
    public void patch(LevelPatchData lp)
    {
        // used to guarantee we don't have duplicates and that the server has priority over local
        patchObjectives(lp);
        // moves
        if (lp.moves >= 0)
            MovesRemaining = lp.moves;
        // drops
        foreach (KeyValuePair<string, int> item in lp.drops)
        {
			// Patch drop keys are colour ids. They are mapped to tile bits, and only bits already
			// in the table are updated; unknown ids are ignored.
			com.valnoza.config.generated.TileColorsEntry tileColors = com.valnoza.config.generated.Config.Instance.TileColorsManager.FindById(item.Key);
			if (tileColors != null && DropRatesOfLevel.ContainsKey(tileColors.Bits))
				DropRatesOfLevel[tileColors.Bits] = item.Value;
        }
    }

    // patch objectives with the patch data
    // server priority is defined by the NONEs (identifies that those objectives should be removed and that the goal in tile should not be considered) and the values where the objectives already exist on local.
    private void patchObjectives(LevelPatchData lp)
    {
        // update with priority in deleting NONES
        foreach(var item in lp.goals)
        {
             // A goal value of 0 clears the first slot holding that type by setting it to NONE
             // with value 0.
             if(item.Value == 0)
            {
                for (int i = 0; i < this.ObjectiveTypes.Length; i++)
                    if (this.ObjectiveTypes[i] == item.Key)
                    {
                        this.ObjectiveTypes[i] = "NONE";
                        ObjectiveValues[i] = 0;
                        break;
                    }
            }
        }

        // update with server priority in values
        foreach (var item in lp.goals)
        {
            // A positive goal first overwrites an existing slot of the same type. Failing that, it
            // takes the first NONE slot. If no slot is free, the goal is dropped. Negative values
            // are ignored by both passes.
            if (item.Value > 0)
            {
                bool updatePhase = false;
                int i = 0;
                // The flag ends the loop after the first match, so only one slot per type is
                // updated.
                for (; !updatePhase && i < this.ObjectiveTypes.Length; i++)
                {
                    if (this.ObjectiveTypes[i] == item.Key)
                    {
                        ObjectiveValues[i] = item.Value;
                        updatePhase = true;
                    }
                }

                // This runs only when the type was not already present.
                for (i = 0; !updatePhase && i < this.ObjectiveTypes.Length; i++)
                {
                    if (this.ObjectiveTypes[i] == "NONE")
                    {
                        this.ObjectiveTypes[i] = item.Key;
                        ObjectiveValues[i] = item.Value;
                        break;
                    }
                }
            }
        }
        // Compaction moves each later non-NONE slot into an earlier NONE slot. For example, [RED,
        // NONE, BLUE, NONE] becomes [RED, BLUE, NONE, NONE].
        for(int i = 0; i<this.ObjectiveTypes.Length; i++)
        {
            if (this.ObjectiveTypes[i] == "NONE")
            {
                for (int j = i + 1; j < this.ObjectiveTypes.Length; j++)
                {
                    if (this.ObjectiveTypes[j] != "NONE")
                    {
                        this.ObjectiveTypes[i] = this.ObjectiveTypes[j];
                        ObjectiveValues[i] = ObjectiveValues[j];
                        this.ObjectiveTypes[j] = "NONE";
                        ObjectiveValues[j] = 0;
                        break;
                    }
                }
            }
        }
    }
}

public class LevelPatchData
{
    int _Id;
    int _Moves;
    Dictionary<string, int> _Drops;
    Dictionary<string, int> _Goals;

    /// <summary>
    /// Each array element is an object that may hold entries keyed by colour ids from the config
    /// table. Every id found is copied with its integer value. Dictionary.Add throws if the same id
    /// appears in two elements, so each id may appear only once per array.
    /// </summary>
    public LevelPatchData(int id, int moves, JSONArray goals, JSONArray drops)
    {
        this._Id = id;
        this._Moves = moves;
        this._Goals = new Dictionary<string, int>();
        this._Drops = new Dictionary<string, int>();
        for (int i = 0; i < goals.Count; i++)
        {
            JSONNode item = goals[i];
            foreach(var it in com.valnoza.config.generated.Config.Instance.TileColorsManager.All)
            {
                if(item[it.Id] != null)
                    _Goals.Add(it.Id, item[it.Id].AsInt);
            }
        }
        for (int i = 0; i < drops.Count; i++)
        {
            JSONNode item = drops[i];
			foreach(var it in com.valnoza.config.generated.Config.Instance.TileColorsManager.All)
            {
                if(item[it.Id] != null)
                    _Drops.Add(it.Id, item[it.Id].AsInt);
            }
        }
    }

    public int id { get { return _Id; } }
    public int moves { get { return _Moves; } }
    public Dictionary<string, int> drops { get { return _Drops; } }
    public Dictionary<string, int> goals { get { return _Goals; } }
}
