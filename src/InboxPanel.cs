/*
 * Fills one inbox message row from an InboxMessage. awake finds the child sprite, labels, profile
 * frame and buttons. composeContent picks the icon and texts by message type, and Update keeps
 * heart gifts in step with the player's heart count. Awake and Start only forward to the
 * overridable awake and start, and the accept and close buttons are exposed so other code can
 * attach listeners.
 */
using UnityEngine;

public class InboxPanel : MonoBehaviour{	
	
	private const string ICON_LIFE = "icon_life_01";
	private const string ICON_KEY = "Scissors-Icon";
	private const string ICON_INVITE = "currency_soft";
	
	protected UISprite _ItemSprite;
	protected FriendButton _ProfileFrame;
	protected UILabel _TextContent;
	
	protected UILabel _TextExtra;
	
	protected TextButton _AcceptButton;
	protected InteractiveObject _CloseButton;
	
	/// <summary>
	/// Stays -1 until composeContent runs, so Update does nothing before a message is set.
	/// </summary>
	protected int _MsgType = -1;
	
	void Awake(){
		awake();
	}
	
	// Use this for initialization
	void Start () 
	{
		start();
	}
	
	void Update()
	{
		// Type 0 is the heart gift set up in composeContent. While hearts are full, the accept
		// button is swapped for the full-hearts text. Objects are toggled only when the two states
		// disagree.
		if(_MsgType == 0  )
		{
			bool full = HeartManager.instance.isHeartsFull() ;
			if( full == _AcceptButton.gameObject.activeSelf)
			{
				_AcceptButton.gameObject.SetActive(!full);
				_TextExtra.gameObject.SetActive(full);
			}
				
		}
	}
	
	/// <summary>
	/// Removes all listeners from both buttons before dropping the references.
	/// </summary>
	public virtual void clean()
	{
		_ItemSprite=null;
		_ProfileFrame = null;
		_TextContent = null;
		_AcceptButton.interactiveObject.removeAllEventListeners();
		_AcceptButton = null;
		_CloseButton.removeAllEventListeners();
		_CloseButton = null;
	}
    
    public InteractiveObject closeButton{
        get{	
            return _CloseButton;
        }
    }
    
    public InteractiveObject acceptButton{
        get{	
            return _AcceptButton.interactiveObject;
        }
    }
	
	public virtual void composeContent(InboxMessage message){
		_MsgType = message.messageType;
		// Types 1 and 3 set no accept text, so the button keeps the text given in awake. Types not
		// listed keep only the defaults, apart from icon sizing and the sender image.
		switch(_MsgType){
            case 0:
                 _TextContent.text = TextManager.Instance.getText("TID_MESSAGE_HEART", new string[]{message.senderName.ToUpper(), "1"});
                _AcceptButton.text = TextManager.Instance.getText( "TID_FB_ACCEPT");

                
                _TextExtra.text = TextManager.Instance.getText( "TID_MESSAGE_HEART_FULL");
                
                bool full = HeartManager.instance.isHeartsFull() ;

                
                _AcceptButton.gameObject.SetActive(!full);
				_TextExtra.gameObject.SetActive(full);

                // icon
                _ItemSprite.spriteName = ICON_LIFE;
                break;
            case 1:
                // icon
                _ItemSprite.spriteName = ICON_LIFE;
                _TextContent.text = TextManager.Instance.getText("TID_MESSAGE_HEART_REQUEST");
                break;
            case 2:
                _TextContent.text = TextManager.Instance.getText( "TID_MESSAGE_KEY", new string[]{message.senderName.ToUpper()});
                _AcceptButton.text = TextManager.Instance.getText( "TID_FB_ACCEPT"); 
                // icon
                _ItemSprite.spriteName = ICON_KEY;
                // The key icon is set but made fully transparent.
                _ItemSprite.alpha = 0;
                break;
            case 3:
                _TextContent.text = TextManager.Instance.getText( "TID_MESSAGE_KEY_REQUEST");
                // icon
                _ItemSprite.spriteName = ICON_KEY;
                _ItemSprite.alpha = 0;
                break;
			case 5:
				_TextContent.text = TextManager.Instance.getText( "TID_MESSAGE_INVITATION_REWARD" );
				_AcceptButton.text = TextManager.Instance.getText( "TID_FB_ACCEPT"); 
				// icon
				_ItemSprite.spriteName = ICON_INVITE;
				break;
		}
        // Resizes the sprite from its current height after the icon has been chosen.
        Utils.setUISpriteSize(_ItemSprite, _ItemSprite.height, true);
        setImage(message.senderPic);
	}
	
	public  virtual void setImage(string url)
	{
		_ProfileFrame.setImage(url, -1);
	}
	
	
	// If AVOIDABLE OVERLOAD THIS _NAMES_ and do HERE the GetChild 
	
	protected virtual void awake()
	{
		_ProfileFrame =base.gameObject.GetComponentInChildren<FriendButton>();
		_TextContent = transform.Find("TextContent").GetComponent<UILabel>();
		_TextContent.text = "-";
		_TextExtra = transform.Find("TextExtra").GetComponent<UILabel>();
		_TextExtra.text = string.Empty;
		_ItemSprite = transform.Find("Item").GetComponent<UISprite>();

        // The accept button is found by this row's object name plus .AcceptButton, with
        // TID_FB_SEND as its first text.
        _AcceptButton = new TextButton( name +".AcceptButton", "TID_FB_SEND");
        _CloseButton = transform.Find("CloseButton").GetComponent<InteractiveObject>();
	}
	
	protected virtual void start()
	{}
}
