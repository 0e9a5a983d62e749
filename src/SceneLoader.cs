/*
 * Runs scene changes behind an optional full-screen splash texture. loadScene decides whether to
 * draw the splash, and loadSceneInternal fades it in. fadedInReady then starts an asynchronous
 * load, and Update activates the scene once progress passes 0.8. OnLevelWasLoaded raises a flag,
 * and Update calls hideLoading once no registered scene asset is pending; that fades out and
 * deactivates this object. Most state is static and reached through the single instance set in
 * Awake, which must exist before loadScene is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SceneLoader : MonoBehaviour
{

    protected const string FADE_SPINNER_SPRITE_NAME = "loading_01";
    protected const float FADE_IN_DURATION = 0.1f;
    protected const float FADE_OUT_DURATION = 0.1f;
    protected const float FADE_OUT_FIRST_TIME_DURATION = 1.0f;
    protected static string _LoadingImageName = "splash/splash_screen768x1024";
    private static bool _WasLandscape;
    private static readonly Vector3 DARKEN_PCT = Vector3.one;
    private const float UPDATE_INTERVAL = 1.5f;
    private static string _LevelToLoad;
    private static AsyncOperation _AsyncLoadingOperation = null;
    private static SceneLoader _Instance;
    private static bool _FirstTime = true;
    private static bool _FadeActive = false;
    private static bool _DrawLoadingScreen = false;
    private static bool _isLoading = false;
    private static bool _OnLevelWasLoaded = false;
    private float _Alpha;
    private Tweener _FadeTween;
    private static Rect _TextureSize;

    private Dictionary<string, bool> _LoadingConfig;

    private static Texture2D _Texture;

    /// <summary>
    /// While set, this holds back hideLoading after the level loads until every name in
    /// SceneLoadingAssets has reported done.
    /// </summary>
    private static bool _DynamicSceneAssetBlock = false;
    private static List<string> SceneLoadingAssets = new List<string>();

    private static bool _ActualLoadingImageLoaded = false;

    public static bool fadeActive
    {
        get
        {
            return _FadeActive;
        }
    }

    public Dictionary<string, bool> loadingConfig
    {
        get
        {
            return _LoadingConfig;
        }
    }

    public static SceneLoader instance
    {
        get
        {
            return _Instance;
        }
    }

    public static bool loading
    {
        get
        {
            return _isLoading;
        }
    }

    public static void loadScene(string name, bool contains_dynamic_assets = false)
    {


        setupDeviceSpecificFadeSprite();
        _DynamicSceneAssetBlock = contains_dynamic_assets;

        _DrawLoadingScreen = true;
        // The key is the current scene name followed by the target, so going from Map to GameMode
        // looks up "MapGameMode". TryGetValue writes false when the key is missing, which
        // overrides the true set just before.
        instance.loadingConfig.TryGetValue(Application.loadedLevelName + name, out _DrawLoadingScreen);
        // The first load always draws the splash.
        _DrawLoadingScreen = _FirstTime || _DrawLoadingScreen;
        if (_DrawLoadingScreen)
        {
            // The screen is held in portrait while the splash shows, and fadedOutReady restores
            // auto rotation.
            Screen.orientation = ScreenOrientation.Portrait;
        }
        GeneralManager.instance.storeTopPanel();
        instance.loadSceneInternal(name);
    }

    public static void addSceneAsset(EventDispatcher eventDispatcher)
    {
        eventDispatcher.addEventListener("SceneAssetDone", sceneAssetDone);
        // Assets are tracked by GameObject name, and List.Remove drops one entry per completion,
        // so two assets sharing a name each need their own done event.
        SceneLoadingAssets.Add(eventDispatcher.name);
        Debug.Log("Added Scene Asset: " + eventDispatcher.name);
    }

    public static void sceneAssetDone(IBaseEvent baseEvent)
    {
        EventDispatcher taget = baseEvent.target.GetComponent<EventDispatcher>();

        Debug.Log("Competed Scene Asset: " + taget.name);
        SceneLoadingAssets.Remove(taget.name);
        taget = null;

        // An empty list releases the block only while the block is set, and the list is replaced
        // with a fresh one at that point.
        if (_DynamicSceneAssetBlock)
        {
            if (SceneLoadingAssets.Count <= 0)
            {
                _DynamicSceneAssetBlock = false;
                SceneLoadingAssets = new List<string>();
            }
        }
    }

    private void Awake()
    {
        _Instance = this;

        _LoadingConfig = new Dictionary<string, bool>();
        _LoadingConfig.Add("MapMap", true);
        _LoadingConfig.Add("MapGameMode", false);
        _LoadingConfig.Add("GameModeMap", false);

        // Starting with the opposite of the current orientation makes the next
        // setupDeviceSpecificFadeSprite call load the texture, which the sizing below needs.
        _WasLandscape = !ScreenSizer.isLandscape;
        setupDeviceSpecificFadeSprite();
        Debug.Log("iPhone.generation specific FadeSpriteName: " + _LoadingImageName);

        float resolutionFactor = 0.0f;
        float soughtWidth = 0.0f;
        float soughtX = 0.0f;
        {
            // Scales the texture to the screen height and centres it horizontally. A 768x1024
            // texture on a 1080x1920 screen scales by 1.875 to 1440 wide at x = -180, so the sides
            // are cropped.
            soughtWidth = Screen.width;
            resolutionFactor = ((float)Screen.height / _Texture.height);
            soughtWidth = _Texture.width * resolutionFactor;
            soughtX = (Screen.width - (_Texture.width * resolutionFactor)) * 0.5f;
        }
        _TextureSize = new Rect(soughtX, 0, soughtWidth, Screen.height);
        DontDestroyOnLoad(this);
    }

    private void OnGUI()
    {
        // The rect is recomputed every frame so it follows orientation or resolution changes, and
        // _Alpha from the fade tween sets the opacity.
        if (_DrawLoadingScreen)
        {
            float soughtWidth = Screen.width;
            float resolutionFactor = 0.0f;
            float nextX = 0.0f;
            {
                resolutionFactor = ((float)Screen.height / _Texture.height);
                soughtWidth = _Texture.width * resolutionFactor;
                nextX = (Screen.width - (_Texture.width * resolutionFactor)) * 0.5f;
            }
            _TextureSize.x = nextX;
            _TextureSize.width = soughtWidth;
            _TextureSize.height = Screen.height;
            GUI.color = new Color(1f, 1f, 1f, _Alpha);
            GUI.DrawTexture(_TextureSize, _Texture);
            GUI.color = Color.white;
        }
    }

    private void OnLevelWasLoaded(int level)
    {
        //renable the native dialogs if they were disabled
        FacebookConnectHandler.resetNativeDialogFlag();
        //clean up the popUps
        PopupManager.instance.clearOnLevelChange();
        // Only raises a flag. The fade-out is started from Update so that it can wait for dynamic
        // scene assets.
        _OnLevelWasLoaded = true;
        //clean up the GM
        GeneralManager.instance.levelLoaded(false);
    }

    private void Update()
    {
        // Runs every frame so the splash texture is reloaded whenever the orientation changes.
        setupDeviceSpecificFadeSprite();
        if (_FadeTween != null)
        {
            if (_FadeTween.animating)
            {
                _FadeTween.update();
                // Only the x component of the tween carries the alpha.
                _Alpha = _FadeTween.progression.x;
            }
        }

        if (_AsyncLoadingOperation != null)
        {
            // Scene activation stays off until progress passes 0.8. Then the scene is allowed to
            // switch once and the operation is dropped. A load held back this way stops reporting
            // progress at 0.9.
            if (_AsyncLoadingOperation.progress > 0.8f && _isLoading)
            {
                _AsyncLoadingOperation.allowSceneActivation = true;
                _isLoading = false;
                _AsyncLoadingOperation = null;
                if (_FirstTime)
                {
                    hideLoadingInternal();
                }
            }
            else
            {
                _AsyncLoadingOperation.allowSceneActivation = false;
            }
        }

        // Hiding waits for both the level-loaded flag and the release of the dynamic asset block,
        // in whichever order they arrive.
        if (_OnLevelWasLoaded && !_DynamicSceneAssetBlock)
        {
            _OnLevelWasLoaded = false;
            hideLoading();
        }
    }

    public void showLoadingInternal()
    {
        // After the first load, the splash fades in over FADE_IN_DURATION, or the load starts at
        // once when no splash is drawn. On the first load the splash appears at full opacity and
        // loading begins immediately.
        if (!_FirstTime)
        {
            if (_DrawLoadingScreen)
            {
                _Alpha = 0;
                _FadeTween = new Tweener();
                _FadeTween.easeFromTo(Vector3.zero, DARKEN_PCT, FADE_IN_DURATION, Easing.Linear, fadedInReady);
                _FadeActive = true;
            }
            else
            {
                fadedInReady();
            }
        }
        else
        {
            _Alpha = 1f;
            fadedInReady();

        }
        _isLoading = true;
    }

    public void hideLoadingInternal()
    {
        if (_DrawLoadingScreen)
        {
            _FadeTween = new Tweener();

            // The fade-out starts from the current alpha, so an interrupted fade-in does not jump.
            Vector3 fromAlpha = DARKEN_PCT;
            fromAlpha.x = _Alpha;
            if (_FirstTime)
            {
                _FadeTween.easeFromTo(fromAlpha, Vector3.zero, FADE_OUT_FIRST_TIME_DURATION, Easing.Linear, fadedOutReady);
            }
            else
            {
                _FadeTween.easeFromTo(fromAlpha, Vector3.zero, FADE_OUT_DURATION, Easing.Linear, fadedOutReady);
            }


        }
        else
        {
            fadedOutReady();
        }

    }

    private void fadedOutReady()
    {
        // Deactivating the object stops Update and OnGUI until loadSceneInternal turns it on
        // again.
        gameObject.SetActive(false);
        GeneralManager.instance.levelLoaded(true);
        _FadeActive = false;
        // The texture named by _LoadingImageName is loaded again once, after the first fade-out.
        if (!_ActualLoadingImageLoaded)
        {
            _Texture = Resources.Load<Texture2D>(_LoadingImageName);
            _ActualLoadingImageLoaded = true;
        }
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    private void fadedInReady()
    {

        loadLevel();
    }


    public void loadLevel()
    {
        TutorialManager.clean();
        _isLoading = true;
        StartCoroutine(StartLoadingAsync());
        // _FirstTime is cleared as soon as the first load starts.
        _FirstTime = false;
    }

    IEnumerator StartLoadingAsync()
    {
        _AsyncLoadingOperation = Application.LoadLevelAsync(_LevelToLoad);
        yield return _AsyncLoadingOperation;
    }

    public void loadSceneInternal(string name)
    {
        // A null or empty name is only logged, and the current scene stays as it is.
        if (name != null && name != string.Empty)
        {
            gameObject.SetActive(true);
            PopupManager.instance.closeAllPopupsImmediate();
            System.GC.Collect();
            _LevelToLoad = name;
            // Clears any earlier loaded flag so that a stale one cannot hide the splash before
            // this load finishes.
            _OnLevelWasLoaded = false;
            showLoadingInternal();
        }
        else
        {
            Debug.LogError("Utils could not load level NULL or empty string value: " + name);
        }
    }


    private static void setupDeviceSpecificFadeSprite()
    {
        
        // Reloads only when the orientation differs from the last one seen, and both orientations
        // load the same resource.
        if (_WasLandscape != ScreenSizer.isLandscape)
        {
            _LoadingImageName = "splash/splash_screen640x960_android";
            _Texture = Resources.Load<Texture2D>(_LoadingImageName);

            _WasLandscape = ScreenSizer.isLandscape;
        }
    }

    public static void hideLoading()
    {
        instance.hideLoadingInternal();
    }

    public static void reloadScene()
    {
        // Reloads the current scene without the dynamic asset block.
        loadScene(Application.loadedLevelName, false);
    }
}
