/*
 * Debug-build overlay that draws one button-styled bar across the top of the screen, showing
 * resolution, DPI, asset profile and language. It is drawn in every scene except "GameMode".
 * Non-debug builds deactivate the object on its first OnGUI.
 */
using UnityEngine;

public class DebugInfoView : MonoBehaviour
{

		/// <summary>
		/// These are static, so every instance shares one style and text. Rebuilding happens once
		/// per loaded level, because OnLevelWasLoaded clears set.
		/// </summary>
		private static GUIContent resolutionText;

		private static GUIStyle style;
		private static bool set = false;
		private static int scale = 1;
		private static string profileName = "No Profile";

		void OnGUI()
		{
				if (Debug.isDebugBuild)
				{
						if (Application.loadedLevelName != "GameMode")
						{
								if (!set)
								{
										// Screens 1920 pixels tall or more get doubled sizes: a
										// font of 24 instead of 12 and a bar 40 high instead of
										// 20.
										if (Screen.height >= 1920)
										{
												scale = 2;
										}
										else
										{
												scale = 1;
										}

										style = new GUIStyle(GUI.skin.button);
										style.fontSize = 12 * scale;
										style.fontStyle = FontStyle.Normal;
										style.normal.textColor = Color.white;
										style.alignment = TextAnchor.UpperCenter;

										// profileName keeps "No Profile", or the last profile
										// found, when the device or asset profile is null.
										if (AssetSettings.deviceProfile() != null && AssetSettings.deviceProfile().getAssetProfile() != null)
										{
												profileName = AssetSettings.deviceProfile().getAssetProfile().ProfileName;
										}

										resolutionText = new GUIContent("Screen Resolutio: (" + Screen.height + " x " + Screen.width + ")  Screen DPI: (" + Screen.dpi + ")  Profile: (" + profileName + ")  Language: " + TextManager.CURRENT_LANGUAGE.ToString());

										set = true;
								}
                                GUI.Box(new Rect(0, 0, Screen.width, 20 * scale), resolutionText, style);

						}
				}
				else
				{
						// Deactivating the object stops all further OnGUI calls on it.
						this.gameObject.SetActive(false);
				}
		}

		void OnLevelWasLoaded(int level)
		{
				set = false;
		}
}
