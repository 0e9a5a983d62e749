/*
 * Applies a server config patch. A GetConfigResponse whose config_patch field holds non-empty JSON
 * text has that text parsed a second time. An update flag marks the client outdated and shows the
 * old-client popup, and each entry of the config array patches its level's LevelInfo with moves,
 * goals and drops.
 */
using UnityEngine;
using com.valnoza.services;
using com.valnoza.services.account;

public class ConfigPatch {
	//use this to test patch from server side
	public const bool TEST = false;
	private static readonly SimpleJSON.JSONNode TEST_PATCH = SimpleJSON.JSONNode.Parse(
		"{\"config_patch\" : \"{\"update\" : true, \"shop\" : [ \"item1\", \"item2\"], " +
		                    "\"config\" : [ " +
		                                  " { \"level\" : 63, \"moves\" : 12, \"goals\" : [ { \"BLUE\" : 0} ] }," +
										  " { \"level\" : 7, \"moves\" : 0, \"goals\" : [ { \"GRUMPY\" : 3 }, { \"PURPLE\" : 0 }, { \"RED\" : 3 }, { \"GREEN\" : 3 } ] }, " +
		                                  " { \"level\" : 0, \"moves\" : 0, \"drops\" : [ { \"BLUE\" : 0 }, { \"GREEN\" : 33 } ] } " +
		                                "] }\"}");
	public static void handleConfigPatch (ServiceResponse response) {
		GetConfigResponse gcr = response as GetConfigResponse;
		if (gcr != null) {
			if (gcr._PatchNode != null && gcr._PatchNode["config_patch"] != null && 
			    gcr._PatchNode["config_patch"].ToString () != string.Empty && gcr._PatchNode["config_patch"].ToString () != "{}") {
				// The field's value is itself JSON text, so it is cast to string and parsed again.
				SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse ((string)gcr._PatchNode["config_patch"]);
				SimpleJSON.JSONNode update = node ["update"];
				SimpleJSON.JSONNode shop = node ["shop"];
				SimpleJSON.JSONNode configPatch = node ["config"];
				UnityEngine.Debug.Log ("Get Config Success: " + gcr._PatchNode.ToString());
				if(update.AsBool){
					GeneralManager.markClientOld();
					GeneralManager.showOldClientPopup();
				}
				for (int i = 0; i < configPatch.Count; i++) {
					SimpleJSON.JSONNode levelJson = configPatch[i];
					int level = levelJson["level"].AsInt;
					// An entry without moves passes -100 instead of 0, so an explicit 0 and a
					// missing key reach LevelPatchData as different values.
					int moves = -100;
					if(levelJson["moves"] != null){
						moves = levelJson["moves"].AsInt; 
					}
					LevelPatchData data = new LevelPatchData(level, moves, levelJson["goals"].AsArray, levelJson["drops"].AsArray);
					LevelInfo info = GeneralManager.getLevelInfo(data.id);
					info.patch(data);
				}
			} else {
				UnityEngine.Debug.Log ("Get Config Success: Patch file Empty");
			}
		}
		 
	}
}
