using UnityEngine;
using System;

using com.valnoza;
using com.valnoza.config.generated;
using com.valnoza.services;
using com.valnoza.services.account;

public class GameManager : MonoBehaviour
{
    private static GameManager _Instance;
    
    private GameConnect _CurrentGame;
    private Level _CurrentLevel;

    public bool isHeartManagerInitialized = false;

    public bool DEBUG_DISABLE_AUDIO;
			
	private TouchManager _ToucherMgr;
		
	// debugging
	// used to determine if the special tile objective is not satisfied while a color tile objective is active
	// if so; remove at least one color tile objective because this could result in an infinite loop because there are no more color tiles to be spawned
	public int _ColorTileObjectivesActive = 0;
	public int _SpecialTileObjectivesNotSatisfied = 0;
	public int _SpecialTileObjectivesNeeded = 0;
	public void doWinCheat()
	{
		game.doWinCheat();
	}
    void Awake()
    {
        if (_Instance == null)
        {
            _Instance = this;
        }

        if (DEBUG_DISABLE_AUDIO)
        {
            AudioSource source = GameObject.Find("MainCamera").GetComponent<AudioSource>();
            source.volume = 0;
        }


        setLevel(GeneralManager.instance.levelIDToStart);
    }

    void Start()
    {
        /*INITIATE GAME + TILE-POOL!!*/
		createAndStartGame();
    }

    public void createAndStartGame()
    {
        if (_CurrentGame == null)
        {
			//Entering
            _CurrentGame = new GameConnect();
        }
        else
        {
            _CurrentGame.init(false);
        }

        TilePool.Instance.setLevel(currentLevel);
        if (TilePool.Instance.isReadyForLevel())
        {
            startGameMode();
        }
        else
        {
            TilePool.Instance.grow();
        }
		
		/* This shouldnt be here :D */
		GameScoreManager.gameStarted(_CurrentLevel);
		
		/*Splitted code, shouldnt be here, but split for initializing consumables after main init happened.*/
		_CurrentGame.initGameUI();
    }

    public void startAnotherSession()
    {
        resetBeforeReplay();
   
            setLevel(GeneralManager.instance.levelIDToStart);
            createAndStartGame();
			PopupManager.instance.closePopupsExcept<PreGamePopup>();
    }

    private void OnApplicationFocus(bool focusStatus)
	{
		if(_CurrentGame != null)
		{
			_CurrentGame.onFocus(focusStatus);
		}
    }

    private void OnApplicationPause(bool pauseStatus)
	{
		if(_CurrentGame != null)
		{
			_CurrentGame.onFocus(!pauseStatus);
		}
    }

    #region members
    public GameConnect game
    {
        get
        {
            return _CurrentGame;
        }
    }

    public Level currentLevel
    {
        get
        {
            return _CurrentLevel;
        }
    }

    public static GameManager instance
    {
        get
        {
            return _Instance;
        }
    }
    #endregion

    #region local methods

    public void setLevel(int levelId)
    {
        _CurrentLevel = GeneralManager.loadTiledLevel(levelId);
    }

    public void startGameMode()
    {
		System.GC.Collect();
		
		//NOTIFIER
		PostGamePopup._BackToGameAfterProgression = false;
		
		//remove HUD
		GeneralManager.instance.dispatch(new BaseEvent("HideTopBar"));
		
		AudioManager.sendStopInGameMusic();
		
		if(_ToucherMgr == null)
		{
			_ToucherMgr = GetComponent<TouchManager>();
			
		}
		_CurrentGame.lateInit();
		
		AudioManager.sendTotalTurns(_CurrentLevel.turnsAllowed);
		AudioManager.sendLevelID(_CurrentLevel.levelId+1);
		AudioManager.sendStartInGameMusic();
		
		_ToucherMgr.setGame(_CurrentGame);
    }

    #endregion

    #region update and super shit that shouldnt be here as well
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Y))
        {
            GeneralManager.loadTiledLevel(1);
        }


        if (_CurrentGame != null && _CurrentGame.initialized)
        {
            _CurrentGame.update();
        }
		else if (TilePool.Instance.grow())
		{
            startGameMode();
			_CurrentGame.update();
		}
		
		//just a flag for debugging - contentpackages unlocked
		if(Input.GetKeyUp(KeyCode.M))
		{
			GeneralManager.lastCompletedLevelID = 39;
		}
		
    }
    #endregion

    #region private methods
    
    private void resetBeforeReplay()
    {
        AudioManager.sendStopInGameMusic();
		GameScoreManager.Reset();
        instance.game.reset();

        AudioManager.sendStartInGameMusic();
    }
	
	// HACK - the actual destroying gets done by the TilePool, even when RE-INIT TilePool(can be more than 18000 !!!)
	public static void backToMenu()
	{
		GeneralManager.instance.removeEventListenerByType("TileCollect");
		instance.game.clean();
		
#if UNITY_EDITOR
#else
		if(GeneralManager.isBuildAndroidChina() == false)
		{
			Upsight.sendContentRequest("back_to_map", true, true);
		}
#endif
		AudioManager.sendStartMapMusic();
		CollectTileAnimator.resetAll();
		GameScoreManager.Reset();
		_Instance = null;
		TilePool.Instance.clean();
		
		SceneLoader.loadScene("Map", false);
	}
	#endregion
}
