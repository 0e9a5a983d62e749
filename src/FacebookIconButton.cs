/*
 * Icon version of the Facebook button, with the same visibility rules as the text button. Instead
 * of a label it toggles a StateGraphic sprite, hidden when a player uid exists and a session is
 * active, and shown otherwise. _DisconnectMode is static and every constructor sets it to true, so
 * all instances behave in disconnect mode. The constructor looks up the FacebookLogo and
 * StateGraphic children, then applies the state and visibility right away.
 */
using UnityEngine;

public class FacebookIconButton :  IconButton
{
    private const string BLUE_SPRITE = "button_blue_01";
    private const string RED_SPRITE = "button_blue_01";  

    private UISprite _FacebookLogo;
    private UISprite _StateGraphic;

    /// <summary>
    /// setSprite only records the name in this field.
    /// </summary>
    private string _SpriteName;

    private static bool _DisconnectMode = false;

    public FacebookIconButton(string buttonUrl, string spriteName = null) : base(buttonUrl, null)
    {
        _DisconnectMode = true;
        _SpriteName = spriteName;

        Transform facebookLogoT = gameObject.transform.Find("FacebookLogo");
        if (facebookLogoT != null)
        {
            _FacebookLogo = facebookLogoT.gameObject.GetComponent<UISprite>();
        }

        facebookLogoT = gameObject.transform.Find("StateGraphic");
        if (facebookLogoT != null)
        {
            _StateGraphic = facebookLogoT.gameObject.GetComponent<UISprite>();
        }

        // setState reads _StateGraphic without a check, so the StateGraphic child must exist.
        setState(true);

        update();
    }

    public void update()
    {
        setSprite(BLUE_SPRITE);


        if (HandleServerRequestsHTTP.NetworkAccess && FacebookConnectHandler.isInit)
        {
            if (FacebookConnectHandler.tryingToConnect)
            {
                activate(false);
                return;
            }

            if (FacebookConnectHandler.hasActiveSession && GeneralManager.getPlayerUid() != string.Empty && GeneralManager.getPlayerPassword() != string.Empty)
            {
                if (_DisconnectMode)
                {
                    setSprite(BLUE_SPRITE);
                    activate(true);
                }
                else
                {
                    activate(false);
                }
            }
            else
            {
                activate(true);
            }
        }
        else
        {
            activate(false);
        }
    }

    private void activate(bool value)
    {
        if (gameObject.activeSelf != value)
            gameObject.SetActive(value);

        // The state graphic is refreshed on every call, even when the active flag doesn't change.
        setState(_DisconnectMode);
    }

    public void setLogoVisible(bool value)
    {
        if (value && !_FacebookLogo.gameObject.activeSelf)
        {
            _FacebookLogo.gameObject.SetActive(true);
        }
        else if (!value && _FacebookLogo.gameObject.activeSelf)
        {
            _FacebookLogo.gameObject.SetActive(false);
        }
    }

    public void setSprite(string newSpriteName)
    {
        if (newSpriteName != _SpriteName)
        {
            _SpriteName = newSpriteName;
        }
    }

    /// <summary>
    /// Declared with new, so a call made through an IconButton reference runs the base clean
    /// instead of this one.
    /// </summary>
    public new void clean()
    {
        _FacebookLogo = null;
        _InteractiveObject = null;
        _name = string.Empty;
        _parentName = string.Empty;
        _Sprite = null;
        _Button = null;
        _Gameobj = null;
    }

    /// <summary>
    /// Hidden only when a uid exists, useDisconnect is set and a session is active; every other
    /// case shows it.
    /// </summary>
    private void setState(bool useDisconnect)
    {
        if (GeneralManager.getPlayerUid() != string.Empty)
        {
            if (useDisconnect && FacebookConnectHandler.hasActiveSession)
            {
                _StateGraphic.enabled = false;
            }
            else
            {
                _StateGraphic.enabled = true;
            }
        }
        else
        {
            _StateGraphic.enabled = true;
        }
    }
}
