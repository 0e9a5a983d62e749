/*
 * Keeps a lazily created singleton stack of open popups and at most one banner. Each popup prefab
 * is loaded from Resources, parented under the UI parent and given a depth above every open popup.
 * The last list entry is the front popup: opening one sends the popup beneath it to the
 * background, and closing one destroys it and tells the new front popup it is current. Opening the
 * first popup disables the scene's main view; emptying the stack runs lastPopupOutOfScreen, which
 * resets depth, restores the top bar and game focus, and re-enables the view. The banner draws one
 * step above the shared static depth.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupManager
{
    private const string RESOURCE_FOLDER            = "Popups/";
    public const string POPUP_SETTINGS              = "Popups/SettingsPopup";
    public const string POPUP_INBOX                 = "Popups/InboxPopup";
    public const string POPUP_PRE_GAME              = "Popups/PreGamePopup";
    public const string POPUP_POST_GAME             = "Popups/PostGamePopup";
    public const string POPUP_SHOP_HC               = "Popups/HCShopPopup";
    public const string POPUP_SHOP_SC               = "Popups/SCShopPopup";
    public const string POPUP_ROADBLOCK             = "Popups/RoadBlockPopup";
    public const string POPUP_CONFIRM_HC            = "Popups/ConfirmHCPopup";
    public const string POPUP_CONFIRM_SC            = "Popups/ConfirmSCPopup";
    public const string POPUP_QUIT_LEVEL            = "Popups/QuitLevelPopup";
    public const string POPUP_QUIT_GAME             = "Popups/QuitGamePopup";
    public const string POPUP_GET_HEARTS            = "Popups/GetHeartsPopup";
    public const string POPUP_GET_HEARTS_OLD        = "Popups/GetHeartsPopupOld";
    public const string POPUP_DAILY_REWARD          = "Popups/DailyRewardPopup";
    public const string POPUP_PROGRESS_REWARD       = "Popups/ProgressRewardPopup";
    public const string POPUP_BOOSTER_REMIND        = "Popups/BoosterReminderPopup";
    public const string POPUP_STARTER_PACK          = "Popups/StarterPackPopup";
    
    public const string BANNER_GOALS                = "Popups/BannerGoals";
    public const string BANNER_WITH_TEXT            = "Popups/BannerWithText";
    public const string BANNER_SHUFFLE              = "Popups/BannerShuffle";
    public const string BANNER_GRANDE_FINAL         = "Popups/BannerGrandeFinal";

    public const string POPUP_OUT_OF_MOVES          = "Popups/OutOfMovesPopup";
    public const string POPUP_NO_CONNECTION         = "Popups/NoInternetConnectionPopup";
    public const string POPUP_DISCONNECT            = "Popups/DisconnectPopup";
    public const string POPUP_FAILED_TO_CONNECT     = "Popups/FailedToFacebookConnectPopup";
    public const string POPUP_CANT_DAILY_REWARD     = "Popups/CantDailyRewardPopup";
    public const string POPUP_SPAM_CONNECT          = "Popups/ConnectSpamPopup";
    public const string POPUP_SPAM_INVITE           = "Popups/InviteSpamPopup";
    public const string POPUP_SPAM_CONNECT_HEART    = "Popups/FBConnectForHeartsSpamPopup";
    public const string POPUP_SPAM_REQUEST_HEART    = "Popups/FBRequestHeartsSpamPopup";

    public const string POPUP_CLIENT_VERION_ERROR   = "Popups/ClientVersionErrorPopup";
    
    public const string POPUP_INVITE                = "Popups/InvitePopup";
    
    public const string POPUP_HEART_SENDING = "Popups/HeartSendingPopup";
    
    /// <summary>
    /// This gap separates the deepest open popup from a newly opened one; popups at 35 and 40 put
    /// the next one at 45.
    /// </summary>
    public const int ADDED_DEPTH = 5;
    private const int START_DEPTH = 30;

    private List<PopupBase> _Popups;
    private BannerBase _Banner;
    private static PopupManager _Instance = null;

    public PopupManager()
    {
        _Popups = new List<PopupBase>();
    }
    
    public delegate void bannerClosedDelegate();
    
    /// <summary>
    /// This field is static, so it is shared beyond any one instance; it returns to START_DEPTH
    /// (30) when the last popup leaves.
    /// </summary>
    private static int _OngoingDepth = START_DEPTH;
    
    public BannerBase Banner { get { return _Banner; } }
    
    public static int ongoingDepth          { get { return _OngoingDepth;               }    }
    /// <summary>
    /// Gives depth above the base; two popups opened from an empty stack give 40 - 30 = 10.
    /// </summary>
    public static int ongoingDepthRelative  { get { return _OngoingDepth - START_DEPTH;  }    }

    /// <summary>
    /// Created on first read; the popup list and banner belong to this instance, while the depth
    /// counter is static.
    /// </summary>
    public static PopupManager instance
    {
        get 
        {
            if (_Instance == null)
            {
                _Instance = new PopupManager();
            }
            return _Instance;
        }
    }


    /// <summary>
    /// The running game, when present, loses focus before the popup appears; focus is given back in
    /// lastPopupOutOfScreen.
    /// </summary>
    public T openPopup<T>(string prefabName) where T : PopupBase
    {
        if (GameManager.instance != null && GameManager.instance.game != null)
        {
            GameManager.instance.game.onFocus(false);
        }

        GameObject prefab = Resources.Load<GameObject>( prefabName );
        string name = prefab.name;
        // The clone is renamed to the prefab's name so it does not carry Unity's "(Clone)" suffix.
        prefab = Object.Instantiate(prefab) as GameObject;
        prefab.name = name;
        prefab.transform.parent = GeneralManager.getUIParent();
        T popup = prefab.GetComponent<T>();
        _Popups.Add(popup);

        // Depth is recomputed over every open popup, including the new one with its prefab depth,
        // giving max(30, deepest) + 5. An empty stack gives 35.
        _OngoingDepth = START_DEPTH;
        foreach (PopupBase p in _Popups)
        {
            if (p.depth > ongoingDepth)
            {
                _OngoingDepth = p.depth;
            }
        }
        _OngoingDepth += ADDED_DEPTH;
        popup.setDepth(_OngoingDepth);

        AudioManager.sendSFXGenericClick();
        AudioManager.sendPopupVisible(true);

        // If an earlier popup is open, it is sent to the background; with none, the scene view
        // underneath is disabled instead.
        if (_Popups.Count > 1)
        {
            _Popups[_Popups.Count - 2].becameBackgroundPopup();
        }
        else
        {
            setViewEnabled(false);
        }
		
        disableSecondPopup();

        return popup;
    }

    /// <summary>
    /// Only one banner exists at a time: while one is set, nothing is created and null is returned.
    /// The banner goes at ongoing depth + 1, which is 36 over a popup at 35, or 31 with no popup
    /// open.
    /// </summary>
    public T showBanner<T>(string prefabName, string text = null, float delaySecs = 0, bannerClosedDelegate closeCallback = null) where T : BannerBase
    {
        if (_Banner == null)
        {
            // Unlike popups, the banner is neither parented under the UI parent nor added to the
            // popup list.
            GameObject banner = Object.Instantiate(Resources.Load(prefabName)) as GameObject;
            _Banner = banner.GetComponent<T>();
            _Banner.setDepth(_OngoingDepth + 1);
            _Banner.setDelay(delaySecs);
            if (text != null)
            {
                _Banner.setText(text);
            }
            if (closeCallback != null)
            {
                _Banner.setCallBack(closeCallback);
            }
            return _Banner as T;
        }
        return null;
    }


    public bool isPopupOpen()
    {
        return _Popups.Count > 0;
    }
    
    /// <summary>
    /// Searches from the bottom of the stack, so with several matches the oldest is returned; null
    /// if none match.
    /// </summary>
    public T getOpenPopupOfType<T>() where T : PopupBase
    {
        for (int i=0; i < _Popups.Count; i++)
        {
            if (_Popups[i] is T)
            {
                return (T)_Popups[i];
            }
        }
        
        return null;
    }


    public bool isBannerVisible()
    {
        return _Banner != null;
    }

    /// <summary>
    /// Drops the reference without destroying anything, which lets showBanner create a new banner.
    /// </summary>
    public void nullBanner()
    {
        _Banner = null;
    }


    /// <summary>
    /// Only starts the close animation; the reference stays set, so showBanner keeps returning null
    /// until nullBanner runs.
    /// </summary>
    public void closeBanner()
    {
        if (_Banner != null)
        {
            _Banner.doCloseAnim();
        }
    }


    /// <summary>
    /// Removes the given popup wherever it sits in the stack; a popup not in the list is ignored
    /// and nothing is destroyed.
    /// </summary>
    public void closePopupImmediate(PopupBase popup)
    {
        for (int i=0; i<_Popups.Count; i++)
        {
            if(popup == _Popups[i])
            {
                _Popups.RemoveAt(i);
                
                // The depth reset and view restore run before the destroy; the enableFrontPopup
                // call after it does nothing on an empty list.
                if (_Popups.Count == 0)
                {
                    lastPopupOutOfScreen();
                }

                Object.Destroy(popup.gameObject);

                enableFrontPopup();

                return;
            }
        }
    }


    /// <summary>
    /// Closes the front popup; an empty stack leaves everything untouched.
    /// </summary>
    public void closePopupImmediate()
    {
        if (_Popups.Count > 0)
        {
            PopupBase popup = _Popups[_Popups.Count - 1];
            _Popups.RemoveAt(_Popups.Count - 1);
            Object.Destroy(popup.gameObject);

            if (_Popups.Count == 0)
            {
                lastPopupOutOfScreen();
            }
            else
            {
                enableFrontPopup();
            }
        }
    }


    /// <summary>
    /// The scene names checked here equal Scenes.SCENE_GAME and Scenes.SCENE_MAP. In any other
    /// scene only the depth reset and view enabling apply, and the view enabling does nothing there
    /// either.
    /// </summary>
    public void lastPopupOutOfScreen()
    {
        _OngoingDepth = START_DEPTH;

        if (Application.loadedLevelName == "GameMode")
        {
            GeneralManager.instance.dispatch(new BaseEvent("HideTopBar", null, null));
            

            if (GameManager.instance != null && GameManager.instance.game != null)
            {
                GameManager.instance.game.updateConsuButtonContent(null);
				GameManager.instance.game.onFocus(true);
            }
        }
        else if (Application.loadedLevelName == "Map")
        {
            GeneralManager.instance.dispatch(new BaseEvent("ShowTopBar", null, null));
        }
        setViewEnabled(true);
    }

    /// <summary>
    /// Looks up "UI Root" on each call; if it is missing, or the scene is neither GameMode nor Map,
    /// nothing changes.
    /// </summary>
    private void setViewEnabled(bool enabled)
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        if (uiRoot != null)
        {
            if (Application.loadedLevelName == "GameMode")
            {
                uiRoot.GetComponent<InGameView>().setEnabled(enabled);
            }
            else if (Application.loadedLevelName == "Map")
            {
                uiRoot.GetComponent<ProgressionView>().setEnabled(enabled);
            }
        }
    }

    /// <summary>
    /// Asks each popup to close itself; this method does not change the list.
    /// </summary>
    public void closeAllPopups()
    {
        for (int i=0; i<_Popups.Count; i++)
        {
            _Popups[i].closePopup();
        }
    }

    public void closePopup<T>()
    {
        for (int i = 0; i < _Popups.Count; i++)
        {
            if (_Popups[i] is T)
            {
                _Popups[i].closePopup();
            }
        }
    }

    /// <summary>
    /// Closes every popup that is not of type T and leaves matching popups open.
    /// </summary>
    public void closePopupsExcept<T>()
    {
        for (int i = 0; i < _Popups.Count; i++)
        {
            if (!(_Popups[i] is T))
            {
                _Popups[i].closePopup();
            }
        }
    }
    
    /// <summary>
    /// Pops from the front until the stack is empty, so lastPopupOutOfScreen runs once, when the
    /// last popup goes.
    /// </summary>
    public void closeAllPopupsImmediate()
    {
        while (_Popups.Count > 0)
        {
            closePopupImmediate();
        }
    }


    private void enableFrontPopup()
    {
        if (_Popups.Count > 0)
        {
            _Popups[_Popups.Count - 1].becameCurrentPopup();
        }
    }


    private void disableSecondPopup()
    {
        if (_Popups.Count > 1)
        {
            _Popups[_Popups.Count - 2].becameBackgroundPopup();
        }
    }

    /// <summary>
    /// Empties the stack at once and drops the banner reference without destroying the banner
    /// object.
    /// </summary>
    public void clearOnLevelChange()
    {
        closeAllPopupsImmediate();
        _Popups.Clear();
        _Banner = null;
    }


    /// <summary>
    /// False on an empty stack; true only for the last entry.
    /// </summary>
    public bool isCurrent(PopupBase p)
    {
        return _Popups.Count != 0 && _Popups[_Popups.Count - 1] == p;
    }


    public PopupBase getCurrent()
    {
        if (_Popups.Count == 0)
        {
            return null;
        }

        return _Popups[_Popups.Count - 1];
    }

    /// <summary>
    /// Passes an orientation change to every open popup and the banner;
    /// ScreenSizer.screenSizeChanged calls this last.
    /// </summary>
    public void adjustOrientation()
    {
        for (int i = 0; i < _Popups.Count; i++)
        {
            _Popups[i].adjustOritentation();
        }

        if (_Banner != null)
        {
            _Banner.adjustOrientation();
        }
    }
}
