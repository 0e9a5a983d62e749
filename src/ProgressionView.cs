/*
 * Builds and runs a vertically scrolling level-select map. It creates one tile prefab per map
 * config entry and swaps the placeholder children named "Button<n>" and "RoadBlock<n>" for live
 * level and roadblock buttons. It centres the camera on the player's next level and switches tiles
 * on or off by their distance from the camera. doAdjustScreen runs from Awake, and again from
 * LateUpdate when _UpdatesToAspect counts down to zero. It rebuilds the layout in a fixed order:
 * scale, tiles, scroll limits, unlocked levels and roadblocks, then friend avatars. Static fields
 * keep the camera position and the last avatar level across scene loads, so the avatar can walk
 * from the previous level to the new one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using SimpleJSON;

public class ProgressionView : ViewBase
{
    /// <summary>
    /// Child-name prefixes searched inside each tile prefab or in the scene; the number is
    /// appended, e.g. "Button7", "RoadBlock0", "LockedFog0".
    /// </summary>
    public const string BUTTON = "Button";
    public const string ROADBLOCK = "RoadBlock";
    public const string RB_FOG = "LockedFog";
    public const string RB_FOG_ITEMS = "LockedItems";
    /// <summary>
    /// Resources paths; MAP_VIEW_PREFIX gets the 1-based tile number appended, e.g.
    /// "Prefabs/MapView1".
    /// </summary>
    public const string LEVEL_BUTTON_PREFAB = "Prefabs/LevelButton";
    public const string LEVEL_ROADBLOCK_PREFAB = "Prefabs/RoadBlockButton";
    public const string FACEBOOK_MAP_USER_PREFAB = "Prefabs/FacebookMapUser";
    public const string MAP_VIEW_PREFIX = "Prefabs/MapView";
    /// <summary>
    /// Upper bound on the roadblock search index, checked by limitLoop and again after the loop in
    /// extractButtonsFromMApPrefab.
    /// </summary>
    private const int LOOP_MAX = 500;
    private const float ROADBLOCK_DEFAULT_TIME = 180.0f; // 3 hours in MINUTES!

    /// <summary>
    /// Sentinel meaning no avatar level has been recorded yet; when it is found, the avatar is
    /// placed directly with no walk animation.
    /// </summary>
    private const int LAST_FB_IMAGE_PROGRESS_NOT_INITED = -100;
    /// <summary>
    /// Static so they survive a scene reload; each holds the clamped button index where the avatar
    /// was last placed. The FB value is used when friend data is present, the Girl value when it is
    /// not.
    /// </summary>
    private static int _SLastFBImageProgress = LAST_FB_IMAGE_PROGRESS_NOT_INITED;
    private static int _SLastGirlImageProgress = LAST_FB_IMAGE_PROGRESS_NOT_INITED;

    /// <summary>
    /// One config entry per map tile; its count sets how many tiles are built and the top scroll
    /// limit.
    /// </summary>
    private List<com.valnoza.config.generated.MapViewsEntry> _MapImageEntryList;
    /// <summary>
    /// Index equals the zero-based level id; the button at index i shows the text i+1.
    /// </summary>
    private List<LevelButton> _ButtonList;
    /// <summary>
    /// Tiles in build order; index 0 is the tile loaded from MapView1.
    /// </summary>
    private List<MapBGImageSetter> _BGList;
    /// <summary>
    /// Indexed by a roadblock config entry's Order, which must match the number in the
    /// RoadBlock&lt;n&gt; child name.
    /// </summary>
    public List<RoadBlockButton> _RoadBlockList;
    /// <summary>
    /// The roadblock that is active right now, or null; set by setupExistingRoadBlocks and
    /// refreshed by roadBlockMessage.
    /// </summary>
    public RoadBlockButton _RoadBlockButton;
    /// <summary>
    /// Button that plays the unlock animation; cleared once its update() returns true.
    /// </summary>
    private LevelButton _AnimatedButton;
    private SettingsButtonMap _SettingsButton;
    private Camera _Camera;
    /// <summary>
    /// Object hit when the touch began; a tap counts only if the touch ends on this same object.
    /// </summary>
    private GameObject _TouchStart;
    private RaycastHit[] _RaycastHit;
    private GameObject _ScrollView;
    private UIPanel _StaticPanel;
    private Vector2 _LastMousePos = Vector2.zero;

    /// <summary>
    /// Map area 1 to 5 derived from the scroll height in Update; 0 until the first band is entered.
    /// </summary>
    private int _VisibleMapPosition = 0;

    public int visibleMapPosition
    {
        set
        {
            _VisibleMapPosition = value;
        }
    }

    /// <summary>
    /// Its scale is zeroed while a popup is open so dragging is frozen, and set to Vector2.up
    /// otherwise so only vertical dragging works.
    /// </summary>
    public UIDraggableCamera _DragCam;

    private UILabel _ComingSoonLabel;
    /// <summary>
    /// Path points for the player avatar's walk; _WaypointPrc is the 0 to 1 progress along them.
    /// </summary>
    private Vector3[] _PlayerFBImageWaypoits;
    private Transform _PlayerButton;
    private float _WaypointPrc;

    private bool _MapConstructed;
    /// <summary>
    /// One tile's height after scaling by widthScale.
    /// </summary>
    private int _MapImageHeightProportional;
    /// <summary>
    /// Lowest allowed camera local y; capScroll clamps to it.
    /// </summary>
    private int _MapImageStartOffset;
    /// <summary>
    /// Highest allowed camera local position, computed in constructMap.
    /// </summary>
    private Vector2 _MapLimitTop;
    /// <summary>
    /// Cached camera y so updateVisibility skips work on frames when the camera has not moved.
    /// </summary>
    private float _LastCamY = 0;
    private float _Momentum;
    /// <summary>
    /// True until the first delayed adjust has run; while true, doAdjustScreen does not overwrite
    /// the saved camera position.
    /// </summary>
    private static bool _AspectFirst = true;
    /// <summary>
    /// Camera position in ScrollView local space, kept static so the map reopens at the same
    /// scroll; null makes centerMapOnPlayer jump to the player's level.
    /// </summary>
    private static Vector3? _CamOnMapPos = null;
    private static int _UpdatesToAspect = 0;

    /// <summary>
    /// Progress per second along the avatar path: 0.6 takes about 1.67 s when heading back into a
    /// game, 1 takes 1 s otherwise.
    /// </summary>
    private float waypointSpeed
    {
        get
        {
            if (PostGamePopup._BackToGameAfterProgression)
            {
                return 0.6f;
            }
            return 1f;
        }
    }

    /// <summary>
    /// Looks up scene objects by name, so a missing object makes Find return null and the next line
    /// throws. It then lays out the map at once through adjustOrientation.
    /// </summary>
    private void Awake()
    {
        _Camera = GetComponentInChildren<Camera>();
        _ScrollView = GameObject.Find("ScrollView");
        _StaticPanel = _ScrollView.transform.FindChild("NGUIMapPanel").GetComponent<UIPanel>();
        _SettingsButton = GameObject.Find("SettingsContainer").GetComponent<SettingsButtonMap>();
        _SettingsButton.gameObject.transform.localScale = Vector3.one * ScreenSizer.smallWidthScale;
        _ComingSoonLabel = GameObject.Find("ComingSoon").GetComponent<UILabel>();
        _ComingSoonLabel.maxLineCount = 2;
        _ComingSoonLabel.applyGradient = false;
        _ComingSoonLabel.text = TextManager.Instance.getText("TID_COMING_SOON");
		adjustOrientation (true);
    }

    /// <summary>
    /// Back or escape: if any popup is open it closes them all, otherwise it asks whether to quit.
    /// </summary>
    public static void escapeClicked()
    { 
        if (PopupManager.instance.isPopupOpen())
        {
            PopupManager.instance.closeAllPopups();
        } else
        {
            quiteGamePopup();
        }
    }

    /// <summary>
    /// quiteGame is passed as one of the popup's button callbacks and quits the application.
    /// </summary>
    public static void quiteGamePopup()
    {
        QuitLevelPopup popup = PopupManager.instance.openPopup<QuitLevelPopup>("Popups/QuitGamePopup");
        popup.setParams(TextManager.Instance.getText("TID_CONFIRM_EXIT_TITLE"), TextManager.Instance.getText("TID_CONFIRM_EXIT_DESC"), "UI_char_host_sad_01", TextManager.Instance.getText("TID_QUIT_GAME_NO"), TextManager.Instance.getText("TID_QUIT_GAME_YES"), null, quiteGame, null, null);
    }
    
    public static void quiteGame(PopupBase p)
    {
        Debug.Log("Exiting Application");
        Application.Quit();
    }

    /// <summary>
    /// Positions the camera before the first visibility pass. The saved position is used unless
    /// there is none or the flow is heading back into a game. In those cases it centres on the
    /// button after the last completed level: lastCompletedLevelID 9 gives index 10 (label "11"),
    /// and -1 gives index 0, clamped to the list.
    /// </summary>
    private void centerMapOnPlayer()
    {
        if (!_CamOnMapPos.HasValue || PostGamePopup._BackToGameAfterProgression)
        {
            // Cleared here; handleInput stores a fresh value on later frames.
            _CamOnMapPos = null;
            LevelButton playerPosButton = null;
            int lvlVisible = Mathf.Clamp(GeneralManager.lastCompletedLevelID + 1, 0, _ButtonList.Count - 1);

            playerPosButton = _ButtonList[lvlVisible];
            if (playerPosButton != null)
            {
                Vector3 playerPos = _ScrollView.transform.InverseTransformPoint(playerPosButton.getTransform().position);
                // Zeroing x keeps the camera on the map's vertical axis; only y follows the
                // button.
                playerPos.x = 0;
                _Camera.transform.position = _ScrollView.transform.TransformPoint(playerPos);
            }
        } else
        {
            _Camera.transform.position = _ScrollView.transform.TransformPoint(_CamOnMapPos.Value);
          
        }

        // Every tile is asked to load before culling, so updateVisibility can deactivate far tiles
        // once they report ready.
        for (int i = 0; i < _BGList.Count; i++)
        {
            _BGList[i].load(true);
        }

        updateVisibility();
        capScroll();
    }
    
    /// <summary>
    /// The first call creates the tiles and buttons. Later calls only move the existing tiles, e.g.
    /// after a rescale. widgetsAreStatic is off during the changes so NGUI picks up the moved
    /// widgets, and back on afterwards.
    /// </summary>
    private void constructMap()
    {
        _StaticPanel.widgetsAreStatic = false;
        _MapImageHeightProportional = (int)(ScreenSizer.DEV_RESOLUTION_H * ScreenSizer.widthScale);

        Transform mapUI = GameObject.Find("ScrollView").transform;
        // Bottom scroll offset grows as the scale shrinks: widthScale 0.5 gives DEV_RESOLUTION_HH
        // * 0.5 / 0.5 = DEV_RESOLUTION_HH, and widthScale 1 gives 0.
        _MapImageStartOffset = (int)((ScreenSizer.DEV_RESOLUTION_HH) * (1.0f - ScreenSizer.widthScale) / ScreenSizer.widthScale);
      
        if (!_MapConstructed)
        {
            _MapImageEntryList = com.valnoza.config.generated.Config.Instance.MapViewsManager.All;
            _ButtonList = new List<LevelButton>();
            _RoadBlockList = new List<RoadBlockButton>();
            _BGList = new List<MapBGImageSetter>();
            // Runs from 1 to Count inclusive so the number matches the prefab names; tile i sits
            // at getMapPosition(i).
            for (int i = 1; i <= _MapImageEntryList.Count; i++)
            {
                GameObject temp = (GameObject)Resources.Load(MAP_VIEW_PREFIX + i);
                GameObject newMapTile = (GameObject)(GameObject)Instantiate(temp);
                _BGList.Add(newMapTile.GetComponent<MapBGImageSetter>());
                newMapTile.transform.parent = mapUI;
                newMapTile.transform.localScale = Vector3.one;
                newMapTile.transform.localPosition = getMapPosition(i);
                // Button numbering carries on across tiles, because the search starts from how
                // many buttons already exist.
                extractButtonsFromMApPrefab(newMapTile.transform, i, _StaticPanel.gameObject);
            }
        } else
        {
            // Zero-based here, so i + 1 keeps the same positions the first build used.
            for (int i = 0; i < _MapImageEntryList.Count; i++)
            {
                GameObject newMapTile = _BGList[i].gameObject;
                newMapTile.transform.localPosition = getMapPosition(i + 1);
            }
        }

        centerMapOnPlayer();
        // Top limit is the base of the last tile less the start offset; e.g. 5 tiles of scaled
        // height 800 and offset 0 give y = 3200.
        _MapLimitTop = new Vector2(0, (_MapImageEntryList.Count - 1) * _MapImageHeightProportional - _MapImageStartOffset);
        _StaticPanel.widgetsAreStatic = true;
        _MapConstructed = true;
    }

    /// <summary>
    /// Works in ScrollView local space. A tile closer than camRad (half a screen plus half a screen
    /// divided by the scale) is switched on. A farther one is switched off only once bg.ready, so a
    /// tile still loading stays active.
    /// </summary>
    private void updateVisibility()
    {
        if (_LastCamY != _Camera.transform.localPosition.y)
        {
            _LastCamY = _Camera.transform.localPosition.y;
            Vector3 pos = _ScrollView.transform.InverseTransformPoint(_Camera.transform.position);
            float camRad = (ScreenSizer.DEV_RESOLUTION_HH + ScreenSizer.DEV_RESOLUTION_HH / ScreenSizer.widthScale);

            for (int i = 0; i < _BGList.Count; i++)
            {
                MapBGImageSetter bg = _BGList[i];
                float dist = Mathf.Abs(bg.transform.localPosition.y - pos.y);
                if (!bg.gameObject.activeSelf)
                {
                    if (dist < camRad)
                    {
                        bg.gameObject.SetActive(true);
                    }
                } else if (dist > camRad)
                {
                    if (bg.ready)
                    {
                        bg.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Tiles stack upward one unscaled screen height apart: index 1 gives y 0, index 3 gives y 2 *
    /// DEV_RESOLUTION_H.
    /// </summary>
    private Vector2 getMapPosition(int index)
    {
        return new Vector2(0, (index - 1) * ScreenSizer.DEV_RESOLUTION_H);
    }

    /// <summary>
    /// Clamps the camera's local y between the start offset and the top limit and returns true if
    /// it moved it. Assigning a Vector2 also sets local x and z to 0.
    /// </summary>
    private bool capScroll()
    {
        if (_Camera.transform.localPosition.y < _MapImageStartOffset)
        {
            _Camera.transform.localPosition = Vector2.up * _MapImageStartOffset;
            return true;
        }
        if (_Camera.transform.localPosition.y > _MapLimitTop.y)
        {
            _Camera.transform.localPosition = _MapLimitTop;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Back to the sentinel: the next placement puts the avatar down without walking.
    /// </summary>
    public static void resetMapProgressAnimVars()
    {
        _SLastFBImageProgress = LAST_FB_IMAGE_PROGRESS_NOT_INITED;
        _SLastGirlImageProgress = LAST_FB_IMAGE_PROGRESS_NOT_INITED;
    }

    /// <summary>
    /// The next placement walks the avatar from levelID to the player's current level.
    /// </summary>
    public static void setMapProgressAnimVars(int levelID)
    {
        _SLastFBImageProgress = levelID;
        _SLastGirlImageProgress = levelID;
    }

    /// <summary>
    /// Reads only the first touch. With no touch the phase stays Stationary and the ray is cast
    /// from screen point (0,0), which then matches neither Began nor Ended.
    /// </summary>
    private void handleInput()
    {
        if (PopupManager.instance.isPopupOpen())
        {
            _DragCam.scale = Vector2.zero;
            return; 
        } else
        {
            _DragCam.scale = Vector2.up;
        }

        TouchPhase touchPhase = TouchPhase.Stationary;
        Vector2 deltaPos = Vector2.zero;
        Vector2 mousePos = Vector2.zero;
        if (Input.touchCount > 0)
        {
            touchPhase = Input.touches[0].phase;
            deltaPos = Input.touches[0].deltaPosition;
            mousePos = Input.touches[0].position;
        }
        if (_Camera != null && touchPhase != TouchPhase.Moved && touchPhase != TouchPhase.Canceled)
        {
            GameObject hitObject = null;
            Ray ray = _Camera.ScreenPointToRay(mousePos);

            // Hits are acted on only when the ray meets at least two colliders. Any "UI" hit
            // cancels the tap. Otherwise the last MapTouch or MapAnim hit in the array wins, and
            // RaycastAll does not sort its results.
            _RaycastHit = Physics.RaycastAll(ray);
            if (_RaycastHit.Length > 1)
            {
                for (int i = 0; i < _RaycastHit.Length; i++)
                {
                    if (_RaycastHit[i].collider.gameObject.tag == "UI")
                    {
                        hitObject = null;
                        break;
                    }
                    if (_RaycastHit[i].collider.gameObject.tag == "MapTouch")
                    {
                        hitObject = _RaycastHit[i].collider.gameObject;
                    } else if (_RaycastHit[i].collider.gameObject.tag == "MapAnim")
                    {
                        hitObject = _RaycastHit[i].collider.gameObject;
                    }
                }
                if (hitObject != null)
                {
                    if (touchPhase == TouchPhase.Began)
                    {
                        _TouchStart = hitObject;
                    }
                    if (touchPhase == TouchPhase.Ended && _TouchStart == hitObject)
                    {
                        // Animated map props only play their touch animation; the early return
                        // also skips saving the camera position this frame.
                        if (hitObject.tag == "MapAnim")
                        {
                            hitObject.GetComponent<MapTouchAnimation>().touched();
                            hitObject = null;
                            return;
                        }
                        System.Object soundToPlay = null;
                        Debug.Log("OnClick");
                        // Sends OnClick to the tapped object's components, with a null argument
                        // and no error if nothing receives it.
                        hitObject.SendMessage("OnClick", soundToPlay, SendMessageOptions.DontRequireReceiver);
                        _TouchStart = null;
                    }
                }
            }
            // Saved each frame the touch is not moving or cancelled, so the map reopens at this
            // scroll.
            _CamOnMapPos = _ScrollView.transform.InverseTransformPoint(_Camera.transform.position);
        }
    }
    /// <summary>
    /// Runs after Awake has built _ButtonList. On the very first play (no completed level and no
    /// "first_level" pref) it sends one level_up analytics event and sets the pref so this happens
    /// once.
    /// </summary>
    void Start()
    {
        Console.Log("ProgressionView, Start" + GeneralManager.lastCompletedLevelID);
        if (GeneralManager.lastCompletedLevelID == -1 && PlayerPrefs.GetInt("first_level", 0) == 0)
        {
            PlayerPrefs.SetInt("first_level", 1);
            CRM.sendEvent("player", "level_count", null, "level_up", "1", "1");
        }
        // Shows the unlock animation for the newly reachable level only if that level's button
        // exists; the flag is consumed so it plays once.
        if (GeneralManager.showLevelUnlock && GeneralManager.lastCompletedLevelID > -1
            && GeneralManager.lastCompletedLevelID + 1 < _ButtonList.Count)
        {
          
            GeneralManager.showLevelUnlock = false;
            _AnimatedButton = _ButtonList[GeneralManager.lastCompletedLevelID + 1];
            _AnimatedButton.active = false;
        } else
        {
            _AnimatedButton = null;
        }
        if (!HandleServerRequestsHTTP.NetworkAccess)
        {
            NoConnectionPopper.show(1, 1f);
        }
    }

    /// <summary>
    /// updateVisibility runs here, after Update has moved the camera. The delayed rescale fires on
    /// the frame the counter hits zero, after which _AspectFirst lets doAdjustScreen save the
    /// camera.
    /// </summary>
    void LateUpdate()
    {
        updateVisibility();
        if (_UpdatesToAspect > 0)
        {
            _UpdatesToAspect--;
            if (_UpdatesToAspect == 0)
            {
                doAdjustScreen();
                _AspectFirst = false;
            }
        }
    }

    void Update()
    {
        // Walks the avatar only while no fade or popup is running. Progress stops at 1; at that
        // point, if heading back into a game, the next session starts once.
        if (_PlayerFBImageWaypoits != null && _PlayerFBImageWaypoits.Length > 0 && _WaypointPrc < 1 &&
             _PlayerButton != null && !SceneLoader.fadeActive && !PopupManager.instance.isPopupOpen())
        {
          
            _WaypointPrc += Time.deltaTime * waypointSpeed;
            if (_WaypointPrc > 1)
            {
                _WaypointPrc = 1;
                if (PostGamePopup._BackToGameAfterProgression)
                {
                    GeneralManager.startGameSession();
                } 
            }
            _PlayerButton.localPosition = iTween.PointOnPath(_PlayerFBImageWaypoits, _WaypointPrc);
        }

        // While heading back into a game the map takes no input and the camera x is not re-locked.
        if (!PostGamePopup._BackToGameAfterProgression)
        {
            handleInput();
            Vector3 pos = _Camera.transform.position;
            pos.x = 0;
            _Camera.transform.position = pos;
        }

        // Checked every frame, so an expired roadblock closes its open popup and is removed even
        // while the map sits idle.
        if (GeneralManager.isCurrentlyRoadBlocked())
        {
            DateTime date = GeneralManager.getRoadblockUnlockDateTime();
            if (date.CompareTo(DateTime.Now) < 0)
            {
                if (PopupManager.instance.getOpenPopupOfType<RoadBlockPopup>() != null)
                {
                    PopupManager.instance.closePopupImmediate();
                }
                GeneralManager.removeCurrentRoadblock("paywall_expired");
            }
        }

        if (_AnimatedButton != null && _AnimatedButton.update())
        {
            _AnimatedButton = null;
        }

        // Scroll height in unscaled units, split into 2-unit bands for areas 1 to 5; e.g. 3.1
        // falls in area 2. A value of exactly 2, 4, 6 or 8, or 10 and above, matches no band and
        // leaves the area as it was.
        float currentPosY = Mathf.Abs(_ScrollView.gameObject.transform.position.y / ScreenSizer.widthScale);

        if (currentPosY < 2)
        {
            if (_VisibleMapPosition != 1)
            {
                // CancelInvoke stops every pending Invoke on this component before the repeating
                // call is restarted with a 3 s delay.
                CancelInvoke();
                InvokeRepeating("sendMapAreaSFX", 3f, 10f);
                _VisibleMapPosition = 1;
            }
        } else if (currentPosY < 4 && currentPosY > 2)
        {
            if (_VisibleMapPosition != 2)
            {
                CancelInvoke();
                InvokeRepeating("sendMapAreaSFX", 3f, 10f);
                _VisibleMapPosition = 2;
            }
        } else if (currentPosY < 6 && currentPosY > 4)
        {
            if (_VisibleMapPosition != 3)
            {
                CancelInvoke();
                InvokeRepeating("sendMapAreaSFX", 3f, 10f);
                _VisibleMapPosition = 3;
            }
        } else if (currentPosY < 8 && currentPosY > 6)
        {
            if (_VisibleMapPosition != 4)
            {
                CancelInvoke();
                InvokeRepeating("sendMapAreaSFX", 3f, 10f);
                _VisibleMapPosition = 4;
            }
        } else if (currentPosY < 10 && currentPosY > 8)
        {
            if (_VisibleMapPosition != 5)
            {
                CancelInvoke();
                // Area 5 repeats every 14 s instead of 10 s.
                InvokeRepeating("sendMapAreaSFX", 3f, 14f);
                _VisibleMapPosition = 5;
            }
        }
    }

    /// <summary>
    /// Drops list references, the settings button's listeners, GeneralManager events and pending
    /// server callbacks; the tile GameObjects are not destroyed here.
    /// </summary>
    public override void clean()
    {
        _MapImageEntryList = new List<com.valnoza.config.generated.MapViewsEntry>();
        _ButtonList.Clear();
        _SettingsButton.clean();
        _SettingsButton.removeAllEventListeners();
        if (GeneralManager.instance != null)
        {
            GeneralManager.instance.removeEventListener("FacebookConnectLogout", updateFriendsOnMap);
            GeneralManager.instance.removeEventListener("RoadBlockMessageUsed", roadBlockMessage);
        }
        HandleServerRequestsHTTP.tryRemoveCallback(mapRequestSuccess);
        HandleServerRequestsHTTP.tryRemoveCallback(mapRequestError);
        Console.Log("Clean Up Ready: ProgressionView");
    }

    /// <summary>
    /// Uses cached friend data when offline or already refreshed this session. Otherwise it asks
    /// the server, and mapRequestSuccess places the avatars later.
    /// </summary>
    public void updateFriendsOnMap(IBaseEvent baseEvent = null)
    {
        GeneralManager.instance.removeEventListener("FacebookConnectLogout", updateFriendsOnMap);
        if (!HandleServerRequestsHTTP.NetworkAccess || GeneralManager.isMapFriendsUpdated)
        {
            setFriendsToMap();
        } else
        {
            getFriendsOnMapFromServer();
        }
      
    }
    private void sendMapAreaSFX()
    {
    }

    /// <summary>
    /// Level buttons are numbered globally: if the first tile held Button1 to Button12, the search
    /// here starts at Button13. It stops at the first missing name or past LastLevelID + 1. Each
    /// template lends its transform to a new button and is then destroyed.
    /// </summary>
    private void extractButtonsFromMApPrefab(Transform parent, int index, GameObject addTo)
    {
        bool done = false;
        int i = _ButtonList.Count + 1;
        int maxLvls = int.Parse(com.valnoza.config.generated.Config.Instance.TuningManager.All[0].LastLevelID) + 1;
        Transform template = null;
        Transform templateRB = null;
        GameObject buttonHolder = null;
        LevelInfo levelInfo = null;
        RoadBlockButton roadblock = null;
        LevelButton button = null;
        while (!(done) && i <= maxLvls)
        {
            template = parent.FindChild(BUTTON + i);
            if (template)
            {
                buttonHolder = Utils.instantiatePrefabToParent(LEVEL_BUTTON_PREFAB, parent.gameObject);
                Utils.copyScalePositionRotation(buttonHolder.transform, template);
                buttonHolder.transform.parent = addTo.transform;
                // Levels are zero-based, so "Button13" uses level info 12 and gets id 12 as its
                // list index.
                levelInfo = GeneralManager.getLevelInfo(i - 1);
                button = new LevelButton(buttonHolder, index, levelInfo.ObjectiveTypes[0]);
           
                button.gameObject.name = parent.gameObject.name + "." + BUTTON + (i);
                _ButtonList.Add(button);
                button.interactiveObject.id = _ButtonList.Count - 1;
                button.text = i + (string.Empty);
                Destroy(template.gameObject);
            } else
            {
                done = true;
            }
            i++;
        }
        template = null;
        // Roadblock numbering also carries on across tiles but starts at 0; limitLoop caps the
        // search at LOOP_MAX.
        i = _RoadBlockList.Count;
        done = false;
        while (!(done) && limitLoop(i))
        {
            templateRB = parent.Find(ROADBLOCK + i);
            if (templateRB)
            {
                buttonHolder = Utils.instantiatePrefabToParent(LEVEL_ROADBLOCK_PREFAB, parent.gameObject);
                Utils.copyScalePositionRotation(buttonHolder.transform, templateRB);
                roadblock = new RoadBlockButton(buttonHolder, index, 40);
                roadblock.gameObject.name = parent.gameObject.name + "." + ROADBLOCK + i;
                _RoadBlockList.Add(roadblock);
                // Roadblock ids take the level after the player's next level at build time.
                roadblock.interactiveObject.id = GeneralManager.lastCompletedLevelID + 2;
                RoadBlockItem rbi = roadblock.gameObject.transform.GetComponent<RoadBlockItem>();
                rbi._Id = i;
                // Fog objects are found anywhere in the scene by number and moved under the static
                // panel; the fog area is shown only when the device profile allows map animations.
                rbi._FogArea = GameObject.Find(RB_FOG + i).gameObject;
                rbi._FogArea.SetActive(AssetSettings.deviceProfile().getAssetProfile().UseAnimationsMap);
                rbi._FogArea.transform.parent = _StaticPanel.transform;
                rbi._FogItems = GameObject.Find(RB_FOG_ITEMS + i).gameObject;
                rbi._FogItems.transform.parent = _StaticPanel.transform;
                rbi._BlockButton = roadblock.gameObject;
                // Clearing first leaves checkRoadBlockStatus as the only OnClick handler.
                roadblock.interactiveObject.removeAllEventListeners();
                roadblock.interactiveObject.addEventListener("OnClick", checkRoadBlockStatus);
                // Stays hidden until setupExistingRoadBlocks enables the active one.
                roadblock.gameObject.SetActive(false);
              
                Destroy(templateRB.gameObject);
                templateRB = null;
            } else
            {
                done = true;
            }
            i++;
        }
        if (i >= LOOP_MAX)
        {
            Console.LogError("!!!! Loop max reached: " + LOOP_MAX + ", change max or check for errors in this method !!!!");
        }

    }

    /// <summary>
    /// Ignored while a popup, banner or scene load is in progress. It opens the roadblock popup
    /// only while the unlock time is still in the future.
    /// </summary>
    public void checkRoadBlockStatus(IBaseEvent baseEvent = null)
    {
        if (PopupManager.instance.isPopupOpen() || PopupManager.instance.isBannerVisible() || SceneLoader.loading)
        {
            return;
        }
        if (GeneralManager.isCurrentlyRoadBlocked())
        {
            if (GeneralManager.getRoadblockUnlockDateTime().CompareTo(DateTime.Now) > 0)
            {
                PopupManager.instance.openPopup<RoadBlockPopup>("Popups/RoadBlockPopup");
            }
        }
    }

    /// <summary>
    /// Levels up to lastCompletedLevelID + 1 are unlocked: with 4 completed, indices 0 to 5 become
    /// active, show stars and start a level when clicked.
    /// </summary>
    public void setProgressionToMap(IBaseEvent baseEvent = null)
    {
        LevelButton button = null;
        setupExistingRoadBlocks();
        for (int i = 0; i < _ButtonList.Count; i++)
        {
         
             button = _ButtonList[i];
            if (GeneralManager.lastCompletedLevelID + 1 >= i)
            {
                button.active = true;
                button.showAmountStars(GeneralManager.rateProgression(i));
                button.interactiveObject.addEventListener("OnClick", touchReleaseHandler);
            } else
            {
                button.active = false;
            }
        }
        GeneralManager.countTotalStars();
    }

    /// <summary>
    /// If a roadblock is running, it shows that block's button, sends a paywall_displayed event and
    /// removes the block if its time has passed. The listener is removed before it is added so
    /// repeated layouts keep a single subscription.
    /// </summary>
    public void setupExistingRoadBlocks()
    {
        _RoadBlockButton = null;
        com.valnoza.config.generated.RoadBlocksEntry entry;
        if (GeneralManager.isCurrentlyRoadBlocked())
        { 
            DateTime date = GeneralManager.getRoadblockUnlockDateTime();
            entry = GeneralManager.currentRoadlockEntry;
            UnityEngine.Debug.Log("ROADBLOCK ZZ ALREADY BLOCKED " + date + " now: " + DateTime.Now);
            _RoadBlockButton = _RoadBlockList[entry.Order];
            CRM.sendEvent("gameplay", "paywall", null,  "paywall_displayed", null, entry.LevelId.ToString());
            _RoadBlockButton.gameObject.GetComponent<RoadBlockItem>().EnableRBButton();
            _RoadBlockButton.setLevelId(GeneralManager.getActiveRoadBlockLeveId());
            if (date.CompareTo(DateTime.Now) <= 0)
            {
                 GeneralManager.removeCurrentRoadblock("paywall_expired");
            }
            GeneralManager.instance.removeEventListener("RoadBlockMessageUsed", roadBlockMessage);
            GeneralManager.instance.addEventListener("RoadBlockMessageUsed", roadBlockMessage);
        }
        hideUnnecessearyRoadBlocks();
    }

    /// <summary>
    /// Clears the fog of every roadblock the player has passed, and of the next one when no block
    /// is active. E.g. for a block at level 20, fog clears when 20 or more is completed, or when 19
    /// is completed and nothing blocks.
    /// </summary>
    private void hideUnnecessearyRoadBlocks()
    {
        com.valnoza.config.generated.RoadBlocksEntry entry;
        for (int i = 0; i < com.valnoza.config.generated.Config.Instance.RoadBlocksManager.All.Count; i++)
        {
            entry = com.valnoza.config.generated.Config.Instance.RoadBlocksManager.All[i];
            if (GeneralManager.lastCompletedLevelID >= entry.LevelId
                    || (GeneralManager.lastCompletedLevelID == entry.LevelId - 1 && !GeneralManager.isCurrentlyRoadBlocked()))
            {
                RoadBlockItem rbi = _RoadBlockList[entry.Order].gameObject.GetComponent<RoadBlockItem>();
                rbi.DisableFog(true);
            }
        }
       }

    private void roadBlockMessage(IBaseEvent baseEvent = null)
    {
        if (_RoadBlockButton != null)
        {
            _RoadBlockButton.setLevelId(GeneralManager.getActiveRoadBlockLeveId());
        }
    }
    /// <summary>
    /// Clears every button's avatars, then places them again. The player sits on the last completed
    /// level while a roadblock pref is set for it, otherwise one level further, clamped to the
    /// button range.
    /// </summary>
    public void setFriendsToMap()
    {
        for (int i = 0; i < _ButtonList.Count; i++)
        {
            _ButtonList[i].friendCollection.clear();
        }
        JSONNode mapData = GeneralManager.getFriendsOnMapData();
        // Falls back to the stored Facebook id when the SDK reports none.
        string fbId = FB.UserId != null && FB.UserId != string.Empty ? FB.UserId : GeneralManager.getOldPlayerFBId();
        bool rbIsActive = PlayerPrefs.GetInt("roadBlock_Active_" + GeneralManager.lastCompletedLevelID, 0) == 1;
        int playerPosIndex = rbIsActive ? GeneralManager.lastCompletedLevelID : GeneralManager.lastCompletedLevelID + 1;
        playerPosIndex = Mathf.Clamp(playerPosIndex, 0, _ButtonList.Count - 1);
        if (mapData != null)
        {
            setFriendsOnline(mapData, playerPosIndex, fbId);
        } else
        {
            setFriendsOffline(playerPosIndex);
        }
    }

    /// <summary>
    /// For the player's own entry: with no record, or a record at or past the current index, the
    /// avatar is placed directly. Otherwise waypoints run from the recorded button to the current
    /// one, e.g. 3 to 5 gives three points, and Update walks it from 0. Friends go on their
    /// reported level if it is in range.
    /// </summary>
    private void setFriendsOnline(JSONNode mapData, int clampedPlayerIndex, string playerBFid)
    {
        int n = mapData.Count;
        for (int i = 0; i < n; i++)
        {
            string fbProfileImage = mapData[i]["friend"]["fb_profile_img_url"].Value;
            string fbId = (string) mapData[i]["friend"]["fb_id"];
            bool isPlayer = fbId == playerBFid;
            if (isPlayer)
            {
                if (_SLastFBImageProgress == LAST_FB_IMAGE_PROGRESS_NOT_INITED || _SLastFBImageProgress >= clampedPlayerIndex)
                {
                    _PlayerButton = createFBFrame(_ButtonList[clampedPlayerIndex], fbProfileImage);
                } else
                {
                    int firstIndex = _SLastFBImageProgress;
                    List<Vector3> waypoints = new List<Vector3>();
                    for (; firstIndex <= clampedPlayerIndex && firstIndex < _ButtonList.Count; firstIndex++)
                    {
                        waypoints.Add(_ButtonList[firstIndex].getPosition() + FriendButtonCollection.BUTTON_OFFSET);
                    }
                    _PlayerFBImageWaypoits = waypoints.ToArray();
                    _WaypointPrc = 0;
                    _PlayerButton = createFBFrame(_ButtonList[clampedPlayerIndex], fbProfileImage, _PlayerFBImageWaypoits);
                }
                _SLastFBImageProgress = clampedPlayerIndex;
            } else
            {
                int friendIndex = mapData[i]["level"].AsInt;
                if (friendIndex >= 0 && friendIndex < _ButtonList.Count)
                {
                    createFBFrame(_ButtonList[friendIndex], fbProfileImage);
                } else
                {
                    Debug.LogWarning("Friend Out of bounds index: " + friendIndex);
                }
            }
        }
    }

    private void setFriendsOffline(int clampedPlayerIndex)
    {
        // Same record rule using the offline value, except a record above the current index still
        // builds a path. That loop adds nothing, so the array is empty and Update does not move
        // the avatar.
        if (_SLastGirlImageProgress == LAST_FB_IMAGE_PROGRESS_NOT_INITED || _SLastGirlImageProgress == clampedPlayerIndex)
        {
            int temp = Mathf.Clamp(clampedPlayerIndex, 0, _ButtonList.Count - 1);
            _PlayerButton = createFBFrame(_ButtonList[temp], "default");
        } else
        {
            int firstIndex = _SLastGirlImageProgress;
            List<Vector3> waypoints = new List<Vector3>();
            for (; firstIndex <= clampedPlayerIndex && firstIndex < _ButtonList.Count; firstIndex++)
            {
                waypoints.Add(_ButtonList[firstIndex].getPosition() + FriendButtonCollection.BUTTON_OFFSET);
            }
            _PlayerFBImageWaypoits = waypoints.ToArray();
            int tempIndex = Mathf.Clamp(_SLastGirlImageProgress, 0, _ButtonList.Count - 1);
            // The avatar is created at the previously recorded button, where the walk starts.
            _PlayerButton = createFBFrame(_ButtonList[tempIndex], "default");
        }
        _SLastGirlImageProgress = clampedPlayerIndex;
    }

    /// <summary>
    /// Creates an avatar under ScrollView and adds it to the button's friend stack. The value
    /// addButton returns replaces the y of the final waypoint, so the walk ends at the avatar's
    /// slot in that stack.
    /// </summary>
    private Transform createFBFrame(LevelButton tempButton, string image, Vector3[] waypoints = null)
    {
        FriendButton friendButton = null;
        Transform templateMapFBFriend = null;
        templateMapFBFriend = Utils.instantiatePrefabToParent(FACEBOOK_MAP_USER_PREFAB, _ScrollView).transform;
        if (templateMapFBFriend != null)
        {
            friendButton = templateMapFBFriend.GetComponent<FriendButton>();
            friendButton.setImage(image);
            float level = tempButton.friendCollection.addButton(friendButton);
            if (waypoints != null)
            {
                waypoints[waypoints.Length - 1].y = level;
            }
        } else
        {
            Debug.LogError("Could not instantiate: Prefabs/FacebookMapUser");
        }
        return templateMapFBFriend;
    }

    /// <summary>
    /// Ignored during popups, banners or loading. The clicked level id comes from the button's
    /// InteractiveObject. A block at or before that level opens the roadblock popup, no hearts
    /// opens the shop, and otherwise the pre-game popup opens unless the flow is heading back into
    /// a game.
    /// </summary>
    private void touchReleaseHandler(IBaseEvent baseEvent = null)
    {
        if (PopupManager.instance.isPopupOpen() || PopupManager.instance.isBannerVisible() || SceneLoader.loading)
        {
            return;
        }
        if (baseEvent != null)
        {
            int levelId = baseEvent.target.GetComponent<InteractiveObject>().id;
            GeneralManager.instance.levelIDToStart = levelId;
            // One-based level number for the analytics event.
            int startLevel = levelId + 1;
            Console.Log("Click id: " + GeneralManager.instance.levelIDToStart);
            bool isCurrentlyRoadBlocked = GeneralManager.isCurrentlyRoadBlocked();
            if (isCurrentlyRoadBlocked && GeneralManager.currentRoadlockEntry.LevelId <= levelId)
            {
                PopupManager.instance.openPopup<RoadBlockPopup>("Popups/RoadBlockPopup");
            } else if (HeartManager.instance.getHeartsRemaining() < 1)
            {
                if (!PopupManager.instance.isPopupOpen() && !SceneLoader.loading)
                {
                    GeneralManager.openHeartShop(false);
                }
            } else if (!PostGamePopup._BackToGameAfterProgression)
            {
                PopupManager.instance.openPopup<PreGamePopup>("Popups/PreGamePopup");
                CRM.sendEvent("gameplay", "map_menu", null, "level_pressed", startLevel.ToString());
            }
        }
    }
    
    /// <summary>
    /// Without a player uid it skips the request and places avatars from whatever data is cached,
    /// going offline if there is none.
    /// </summary>
    private void getFriendsOnMapFromServer()
    {
        if (GeneralManager.getPlayerUid() != string.Empty)
        {
            com.valnoza.services.account.GetFriendsOnMapRequest request = new com.valnoza.services.account.GetFriendsOnMapRequest(GeneralManager.getPlayerUid());
            HandleServerRequestsHTTP.sendRequest(request, mapRequestSuccess, mapRequestError);
        } else
        {
            setFriendsToMap();
        }
    }
    
    /// <summary>
    /// Caches the data and redraws avatars. The updated flag then makes updateFriendsOnMap use the
    /// cache from now on.
    /// </summary>
    private void mapRequestSuccess(com.valnoza.services.ServiceResponse response)
    {
        if (response != null && response is com.valnoza.services.account.GetFriendsOnMapResponse)
        {
            com.valnoza.services.account.GetFriendsOnMapResponse r = response as com.valnoza.services.account.GetFriendsOnMapResponse;
            GeneralManager.setFriendsOnMapData(r._Data);
            setFriendsToMap();
            GeneralManager.isMapFriendsUpdated = true;
        }
    }
    
    private void mapRequestError(com.valnoza.services.ServiceResponse response)
    {
        Debug.LogError("mapRequestError");
    }
    
    /// <summary>
    /// True while i is below LOOP_MAX; logs and returns false once the cap is reached.
    /// </summary>
    private bool limitLoop(int i)
    {
        if (i < LOOP_MAX)
        {
            return true;
        } else
        {
            Console.LogError("!!!! Loop max reached: " + LOOP_MAX + ", change max or check for errors !!!!");
            return false;
        }
    }

    /// <summary>
    /// Closes the top popup, clears the current block's fog and re-places avatars; nothing happens
    /// beyond closing the popup when there is no current entry.
    /// </summary>
    public void removeCurrentRoadblock(string CRMname)
    {
        PopupManager.instance.closePopupImmediate();
        com.valnoza.config.generated.RoadBlocksEntry entry = GeneralManager.currentRoadlockEntry;
        if (entry != null)
        {
            RoadBlockItem rbi = _RoadBlockList[entry.Order].gameObject.GetComponent<RoadBlockItem>();
            rbi.DisableFog(false);
            setFriendsToMap();
        }
    }

    public void setEnabled(bool enabled)
    {
        _SettingsButton.setEnabled(enabled);
    }

    /// <summary>
    /// After the first pass, the camera is saved before rescaling so centerMapOnPlayer can restore
    /// it. Scale is set before constructMap, which reads widthScale. constructMap sets the top
    /// limit before capScroll uses it, and progression is applied before avatars are placed.
    /// </summary>
    private void doAdjustScreen()
    {
        if (!_AspectFirst)
        {
            _CamOnMapPos = _ScrollView.transform.InverseTransformPoint(_Camera.transform.position);
        }
        
        _ScrollView.transform.localScale = Vector3.one * ScreenSizer.widthScale;
        constructMap();
        UIAnchor anc = _SettingsButton.GetComponent<UIAnchor>();
        anc.enabled = true;
        anc.runOnlyOnce = true;
        capScroll();
        setProgressionToMap();
        updateFriendsOnMap();
        // The coming-soon label sits a quarter screen above the base of the last tile.
        _ComingSoonLabel.transform.localPosition = getMapPosition(_MapImageEntryList.Count) + Vector2.up * ScreenSizer.DEV_RESOLUTION_HH * 0.5f;
        GameObject rbButton = GameObject.Find("StarterPackButton");
        if (rbButton != null)
        {
            if (ScreenSizer.isLandscape)
            {
                rbButton.transform.localScale = Vector3.one * ScreenSizer.portraitAspect;
            } else
            {
                rbButton.transform.localScale = Vector3.one;
            }
        }
    }

	/// <summary>
	/// The parameter is not used; every call does the same full re-layout.
	/// </summary>
	public void adjustOrientation(bool first)
    {   
		doAdjustScreen ();
    }
}
