/*
 * Keeps the music and sound-effect switches in static fields saved to PlayerPrefs as 1 or 0. load
 * reads them back, defaulting both to on; before it runs, both read as off. While the external
 * mute flag is set, the getters report off and the setters are ignored. Only the music setter
 * pushes its state to AudioManager.
 */
using UnityEngine;

public static class GameSettings
{
	public const string MUSICON_KEY = "musicon";
	public const string SFXON_KEY = "sfxon";

	private static bool _MuteForExternalReasons = false;
	private static bool _MusicOn = false;
	private static bool _SFXOn = false;
	
	public static bool MusicOn
	{
		get
		{
			return _MusicOn && _MuteForExternalReasons == false;
		}
		set
		{
			if (_MuteForExternalReasons == true) { return; }
			
			_MusicOn = value;
			PlayerPrefs.SetInt(MUSICON_KEY, _MusicOn ? 1 : 0);
			setMusicState();
		}
	}

	public static bool SFXOn
	{
		get
		{
			return _SFXOn && _MuteForExternalReasons == false;
		}
		set
		{
			if (_MuteForExternalReasons == true) { return; }

			_SFXOn = value;

			PlayerPrefs.SetInt(SFXON_KEY, _SFXOn ? 1 : 0);
		}
	}

	public static bool muteExternalReasons {
		set {
		}
	}

	private static void setMusicState () {
		if (_MuteForExternalReasons || !_MusicOn) {
			AudioManager.setMusicState(0);
		} else {
			AudioManager.setMusicState(1);
		}
	}
	public static void load()
	{
		_MusicOn = PlayerPrefs.GetInt(MUSICON_KEY, 1) == 1 ? true : false;
		_SFXOn = PlayerPrefs.GetInt(SFXON_KEY, 1) == 1 ? true : false;
	}
}
