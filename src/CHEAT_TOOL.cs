/*
 * Draws a debug-only panel of QA buttons with Unity's immediate-mode GUI. The panel appears after
 * OpenCheats sets the visibility flag and disappears when CLOSE clears it. Awake disables the
 * whole GameObject outside debug builds, so OnGUI never runs in release. The buttons are chained
 * with else-if, so at most one action fires per GUI event. The actions wipe saved prefs, unlock
 * level progress, switch language, or fire test calls into analytics, payment and social SDKs.
 */
using UnityEngine;


public class CHEAT_TOOL : MonoBehaviour {
	bool isCheatWindowVisible = false;


	void Awake() {
		// Deactivating the object here stops Update and OnGUI from ever being called in non-debug
		// builds.
		this.gameObject.SetActive(Debug.isDebugBuild);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnGUI() {
		// The panel is drawn only while it is toggled on, no popup is open and no scene is
		// loading, so it never sits over those screens.
		if (isCheatWindowVisible && !PopupManager.instance.isPopupOpen() && !SceneLoader.loading)
		{
			int totalCheatsUsed = PlayerPrefs.GetInt("CHEATS_USED");
			// The 500x500 box is centred on screen. The header shows the saved CHEATS_USED
			// counter, which PlayerPrefs.GetInt reports as 0 when the key is absent.
			GUI.Box(new Rect(Screen.width/2 - 250, Screen.height/2 - 250, 500, 500), "QA CHEATS Used: " + totalCheatsUsed + "\t\tLanguage: " + TextManager.CURRENT_LANGUAGE + "\t\tUsing Asset Profile: " + AssetSettings.deviceProfile().getAssetProfile().ProfileName);
			if (GUI.Button(new Rect (Screen.width/2 - 100,Screen.height/2 - 225, 200, 100), "DELETE ALL DATA"))
			{
				// Wipes every saved pref, including the CHEATS_USED counter shown in the header.
				PlayerPrefs.DeleteAll();
			}

			else if (GUI.Button(new Rect (Screen.width/2 - 300,Screen.height/2 - 225, 200, 100), "INVITE"))
			{
				GeneralManager.tryOpenSocialPopup(true);
			}

			else if (GUI.Button(new Rect (Screen.width/2 + 100,Screen.height/2 - 225, 200, 100), "NOTIFI"))
			{
				NotificationManager.ScheduleTestNotification(5);
			}

			else if (GUI.Button(new Rect (Screen.width/2 - 300,Screen.height/2 - 120, 200, 100), "UNLOCK ALL LEVELS"))
			{
				// The last level ID comes from the first tuning row as a string, so int.Parse
				// throws if it is not numeric.
				GeneralManager.lastCompletedLevelID = int.Parse(com.valnoza.config.generated.Config.Instance.TuningManager.All[0].LastLevelID);

				// The loop is inclusive so the last level also gets a score. For example, a last
				// ID of 50 writes LevelHighScore0 through LevelHighScore50, which is 51 keys,
				// before the Map scene is reloaded to show them.
				for (int i = 0; i <= GeneralManager.lastCompletedLevelID; i++)
				{
					PlayerPrefs.SetInt("LevelHighScore" + i, 100); // DO NOT PUT GREATER THAN 100
				}
				SceneLoader.loadScene("Map", false);
			}
			else if (GUI.Button(new Rect (Screen.width/2 - 100,Screen.height/2 - 120, 200, 100), "SINO LYTICS"))
			{
				Debug.Log("doing custom event...");
                SinoMoGoCountly.recordEvent ("impl_test_event");
			}
            else if (GUI.Button(new Rect(Screen.width/2 + 100,Screen.height/2 - 120, 200, 100), "PAY INI 1"))
            {
                SinoMoGoPay.init();
            }
            else if (GUI.Button(new Rect(Screen.width/2 - 100, Screen.height/2 - 15, 200, 100), "PAY ITEM"))
            {
                SinoMoGoPay.pay("com.smartions.sinomogo.test.product1", 10);
            }
            else if (GUI.Button(new Rect(Screen.width/2 - 300, Screen.height/2 - 15, 200, 100), "CON INI 1"))
            {
                SinoMoGoConnect.init();
            }
            else if (GUI.Button(new Rect(Screen.width/2 + 100, Screen.height/2 - 15, 200, 100), "CON ACT 1"))
            {
                SinoMoGoConnect.shareAction("trolol", null, SNSType.ALL, "http://www.valnoza.com");
            }
            else if (GUI.Button(new Rect (Screen.width/2 - 100, Screen.height/2 + 115, 200, 100), "CLOSE"))
			{
				this.isCheatWindowVisible = false;
			}
			else if (GUI.Button(new Rect (Screen.width/2 - 300, Screen.height/2 + 115, 200, 100), "PREV LANGUAGE"))
			{
				// The language value is cast to byte and stepped by one, then the scene is
				// reloaded so every text is drawn again in the new language.
				TextManager.setCurrentLanguageIndex((byte)TextManager.CURRENT_LANGUAGE - 1);
		    	SceneLoader.reloadScene();
			}
			else if (GUI.Button(new Rect (Screen.width/2 + 100, Screen.height/2 + 115, 200, 100), "NEXT LANGUAGE"))
			{
				TextManager.setCurrentLanguageIndex((byte)TextManager.CURRENT_LANGUAGE + 1);
		    	SceneLoader.reloadScene();
			}
		}
	}

	public void OpenCheats() {
		this.isCheatWindowVisible = true;
	}
}
