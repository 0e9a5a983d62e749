/*
 * Drives the game's FMOD Studio audio from static calls made across the game: music events for the
 * map intro, the map and in-game play, a mute event, and one-shot sound effects. Awake has to run
 * first, because it loads each music event and fetches the parameter handles that later senders
 * write to. Gameplay senders play a sound and often shift two running values, a music collect
 * state and a chorus state. Each is clamped and written to the in-game music's GameState and
 * ChorusOn parameters. Turn counts, the level id and the last chirpee amount are kept in static
 * fields that later calls read.
 */
using com.valnoza.config.generated;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

public class AudioManager : MonoBehaviour {

    /// <summary>
    /// The values run from 1 to 12 and are all positive, so each one passes the _Id &gt; 0 check in
    /// PlayMapObjectSFX when cast to int.
    /// </summary>
    public enum MAP_MONSTER_SOUND_ID
    {
        MGREEN_MOTHER = 1,
        MYELLOW_ABOVEHORN = 2,
        MBLUE_IN_WATER_1 = 3,
        MGRUMPEE_1 = 4,
        MPURPLE_1 = 5,
        MPURPLE_ONBEACH = 6,
        MHAPPIEE_ONBEACH = 7,
        MBLUE_IN_WATER_2 = 8,
        MBLUE_IN_WATER_3 = 9,
        MRED_1 = 10,
        MRED_2 = 11,
        MPURPLE_IN_SNOW = 12,
    }

    /// <summary>
    /// Used to re-arm the one-time chorus bonus and also as the fixed music step in
    /// sendSFXCollectSwoosh.
    /// </summary>
    private const float CHORUS_BONUS_VALUE = 0.1f;

    private const string ID_SFX_MENU_CLICK = "event:/SFX/UI/MenuClick";
	private const string ID_SFX_POPUP_CLOSE = "event:/SFX/UI/PopupClose";
	private const string ID_SFX_POPUP_OPEN = "event:/SFX/UI/PopupOpen";
	private const string ID_SFX_ICE_CRACK = "event:/SFX/Gameplay/IceTileCracks";
	private const string ID_SFX_CHIRPEE_BLUE = "event:/SFX/Chirpees/Blue_Chirpee";
	private const string ID_SFX_CHIRPEE_YELLOW = "event:/SFX/Chirpees/Yellow_Chirpee";
	private const string ID_SFX_CHIRPEE_PURPLE = "event:/SFX/Chirpees/Purple_Chirpee";
	private const string ID_SFX_CHIRPEE_GREEN = "event:/SFX/Chirpees/Green_Chirpee";
	private const string ID_SFX_CHIRPEE_RED = "event:/SFX/Chirpees/Red_Chirpee";
	private const string ID_SFX_CHORUS = "event:/SFX/Chirpees/Chorus";
	private const string ID_SFX_GRUMPEE_BOSS = "event:/SFX/Boss/GrumpeeBoss";
	private const string ID_SFX_GRUMPEE_BOSS_DIE = "event:/SFX/Boss/GrumpeeBossDefeat";
	private const string ID_SFX_LOSE_JINGLE = "event:/SFX/Gameplay/LoseJingle";
	private const string ID_SFX_WIN_JINGLE = "event:/SFX/Gameplay/WinJingle";
	private const string ID_SFX_STARS_1 = "event:/SFX/Gameplay/Star1";
	private const string ID_SFX_STARS_2 = "event:/SFX/Gameplay/Star2";
	private const string ID_SFX_STARS_3 = "event:/SFX/Gameplay/Star3";
	private const string ID_SFX_COLLECT_FLOWER = "event:/SFX/Gameplay/CollectFlower";
	private const string ID_SFX_REFILL_BOUNCE = "event:/SFX/Gameplay/RefillChirpiesBounce";
	private const string ID_MSX_MUTE = "event:/Music/MusicOff";
	private const string ID_SFX_CONNECT_1 = "event:/SFX/Gameplay/Connect";
	private const string ID_SFX_CONNECT_2 = "event:/SFX/Gameplay/Connect2";
	private const string ID_SFX_CONNECT_3 = "event:/SFX/Gameplay/Connect3";
	private const string ID_SFX_CONNECT_4 = "event:/SFX/Gameplay/Connect4";
	private const string ID_SFX_CONNECT_5 = "event:/SFX/Gameplay/Connect5";
	private const string ID_SFX_CONNECT_6 = "event:/SFX/Gameplay/Connect6";
	private const string ID_SFX_CONNECT_7 = "event:/SFX/Gameplay/Connect7";
	private const string ID_SFX_SUPERIFY_MONSTERS = "event:/SFX/Gameplay/SuperifyMonsters";
	private const string ID_SFX_GRANDE_FINALE_VICTORY_SCREAMS = "event:/SFX/Chirpees/GrandeFinaleVictoryScreams";
	private const string ID_SFX_DELIVERY_SUCCESS = "event:/SFX/DeliveryItem/DeliveryItemSuccess";
	private const string ID_SFX_DELIVERY_HIT = "event:/SFX/DeliveryItem/DeliveryItemHit";
	private const string ID_SFX_LEAF = "event:/SFX/Gameplay/Leaf";
	private const string ID_SFX_HAPPEE = "event:/SFX/Chirpees/Happee";
	private const string ID_SFX_HAPPEE_TAP = "event:/SFX/Chirpees/HappeeTap";
	private const string ID_SFX_GRUMPEE_TAP = "event:/SFX/Chirpees/GrumpeeTap";
	private const string ID_SFX_SLEEPEE = "event:/SFX/Chirpees/Sleepee";
	private const string ID_SFX_REFILL = "event:/SFX/Gameplay/RefillChirpies";
	private const string ID_SFX_PURCHASE_SUCCESS = "event:/SFX/UI/PurchaseSuccess";
	private const string ID_SFX_GRAND_FINALE = "event:/SFX/Gameplay/GrandFinaleSFX";
	private const string ID_SFX_CONSUMABLE_MARACAS = "event:/SFX/Consumables/ConsumableMaracas";
	private const string ID_SFX_CONSUMABLE_HARP = "event:/SFX/Consumables/ConsumableHarp";
	private const string ID_SFX_CONSUMABLE_DRUMS = "event:/SFX/Consumables/ConsumableDrums";
	private const string ID_SFX_CONSUMABLE_MOVES = "event:/SFX/Consumables/ConsumableThreeMoves";
	private const string ID_SFX_CONSUMABLE_TRIANGLE = "event:/SFX/Consumables/ConsumableTriangle";
	private const string ID_SFX_CONSUMABLE_TRUMPET = "event:/SFX/Consumables/ConsumableTrumpet";
	private const string ID_SFX_COLLECT_SWOOSH = "event:/SFX/GamePlay/CollectSwoosh";
	private const string ID_SFX_REMOVE_FLEAS = "event:/SFX/Gameplay/RemoveFleas";
	private const string ID_SFX_GIVE_FLEAS = "event:/SFX/Gameplay/GiveFleas";
	private const string ID_SFX_CHIRPEE_REMOVE = "event:/SFX/Gameplay/ChirpeeRemove";
	private const string ID_SFX_BOSS_IDLE = "event:/SFX/Boss/BossIdle";
	private const string ID_SFX_BOSS_DAMAGED = "event:/SFX/Boss/BossDamaged";
	private const string ID_SFX_BOSS_WON_PLAYER_LOST = "event:/SFX/Boss/BossWinPlayerLost";
	private const string ID_SFX_BOSS_BOSS_DEFEAT = "event:/SFX/Boss/BossDefeat";
	private const string ID_SFX_BOSS_BOSS_ATTACK = "event:/SFX/Boss/BossAttack";
	private const string ID_SFX_BOSS_BOSS_SELECTION = "event:/SFX/Boss/BossSelection";
	private const string ID_SFX_MAP_CHARACTER_SFX = "event:/SFX/MapCharacterSFX/MapCharacterSFXMaster";
	private const string ID_MSX_MAP = "event:/Music/MapMusic";
	private const string ID_MSX_INTRO_MAP = "event:/Music/Intro_MapMusic";
	private const string ID_MSX_INGAME = "event:/Music/InGameMusic";

	//SUPERFINALE
	private static float _CollectSuccessChange = 0.0f;
	private static float _CollectWrongChange = 0.0f;
	private static float _CollectChorusSuccess = 0.0f;
	private static float _CollectChorusWrong = 0.0f;
	private static float _ChirpeeAmount = 0;
	private static float _sendLevelTurnsLeft = 0.0f;
	/// <summary>
	/// Set only by sendLevelID; setMusicCollectState changes nothing unless this is above 5.
	/// </summary>
	private static float _LevelID = 0.0f;
    /// <summary>
    /// World index found by sendLevelID, written to the music's LevelID parameter when
    /// loadInGameMusic runs; it is -1 if no world start fits the current level.
    /// </summary>
    private static int _AreaID = 0;
    private static float _totalTurns = 0.0f;

	private static float _UnderTenTurnsSuccess = 0.0f;
	private static float _UnderTenTurnsWrong = 0.0f;

    //Debug disable all audio - for cinema
    public static bool _DebugAudioDisabled = false;
	/// <summary>
	/// Static, so the intro music starts at most once per run of the app, whatever scene loads.
	/// </summary>
	private static bool _IntroPlayedAlready = false;
	public static EventInstance MSX_MapMusic;
	public static EventInstance MSX_Intro_MapMusic;
	public static EventInstance MSX_InGameMusic;
	public static EventInstance MSX_Mute;


	/// <summary>
	/// These are handles into the events above; each is filled by a getParameter call in Awake or a
	/// load method and is overwritten when that event is loaded again.
	/// </summary>
	public static ParameterInstance MuteMSX;
	public static ParameterInstance MSX_AreaID;
	public static ParameterInstance MSX_LevelProgression;
	public static ParameterInstance MSX_GameState;
	public static ParameterInstance MSX_ChorusOn;
	public static ParameterInstance MSX_PopupVisible;
	public static ParameterInstance MSX_MapMusic_PopupVisible;
	public static ParameterInstance MSX_Intro_MapMusic_PopupVisible;
	public static ParameterInstance MSX_InGameMusic_PopupVisible;
	public static ParameterInstance MSX_MusicState;
    public static ParameterInstance MSX_Map_MusicState;
    public static ParameterInstance MSX_InGameMusicState;
    public static ParameterInstance MSX_IsBossLevel;

	/// <summary>
	/// Holds each colour at most once, because addToCollectedColors checks Contains before adding.
	/// </summary>
	private static List<int> _collectedColors = new List<int>();


	private static EventInstance[] _PersistentIngameEvents;

	/// <summary>
	/// One-time bonus added to the first positive change that either collect-state setter receives,
	/// then set to 0; markChorusCollected sets it back to 0.1.
	/// </summary>
	private static float _ChorusBonus = CHORUS_BONUS_VALUE;


	/// <summary>
	/// Running value behind the GameState parameter, kept between _CollectMinValue and
	/// _CollectMaxValue (0.5 to 3).
	/// </summary>
	private static float _CurrentMusicCollectState = 0.0f;
	/// <summary>
	/// Running value behind the ChorusOn parameter, kept between _ChorusMinValue and
	/// _ChorusMaxValue (0 to 1.5).
	/// </summary>
	private static float _CurrentChorusCollectState = 0.0f;

	private static float _StarBonus = 0.0f;

	private static float _Audio_ChorusCollected = 0.0f;
	private static float _TurnsLeft_CollectWrongChange = -0.4f;
	private static float _TurnsLeft_CollectSuccessChange = 0.4f;


	/// <summary>
	/// Last booster or collect step; sendSFXIceCrack reuses whatever value was left here, and that
	/// is 0 until one of the setters runs.
	/// </summary>
	private static float _BoosterChange = 0.0f; 
	private static float _BoosterChorus = 0.0f;


	private static float _CollectMaxValue = 3f;
	private static float _CollectMinValue = 0.5f;
	private static float _ChorusMaxValue  = 1.5f;
	private static float _ChorusMinValue = 0.0f;


	private static float _UnderFiveTurnsSuccess = 0.0f;
	private static float _UnderFiveTurnsWrong = 0.0f;


    /// <summary>
    /// Only positive ids play; the id goes to the MapCharacterID parameter of a single shared
    /// event, so 0 or a negative id is silent.
    /// </summary>
    public static void PlayMapObjectSFX(int _Id)
    {

        if (_DebugAudioDisabled)
        {
            return;
        }

        if (_Id > 0)
        {
            playOneShot(ID_SFX_MAP_CHARACTER_SFX, Vector3.zero, 1.0f, "MapCharacterID", _Id);
        }
	}

    /// <summary>
    /// Loads all three music events without playing them, so the parameter handles exist before any
    /// static sender writes to them. It then starts the mute event and sets MuteMSX to 1 when music
    /// is on and 0 when it is off.
    /// </summary>
    void Awake()
    {

        if (_DebugAudioDisabled)
        {
            return;
        }

        loadInGameMusic(false);
        loadMapIntroMusic(false);
        loadMapMusic(false);

        MSX_Mute = FMOD_StudioSystem.instance.GetEvent(ID_MSX_MUTE);
		MSX_Mute.start();
		MSX_Mute.getParameter("MuteMSX", out MuteMSX);
		MuteMSX.setValue(GameSettings.MusicOn ? 1 : 0);
	}

	/// <summary>
	/// Skips a null handle; release lets FMOD free the instance once it has stopped, and the stop
	/// mode decides whether it fades out or cuts off.
	/// </summary>
	private static void stopAndRelease(FMOD.Studio.EventInstance e, FMOD.Studio.STOP_MODE sm)
	{
		if (e != null)
		{
			e.release();
			e.stop(sm);
		}
	}

	/// <summary>
	/// Loading without play only refreshes the handles and the MusicOff value. With play, in-game
	/// and map music fade out and the intro starts, and the release after start lets FMOD free it
	/// when playback ends.
	/// </summary>
	public static void loadMapIntroMusic(bool play)
	{
		MSX_Intro_MapMusic = FMOD_StudioSystem.instance.GetEvent(ID_MSX_INTRO_MAP);
		MSX_Intro_MapMusic.getParameter("PopupVisible", out MSX_Intro_MapMusic_PopupVisible);
		MSX_Intro_MapMusic.getParameter("MusicOff", out MSX_MusicState);
		MSX_MusicState.setValue(GameSettings.MusicOn ? 1 : 0);
        if (play)
        {
            stopAndRelease(MSX_InGameMusic, FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            stopAndRelease(MSX_MapMusic, FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

            MSX_Intro_MapMusic.start();
			MSX_Intro_MapMusic.release();
		}
    }

	/// <summary>
	/// Gets a fresh in-game music instance and sets its parameters before it starts, so playback
	/// begins with the boss flag, progress 0, game state 0.5 and chorus 0. The event's LevelID
	/// parameter is bound to MSX_AreaID, and PopupVisible is fetched into two fields that then
	/// point to the same parameter.
	/// </summary>
	public static void loadInGameMusic(bool play)
	{
        MSX_InGameMusic = FMOD_StudioSystem.instance.GetEvent(ID_MSX_INGAME);
        MSX_InGameMusic.getParameter("LevelID", out MSX_AreaID);
        MSX_InGameMusic.getParameter("LevelProgression", out MSX_LevelProgression);
        MSX_InGameMusic.getParameter("GameState", out MSX_GameState);
        MSX_InGameMusic.getParameter("ChorusOn", out MSX_ChorusOn);
        MSX_InGameMusic.getParameter("PopupVisible", out MSX_PopupVisible);
        MSX_InGameMusic.getParameter("MusicOff", out MSX_InGameMusicState);
        MSX_InGameMusic.getParameter("PopupVisible", out MSX_InGameMusic_PopupVisible);
        MSX_InGameMusic.getParameter("IsBossLevel", out MSX_IsBossLevel);

        MSX_InGameMusicState.setValue(GameSettings.MusicOn ? 1 : 0);

        int isBoss;
        // Boss flag is 1 only when a game manager, a current game and a boss level are all
        // present; Awake runs this before a game exists and so gets 0.
        if (GameManager.instance != null && GameManager.instance.game != null && GameManager.instance.game.isBossLevel())
            isBoss = 1;
        else
            isBoss = 0;

        MSX_IsBossLevel.setValue(isBoss);

        sendLevelProgress(0);


        //Music state
        setMusicCollectState(_CollectMinValue,true);

        // Uses the world index stored by the last sendLevelID, or 0 before any call.
        MSX_AreaID.setValue((float)_AreaID);
		// Set directly, so GameState starts at 0.5 even when the reset above was skipped;
		// _CurrentMusicCollectState itself keeps its old value in that case.
		MSX_GameState.setValue(0.5f);
		MSX_ChorusOn.setValue(0);

        if (play)
        {
            loadIngameSounds();


            // Intro cuts off at once, while map music is given a fade-out.
            stopAndRelease(MSX_Intro_MapMusic, FMOD.Studio.STOP_MODE.IMMEDIATE);
			stopAndRelease(MSX_MapMusic, FMOD.Studio.STOP_MODE.ALLOWFADEOUT);


			MSX_InGameMusic.start();
			MSX_InGameMusic.release();
		}
	}

	/// <summary>
	/// Same pattern as loadMapIntroMusic: without play only the handles and MusicOff are refreshed;
	/// with play, in-game and intro music fade out and the map music starts.
	/// </summary>
	public static void loadMapMusic(bool play)
	{
        MSX_MapMusic = FMOD_StudioSystem.instance.GetEvent(ID_MSX_MAP);
		MSX_MapMusic.getParameter("PopupVisible", out MSX_MapMusic_PopupVisible);
        MSX_MapMusic.getParameter("MusicOff", out MSX_Map_MusicState);
        MSX_Map_MusicState.setValue(GameSettings.MusicOn ? 1 : 0);

        if (play)
        {
            stopAndRelease(MSX_InGameMusic, FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            stopAndRelease(MSX_Intro_MapMusic, FMOD.Studio.STOP_MODE.ALLOWFADEOUT);


            MSX_MapMusic.start();
			MSX_MapMusic.release();
		}
	}


	private static void loadIngameSounds()
	{
	}

	/// <summary>
	/// Returns when no persistent events were ever stored; otherwise stops each one at once.
	/// </summary>
	public static void releaseIngameSounds()
	{
		if (_PersistentIngameEvents == null)
		{
			return;
		}

		for (int i = 0; i < _PersistentIngameEvents.Length; i++)
		{
			stopAndRelease(_PersistentIngameEvents[i], FMOD.Studio.STOP_MODE.IMMEDIATE);
		}
	}

	public static void markChorusCollected()
	{

        if (_DebugAudioDisabled)
        {
            return;
        }

        
		_ChorusBonus = CHORUS_BONUS_VALUE;
	}

	//for duration sfx
	public static void sendLevelTurnsLeft(float value)
	{

        if (_DebugAudioDisabled)
        {
            return;
        }

        UnityEngine.Debug.Log("turns left:"+value);
		_sendLevelTurnsLeft = value;
	}


	/// <summary>
	/// Keeps the list free of duplicates; adding a colour twice leaves the list as it was.
	/// </summary>
	public static void addToCollectedColors(int color)
	{
		if (_DebugAudioDisabled)
        {
            return;
        }

		if (!_collectedColors.Contains(color))
		{
            _collectedColors.Add(color);
		}
	}

	public static void playCollectedColorSFXs()
	{

        if (_DebugAudioDisabled)
        {
            return;
        }

        foreach (int color in _collectedColors)
		{
		}

		// Empties the list, so each batch of colours is handled once.
		_collectedColors.Clear();
	}

	public static void stopMapMusic()
    {

        if (_DebugAudioDisabled)
        {
            return;
        }

        // Fades out only and does not release the instance; loadMapMusic replaces the handle on
        // the next start.
        MSX_MapMusic.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
	}

    /// <summary>
    /// Fetches the MuteMSX handle again before each write, so it always targets the mute event that
    /// Awake started.
    /// </summary>
    public static void setMusicState(float value)
    {

        if (_DebugAudioDisabled)
        {
            return;
        }
        Debug.Log("AudioManager: Music State " + value);
		MSX_Mute.getParameter("MuteMSX", out MuteMSX);
        MuteMSX.setValue(value);
	}

	public static void sendStartInGameMusic()
    {

        if (_DebugAudioDisabled)
        {
            return;
        }
        loadInGameMusic(true);
	}

	public static void sendStopInGameMusic()
    {

        if (_DebugAudioDisabled)
        {
            return;
        }
        MSX_InGameMusic.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
	}

	public static void sendStartMapMusic()
    {

        if (_DebugAudioDisabled)
        {
            return;
        }

		loadMapMusic(true);
	}

	public static void sendStartMenuMusic()
    {


        if (_DebugAudioDisabled)
        {
            return;
        }

		// The flag is set after the first start, so later menu returns leave whatever music is
		// playing.
		if (!_IntroPlayedAlready)
		{
			loadMapIntroMusic(true);
            _IntroPlayedAlready = true;
		}
	}

	public static void sendStartLoseGameMusic()
    {

        if (_DebugAudioDisabled)
        {
            return;
        }
        // Writes ChorusOn and GameState directly and leaves the running fields alone, so the next
        // additive change starts from the old running values, not from 0 and 0.5.
        playOneShot(ID_SFX_LOSE_JINGLE, Vector3.zero);
		MSX_ChorusOn.setValue(0);
		MSX_GameState.setValue(0.5f);
	}

	public static void sendStartWinGameMusic()
    {

        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_WIN_JINGLE,Vector3.zero);
	}

    public void sendTest()
    {
        if (_DebugAudioDisabled)
        {
            return;
        }
    }

	//GLOBAL UI SFXs

	public static void sendSFXCollectFlower()
	{

        if (_DebugAudioDisabled)
        {
            return;
        }
        // Small step: +0.05 on music and on chorus, plus the chorus bonus on the music side if it
        // is armed.
        _BoosterChange = 0.05f;
		_BoosterChorus = 0.05f;
		playOneShot(ID_SFX_COLLECT_FLOWER, Vector3.zero);
		setMusicCollectState(_BoosterChange, false);
		setChorusCollectState(_BoosterChorus, false);
	}

	/// <summary>
	/// Stars 1 to 3 each play their own sound and add 0.5 to the music state; any other count plays
	/// the first star sound and leaves the state as it is.
	/// </summary>
	public static void sendSFXGainedStar(int starCount)
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        switch (starCount)
		{
			case 1:
				playOneShot(ID_SFX_STARS_1, Vector3.zero);
				_StarBonus = 0.5f;
				setMusicCollectState(_StarBonus, false);
			break;
			case 2:
				playOneShot(ID_SFX_STARS_2, Vector3.zero);
				_StarBonus = 0.5f;
				setMusicCollectState(_StarBonus, false);
			break;
			case 3:
				playOneShot(ID_SFX_STARS_3, Vector3.zero);
				_StarBonus = 0.5f;
				setMusicCollectState(_StarBonus, false);
			break;
			default:
				playOneShot(ID_SFX_STARS_1, Vector3.zero);
			break;
		}
	}

	public static void sendSFXConnect(int value)
	{

        if (_DebugAudioDisabled)
        {
            return;
        }

        // Values 1 to 7 each pick their own connect sound. Values above 7 reuse the seventh and
        // values of 0 or below reuse the first, so a chain of 10 plays Connect7.
        switch (value)
        {
			case 1:
    			playOneShot(ID_SFX_CONNECT_1, Vector3.zero);
    		break;
    		
    		case 2:
				playOneShot(ID_SFX_CONNECT_2, Vector3.zero);
    		break;

    		case 3:
				playOneShot(ID_SFX_CONNECT_3, Vector3.zero);
			break;

			case 4:
				playOneShot(ID_SFX_CONNECT_4, Vector3.zero);
			break;

			case 5:
				playOneShot(ID_SFX_CONNECT_5, Vector3.zero);
			break;

			case 6:
				playOneShot(ID_SFX_CONNECT_6, Vector3.zero);
			break;

			case 7:
				playOneShot(ID_SFX_CONNECT_7, Vector3.zero);
			break;

			default:
			if (value > 7)
					playOneShot(ID_SFX_CONNECT_7, Vector3.zero);
			else
					playOneShot(ID_SFX_CONNECT_1, Vector3.zero);
			break;
		}
	}

    public static void sendSFXGrandeFinaleVictoryScreams()
    {

        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_GRANDE_FINALE_VICTORY_SCREAMS, Vector2.zero);
    }

	public static void sendSFXGenericClick()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_MENU_CLICK, Vector2.zero);
    }

	public static void sendSFXDeliveryItem()
	{

        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_DELIVERY_SUCCESS, Vector3.zero);
	}

	public static void sendSFXDeliveryItemHit()
	{

        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_DELIVERY_HIT, Vector3.zero);
		// A hit moves chorus far more than music: +0.2 music, +0.5 chorus.
		_BoosterChange = 0.2f;
		_BoosterChorus = 0.5f;
		setMusicCollectState(_BoosterChange, false);
		setChorusCollectState(_BoosterChorus, false);
	}

	public static void sendSFXIceCrack()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        // Reapplies the last booster values set by any other sender. For example, after
        // sendSFXHappee it adds 0.05 to music and 0.5 to chorus.
        playOneShot(ID_SFX_ICE_CRACK, Vector3.zero);
		setMusicCollectState(_BoosterChange, false);
		setChorusCollectState(_BoosterChorus, false);
	}



	public static void sendSFXLeaf()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_LEAF, Vector3.zero);
	}

	//Collect single CHirpee
	public static void sendSFXHappee()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_HAPPEE, Vector3.zero);
		// Example with _LevelID 6, music at 0.5 and the bonus armed at 0.1: music becomes
		// 0.5+0.05+0.1 = 0.65. Chorus then gets only +0.5, because the bonus was used up by the
		// first call.
		_BoosterChange = 0.05f;
		_BoosterChorus = 0.5f;
		setMusicCollectState(_BoosterChange, false);
		setChorusCollectState(_BoosterChorus, false);
	}
	//Collect HappeeTap
	public static void sendSFXHappeeTap()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_HAPPEE_TAP, Vector3.zero);
	}

	//Collect GrumpeeTap
	public static void sendSFXGrumpeeTap()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_GRUMPEE_TAP, Vector3.zero);
	}

	//Collect Sleepee->Flower
	public static void sendSFXSleepee()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_SLEEPEE, Vector3.zero);
	}

	//Refill Birds
	public static void sendSFXRefillChirpies()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_REFILL, Vector3.zero);
	}

	public static void sendSFXSuperifyMonsters()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        // Adds 0.5 to the music state only; the chorus state is left alone.
        _CollectSuccessChange = 0.5f;
		setMusicCollectState(_CollectSuccessChange, false);
		playOneShot(ID_SFX_SUPERIFY_MONSTERS, Vector3.zero);
	}

	public static void sendSFXRefillBounce()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_REFILL_BOUNCE, Vector3.zero);
		
	}

	public static void sendSFXPurchase()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_PURCHASE_SUCCESS, Vector3.zero);
	}

	public static void sendSFXGrandFinale()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_GRAND_FINALE, Vector3.zero);
    }

	public static void sendSFXBoosterMaracas()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        // Maracas and trumpet set both booster values but apply only the music step. The 0.7
        // chorus value is left for a later sendSFXIceCrack to use.
        _BoosterChange = 0.2f;
		_BoosterChorus = 0.7f;
		playOneShot(ID_SFX_CONSUMABLE_MARACAS, Vector3.zero);
		setMusicCollectState(_BoosterChange, false);
	}

	public static void sendSFXBoosterTrumpet()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        _BoosterChange = 0.2f;
		_BoosterChorus = 0.7f;
		playOneShot(ID_SFX_CONSUMABLE_TRUMPET, Vector3.zero);
		setMusicCollectState(_BoosterChange, false);
	}

	public static void sendSFXBoosterHarp()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_CONSUMABLE_HARP, Vector3.zero);
		_BoosterChange = 0.2f;
		_BoosterChorus = 0.7f;
		setMusicCollectState(_BoosterChange, false);
		setChorusCollectState(_BoosterChorus, false);
	}

	public static void sendSFXBoosterDrums()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_CONSUMABLE_DRUMS, Vector3.zero);
		_BoosterChange = 0.2f;
		_BoosterChorus = 0.7f;
		setMusicCollectState(_BoosterChange, false);
		setChorusCollectState(_BoosterChorus, false);
	}

	public static void sendSFXBoosterTriangle()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_CONSUMABLE_TRIANGLE, Vector3.zero);
		_BoosterChange = 0.2f;
		_BoosterChorus = 0.7f;
		setMusicCollectState(_BoosterChange, false);
		setChorusCollectState(_BoosterChorus, false);
	}

	public static void sendSFXBoosterThreeMoves()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_CONSUMABLE_MOVES, Vector3.zero);
		_BoosterChange = 0.2f;
		_BoosterChorus = 0.7f; 
		setMusicCollectState(_BoosterChange, false);
		setChorusCollectState(_BoosterChorus, false);
	}

	public static void sendSFXGiveFleas()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_GIVE_FLEAS, Vector3.zero);
	}

	public static void sendSFXRemoveFleas()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_REMOVE_FLEAS, Vector3.zero);
	}

	public static void sendSFXCollectSwoosh()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_COLLECT_SWOOSH, Vector3.zero);
    
		// Over 12 turns left or more than 12 total turns picks the small steps, and under 6 turns
		// left picks the larger ones.
		if (_sendLevelTurnsLeft > 12.0f || _totalTurns > 12f)
		{
			_CollectSuccessChange = 0.05f;
			_CollectChorusSuccess = 0.05f;
		}
		else if(_sendLevelTurnsLeft < 6.0f)
		{
			_CollectSuccessChange = 0.3f;
			_CollectChorusSuccess = 0.4f;
		}

        // The values passed on are always 0.1 for music and 0.05 for chorus, because they are
        // assigned here just before the two setter calls.
        _CollectSuccessChange = CHORUS_BONUS_VALUE;
		_CollectChorusSuccess = 0.05f;
		setMusicCollectState(_CollectSuccessChange, false);
		setChorusCollectState(_CollectChorusSuccess, false);
	}

	public static void sendSFXChirpeeRemoved()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_CHIRPEE_REMOVE, Vector3.zero);

		// Removal steps are negative, so the chorus bonus is never used here, since it only
		// applies to positive values.
		_CollectWrongChange = -0.05f;

		// _ChirpeeAmount is the amount from the last sendMelodyBang. At 8 both steps are -0.05; at
		// 3 with 4 turns left they are -0.03 music and -0.1 chorus; otherwise -0.05 music and
		// -0.04 chorus.
		if(_ChirpeeAmount > 7.0f)
		{
			_CollectChorusWrong = -0.05f;
			_CollectWrongChange = -0.05f;
		}
		else if (_sendLevelTurnsLeft < 6.0f)
		{
			_CollectChorusWrong = -0.1f;
			_CollectWrongChange = -0.03f;
		}
		else
		{
			_CollectChorusWrong = -0.04f;
		}

		setMusicCollectState(_CollectWrongChange, false);
		setChorusCollectState(_CollectChorusWrong, false);
    }

    public static void sendLevelProgress(float value)
    {
        if (_DebugAudioDisabled)
        {
            return;
        }
        // Needs MSX_LevelProgression to be fetched, which loadInGameMusic does during Awake.
        MSX_LevelProgression.setValue(value);
        Debug.Log("Setting LevelProgression to: " + value);
    }

    public static void sendTotalTurns(float turns)
    {

        if (_DebugAudioDisabled)
        {
            return;
        }
        _totalTurns = turns;
    }

    /// <summary>
    /// Override replaces the running value without clamping; otherwise the value is added, clamped
    /// to 0.5–3 and written to GameState. Example: state 2.9 plus 0.5 gives 3.4, which clamps to 3.
    /// Nothing happens at all unless _LevelID is above 5.
    /// </summary>
    public static void setMusicCollectState(float value, bool isOverride = false)
    {

        if (_DebugAudioDisabled)
        {
            return;
        }
        //safeguard against superfinale
        if (_LevelID > 5.0f)
        {
            if (isOverride)
            {
                _CurrentMusicCollectState = value;
                MSX_GameState.setValue(_CurrentMusicCollectState);
            }
            else
            {
                // Only a positive change takes the bonus. Because the bonus is zeroed here, a
                // setChorusCollectState call that follows gets none.
                if (value > 0 && _ChorusBonus > 0.0f)
                {
                    value += _ChorusBonus;
                    _ChorusBonus = 0f; //sets it to 0 again so updating the state only affects once
                }

                _CurrentMusicCollectState = Mathf.Clamp(_CurrentMusicCollectState + value, _CollectMinValue, _CollectMaxValue);
                MSX_GameState.setValue(_CurrentMusicCollectState);
                UnityEngine.Debug.Log("Current music collect state is:" + _CurrentMusicCollectState);
            }
        }

    }

    /// <summary>
    /// Same add-clamp-write pattern as the music state, with a range of 0 to 1.5 and no _LevelID
    /// gate; an override writes the value as given.
    /// </summary>
    public static void setChorusCollectState(float value, bool isOverride = false)
    {

        if (_DebugAudioDisabled)
        {
            return;
        }

        if (isOverride)
        {
            _CurrentChorusCollectState = value;
            MSX_ChorusOn.setValue(_CurrentChorusCollectState);
        }
        else
        {

            //double, see above
            if (value > 0 && _ChorusBonus > 0.0f)
            {
                value += _ChorusBonus;
                _ChorusBonus = 0.0f;
            }

            // Example: chorus at 0.8 plus sendSFXChorus's 1.0 gives 1.8, which clamps to 1.5; a
            // removal step of -0.1 from 0.05 clamps to 0.
            _CurrentChorusCollectState = Mathf.Clamp(_CurrentChorusCollectState + value, _ChorusMinValue, _ChorusMaxValue);
            MSX_ChorusOn.setValue(_CurrentChorusCollectState);
        }


        UnityEngine.Debug.Log("_CurrentChorusCollectState is: " + _CurrentChorusCollectState);
    }

    public static void sendGameStateChange(float value)
    {

        if (_DebugAudioDisabled)
        {
            return;
        }
    }

	/// <summary>
	/// Writes the raw id to the music's LevelID parameter, which a later loadInGameMusic overwrites
	/// with the world index. Then it walks the worlds from last to first and stops at the first one
	/// whose LevelIdStart is at or below the current level.
	/// </summary>
	public static void sendLevelID(float id)
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        UnityEngine.Debug.Log("Setting Level ID to:"+id);
		MSX_AreaID.setValue(id);
		_LevelID = id;
        _AreaID = Config.Instance.WorldsManager.All.Count;
        // Example: worlds starting at 1, 21 and 41, and level 30. Index 2 is skipped because 41 >
        // 30, and index 1 matches, so _AreaID is 1. If no world matches, the loop ends at -1.
        while ((--_AreaID) >= 0)
        {
            if (Config.Instance.WorldsManager.All[_AreaID].LevelIdStart <= GameManager.instance.currentLevel.levelId)
            {
                break;
            }
        }
	}

	/// <summary>
	/// The type is one of the single colour flags 1, 2, 4, 8 or 16; any other value, a combined one
	/// included, plays nothing but still records the amount. Nothing here runs when SFX is off,
	/// including the chorus update.
	/// </summary>
	public static void sendMelodyBang(int type, float amount)
	{
        if (_DebugAudioDisabled || !GameSettings.SFXOn)
        {
            return;
        }
        //GREEN // 1
        if (type == 1)
		{
			// Chains longer than 5 add GameConnect._ChorusCollected to the chorus state, plus the
			// bonus if it is armed and the value is positive.
			if (amount > 5) 
			{
				setChorusCollectState(GameConnect._ChorusCollected, false);
                UnityEngine.Debug.Log("setting chorus collect");
			}

			// The chain length goes to the colour's own intensity parameter.
			playOneShot(ID_SFX_CHIRPEE_GREEN, Vector3.one, 1.0f, "GreenIntensity", amount);
		}
		//RED // 2
		if (type == 2)
		{
			if (amount > 5)
			{
				setChorusCollectState(GameConnect._ChorusCollected, false);
				UnityEngine.Debug.Log("setting chorus collect");
			}

			playOneShot(ID_SFX_CHIRPEE_RED, Vector3.one, 1.0f, "RedIntensity", amount);
		}
		//PURPLE // 4
		if (type == 4)
		{
			if (amount > 5)
			{
				setChorusCollectState(GameConnect._ChorusCollected, false);
				UnityEngine.Debug.Log("setting chorus collect");
			}

			playOneShot(ID_SFX_CHIRPEE_PURPLE, Vector3.one, 1.0f, "PurpleIntensity", amount);
		}
		//BLUE // 8
		if (type == 8)
		{
			if (amount > 5)
			{
				setChorusCollectState(GameConnect._ChorusCollected, false);
				UnityEngine.Debug.Log("setting chorus collect");
			}

			playOneShot(ID_SFX_CHIRPEE_BLUE, Vector3.one, 1.0f, "BlueIntensity", amount);
		}
		//YELLOW // 16
		if (type == 16)
		{
			if (amount > 5)
			{
				setChorusCollectState(GameConnect._ChorusCollected, false);
				UnityEngine.Debug.Log("setting chorus collect");
			}

			playOneShot(ID_SFX_CHIRPEE_YELLOW, Vector3.one, 1.0f, "YellowIntensity", amount);
		}
		// Kept for sendSFXChirpeeRemoved, which picks smaller penalties when this is above 7.
		_ChirpeeAmount = amount;
		Debug.Log("Chirpee amount is:"+_ChirpeeAmount);
	}

	public static void sendBossTrigger(string type)
	{

        // Unknown strings play nothing, and "low_health" reuses the damaged sound.
        switch (type)
        {

            //New for Boss mode
            case "idle":
                playOneShot(ID_SFX_BOSS_IDLE, Vector3.zero);
                break;
            case "damaged":
                playOneShot(ID_SFX_BOSS_DAMAGED, Vector3.zero);
                break;
            case "win":
                playOneShot(ID_SFX_BOSS_WON_PLAYER_LOST, Vector3.zero);
                break;
            case "defeat":
                playOneShot(ID_SFX_BOSS_BOSS_DEFEAT, Vector3.zero);
                break;
            case "attack":
                playOneShot(ID_SFX_BOSS_BOSS_ATTACK, Vector3.zero);
                break;
            case "low_health":
                playOneShot(ID_SFX_BOSS_DAMAGED, Vector3.zero);
                break;
            case "selection":
                playOneShot(ID_SFX_BOSS_BOSS_SELECTION, Vector3.zero);
                break;

            default:
                break;
        }
                
	}

	public static void sendSFXChorus()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_CHORUS, Vector3.zero);
		// Chorus jumps by 1.0, plus the bonus if armed, and is clamped at 1.5; the music state is
		// left unchanged.
		_BoosterChorus = 1.0f;

		setChorusCollectState(_BoosterChorus, false);
    }

    public static void sendBangDrawAddPlayer(int step)
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        float _CollectChange = step;
    }

	public static void sendPopupVisible(bool popupVisible)
	{
        if (_DebugAudioDisabled)
        {
            return;
        }

        // Only plays the open or close sound; the PopupVisible parameters fetched by the load
        // methods are not written here.
        if (popupVisible)
        {
            playOneShot(ID_SFX_POPUP_OPEN, Vector3.zero);
        }
        else
        {
            playOneShot(ID_SFX_POPUP_CLOSE, Vector3.zero);
        }
    }

	public static void sendSFXGrumpeeBoss()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_GRUMPEE_BOSS, Vector3.zero);
	}

	public static void sendSFXGrumpeeBossDefeat()
	{
        if (_DebugAudioDisabled)
        {
            return;
        }
        playOneShot(ID_SFX_GRUMPEE_BOSS_DIE, Vector3.zero);
	}

	//Sound Helper functions

	public static void playOneShot(string path, Vector3 position)
	{
		// Full volume is 1.0.
		playOneShot(path, position, 1.0f);
	}


	/// <summary>
	/// Silent when SFX is off. A path with no event logs a warning and returns. Otherwise the
	/// instance is positioned, given its volume, started and released at once, so FMOD frees it
	/// when it finishes and no handle is kept.
	/// </summary>
	public static void playOneShot(string path, Vector3 position, float volume)
	{
        if (GameSettings.SFXOn)
        {
            FMOD.Studio.EventInstance instance = FMOD_StudioSystem.instance.GetEvent(path);
            if (instance == null)
            {
                FMOD.Studio.UnityUtil.LogWarning("playOneShot coudn't find event: \"" + path + "\"");
                return;
            }

            FMOD.Studio.ATTRIBUTES_3D attributes = FMOD.Studio.UnityUtil.to3DAttributes(position);

            FMOD.Studio.UnityUtil.ERRCHECK(instance.set3DAttributes(attributes));
            FMOD.Studio.UnityUtil.ERRCHECK(instance.setVolume(volume));
            FMOD.Studio.UnityUtil.ERRCHECK(instance.start());
            FMOD.Studio.UnityUtil.ERRCHECK(instance.release());
        }
	}


	/// <summary>
	/// Same as the plain overload, but it first sets one named parameter, such as an intensity or a
	/// map character id, so the event starts with that value.
	/// </summary>
	public static void playOneShot(string path, Vector3 position, float volume, string param, float val)
	{
        if (GameSettings.SFXOn)
        {
            FMOD.Studio.EventInstance instance = FMOD_StudioSystem.instance.GetEvent(path);

            if (instance == null)
            {
                FMOD.Studio.UnityUtil.LogWarning("playOneShot coudn't find event: \"" + path + "\"");
                return;
            }

            FMOD.Studio.ParameterInstance pInstance;
            instance.getParameter(param, out pInstance);
            pInstance.setValue(val);

            FMOD.Studio.ATTRIBUTES_3D attributes = FMOD.Studio.UnityUtil.to3DAttributes(position);

            FMOD.Studio.UnityUtil.ERRCHECK(instance.set3DAttributes(attributes));
            FMOD.Studio.UnityUtil.ERRCHECK(instance.setVolume(volume));
            FMOD.Studio.UnityUtil.ERRCHECK(instance.start());
            FMOD.Studio.UnityUtil.ERRCHECK(instance.release());
        }
    }

	/// <summary>
	/// Any error from getPlaybackState, such as an invalid handle, is reported as STOPPED, so
	/// callers can treat a failed query as not playing.
	/// </summary>
	public static FMOD.Studio.PLAYBACK_STATE state(FMOD.Studio.EventInstance instance)
	{
		FMOD.Studio.PLAYBACK_STATE state;
		if (instance.getPlaybackState(out state) != FMOD.RESULT.OK)
		{
			return FMOD.Studio.PLAYBACK_STATE.STOPPED;
		}
		return state;
	}

}
