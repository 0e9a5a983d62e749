/*
 * Text button for connecting to, reconnecting to or disconnecting from Facebook. getTID picks the
 * label key: with no player uid it is connect, with a uid plus disconnect mode and an active
 * session it is disconnect, and otherwise reconnect. update shows the button only with network
 * access and an initialized handler, and hides it while a connection attempt is running. When a
 * session is active and a uid and password are stored, the button stays visible only in disconnect
 * mode.
 */
using UnityEngine;

public class FacebookButton : TextButton
{
    private const string BLUE_SPRITE = "button_blue_01";
    private const string RED_SPRITE = "button_blue_01";  

    private UISprite _FacebookLogo;
    /// <summary>
    /// Per instance, so each button keeps the mode it was built with.
    /// </summary>
    private bool _DisconnectMode = false;

    public FacebookButton(string buttonUrl, bool useDisconnect = false) : base(buttonUrl, getTID(useDisconnect), true)
    {
        _DisconnectMode = useDisconnect;
        
        Transform facebookLogoT = gameObject.transform.Find("FacebookLogo");
        
        // The logo child is optional, but setLogoVisible needs it to have been found.
        if (facebookLogoT != null)
        {
            _FacebookLogo = facebookLogoT.gameObject.GetComponent<UISprite>();
        }
    }

    public void updateText()
    {
        // Passes the session state as the disconnect flag. With a uid and an active session the
        // label reads disconnect; otherwise it reads reconnect or connect.
        text = TextManager.Instance.getText(getTID(FacebookConnectHandler.hasActiveSession));
    }
    
    public void update ()
	{
		setSprite(BLUE_SPRITE);
        
        if (HandleServerRequestsHTTP.NetworkAccess && FacebookConnectHandler.isInit)
        {
            if (FacebookConnectHandler.tryingToConnect)
            {
                activate(false);
                return;
            }
            
			if(FacebookConnectHandler.hasActiveSession && GeneralManager.getPlayerUid() != string.Empty && GeneralManager.getPlayerPassword() != string.Empty)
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
        // SetActive is called only when the state actually changes.
        if (gameObject.activeSelf != value)
            gameObject.SetActive(value);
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
        // Assigns the sprite only when the name differs.
        if (newSpriteName != spriteName)
        {
            spriteName = newSpriteName;
        }
    }
    
    public override void clean()
    {
        _FacebookLogo = null;

        base.clean();
    }

    private static string getTID(bool useDisconnect)
    {
        if (GeneralManager.getPlayerUid() != string.Empty)
        {
            if (useDisconnect && FacebookConnectHandler.hasActiveSession)
            {
                return "TID_FB_DISCONNECT";
            }
            else
            {
                return "TID_FB_RECONNECT";
            }
        }
        else
        {
            return "TID_FB_CONNECT";
        }
    }
}
