/*
 * Shows the player's inbox: on opening it asks GeneralManager to refresh the inbox and waits for
 * an InboxLoaded or InboxNotLoaded event, then builds one panel per message from
 * GeneralManager.inboxList. Each panel's accept and close buttons carry the message id; clicking
 * one removes the panel at once and sends a UsedItemRequest, and on success an accepted message
 * grants its reward by type. Only one request is in flight at a time, tracked in _HandlingMessage.
 * Timed inbox polling is stopped once the popup has opened and restarted after it closes.
 */
using UnityEngine;
using com.valnoza.services;
using com.valnoza.services.account;

public class InboxPopup : PopupBase
{
	protected BaseListVertical _List;
	
	protected InteractiveObject _ClickOutside;
	
	protected UILabel _LoadingLabel;
	
	protected TextButton _BackButton;
	
	protected UIPanel _TopPanel;
	
	protected UIPanel _ScrollPanel;
	
	/// <summary>
	/// True from initBG until the opening transition ends; cancelPressed and isTransitioningIn read
	/// it.
	/// </summary>
	private bool _IsOpening;
	private Transform _Title;

	/// <summary>
	/// Non-null while a UsedItemRequest is waiting for its reply; deleteMessageSuccess reads its
	/// type and sender before clearing it.
	/// </summary>
	private InboxMessage _HandlingMessage;
	private bool _HandlingAccepted;

	protected override void initBG()
	{
		base.initBG();
		_IsOpening = true;
		_TopPanel = base.transform.FindChild ("TopPanel").GetComponent<UIPanel>();
		// The top panel sits two depths above the popup panel and the list one above, so the title
		// and back button draw over scrolled messages.
		_TopPanel.depth = _Panel.depth + 2;
		_ScrollPanel = base.transform.FindChild ("InboxList").GetComponent<UIPanel>();
		_Title = _TopPanel.transform.FindChild("PopupTitleBarFree");
		_ClickOutside = base.transform.FindChild ("CloseCollider").GetComponent<InteractiveObject>();
		addButton(_ClickOutside.gameObject, false);
		_ClickOutside.addEventListener("OnPress", cancelPressed);
		// Enabled only in transitionInEnded, so a press during the opening animation cannot close
		// the popup.
		_ClickOutside.enabled = false;
		_LoadingLabel = base.transform.FindChild ("LoadingLabel").GetComponent<UILabel>();
		_LoadingLabel.gameObject.SetActive (true);
		_LoadingLabel.text = TextManager.Instance.getText("TID_FB_LOADING");
		_List = new BaseListVertical ("InboxList", null, 10f);
		_List.uiPanel.depth = _Panel.depth + 1;
		// When updateInbox returns false no load is awaited and the failure text is shown
		// immediately.
		if (GeneralManager.updateInbox ())
		{
			GeneralManager.instance.addEventListener("InboxLoaded", inboxLoaded);
			GeneralManager.instance.addEventListener("InboxNotLoaded", inboxNotLoaded);
		}
		else 
		{
			inboxNotLoaded();
		}
		_BackButton = new TextButton("TopPanel.BackButton", "TID_BUTTON_BACK_TO_GAME", true);
		_BackButton.interactiveObject.addEventListener("OnClick", cancelPressed);
		positionComponents();
	}

	private void positionComponents()
	{
		Vector3 localPosition = _Title.localPosition;
		localPosition.y = getPopupSize().y / 2f - 200f;
		Vector3 vector = new Vector3((0f - getPopupSize().x) / 13f, (0f - getPopupSize().y) / 2f + 200f, 0f);
		_Title.localPosition = localPosition;
		_BackButton.interactiveObject.transform.localPosition = vector;
		// The list's clip region fills 80% of the gap between title and back button, centered
		// between them: for a popup 2000 high, title y = 800, button y = -800, gap 1600, clip
		// offset 0, clip height 1280.
		float num = localPosition.y - vector.y;
		float num2 = num / 2f;
		_ScrollPanel.transform.localPosition = Vector3.left * 100f;
		_ScrollPanel.clipOffset = new Vector2(0f, localPosition.y - num2);
		_ScrollPanel.baseClipRegion = new Vector4(0f, 0f, 1460f, num * 0.8f);
		moveToTop();
	}

	public override void adjustOritentation()
	{
		base.adjustOritentation();
		// The popup height depends on the current scale, so the background is resized before
		// laying out again.
		_BGRect.width = (int)getPopupSize().x;
		_BGRect.height = (int)getPopupSize().y;
		positionComponents();
	}
	
	public override void closePressed()
	{
		// Clears the unread-messages flag whenever the popup is closed through this path.
		GeneralManager.hasInboxMessages = false;
		base.closePressed();
	}
	
	private void removeListeners()
	{
		GeneralManager.instance.removeEventListener("InboxLoaded", inboxLoaded);
		GeneralManager.instance.removeEventListener("InboxNotLoaded", inboxNotLoaded);
	}
	
	private void inboxLoaded(IBaseEvent baseEvent = null)
	{
		// Both outcomes unsubscribe from both events, so whichever arrives first is handled once.
		removeListeners();
		_LoadingLabel.gameObject.SetActive(false);
		showInboxMessages();
	}
	
	private void inboxNotLoaded(IBaseEvent baseEvent = null)
	{
		removeListeners();
		if(FacebookConnectHandler.hasActiveSession)
			_LoadingLabel.text = TextManager.Instance.getText("TID_INBOX_ERROR");
		else 
			_LoadingLabel.text = TextManager.Instance.getText("TID_FB_NOT_LOGGED_IN");
		
	}
	
	private void showInboxMessages()
	{
		if (GeneralManager.inboxList.Count > 0)
		{

			InboxPanel inboxPanel = null;
			InboxMessage	message	= null;
			foreach(var item in GeneralManager.inboxList)
			{
				message	= item.Value;
				if (message != null)
				{
					inboxPanel	= (_List.addInstantiate("Prefabs/InboxMessage", 1f)).gameObject.GetComponent<InboxPanel>();
					// The message id becomes the panel's name and both buttons' stringId, which
					// the click handlers pass to removeFromList and handleMessage.
					inboxPanel.gameObject.name		= message.messageId;
					inboxPanel.composeContent(message);
					
					inboxPanel.closeButton.stringId	= inboxPanel.gameObject.name;
					// Existing listeners are cleared first so each button has exactly one click
					// handler.
					inboxPanel.closeButton.removeAllEventListeners();
					inboxPanel.closeButton.addEventListener("OnClick", messageCloseClicked);
					
					inboxPanel.acceptButton.stringId	= inboxPanel.gameObject.name;
					inboxPanel.acceptButton.removeAllEventListeners();
					inboxPanel.acceptButton.addEventListener("OnClick", messageAcceptClicked);
				}
			}

			positionComponents();
		}
		else
		{
			_LoadingLabel.gameObject.SetActive(true);
			_LoadingLabel.text = TextManager.Instance.getText("TID_NO_MESSAGES");
		}
	}
	
	protected void messageAcceptClicked(IBaseEvent baseEvent = null)
	{
		string id = baseEvent.target.GetComponent<InteractiveObject>().stringId;
		
		Debug.Log ("Try to consume: " + id);
		// The panel leaves the list straight away, before the server replies.
		_List.removeFromList(id);
		handleMessage(id, true);
		moveToTop();
	}

	protected void messageCloseClicked(IBaseEvent baseEvent = null)
	{
		string id = baseEvent.target.GetComponent<InteractiveObject>().stringId;
		
		Debug.Log ("Try to delete: " + id);
		_List.removeFromList(id);
		handleMessage(id, false);
		moveToTop();
	}

	private void handleMessage(string id, bool accept)
	{
		// A click while another request is pending is only logged; that message is not sent.
		if(_HandlingMessage == null)
		{
			InboxMessage message;
			if(GeneralManager.inboxList.TryGetValue(id, out message))
			{
				_HandlingMessage = message;
				_HandlingAccepted = accept;
				var request = new UsedItemRequest(GeneralManager.getPlayerUid(), _HandlingMessage, accept);
				HandleServerRequestsHTTP.sendRequest(request, deleteMessageSuccess, deleteMessageError, true);
			}
		}
		else
		{
			Debug.LogError("Cant handle message id: " + id + " still handling id: " + _HandlingMessage.messageId + " type: " + _HandlingMessage.messageType);
		}
	}

	private void handleRoadBlockMessage()
	{
		FacebookUser user = new FacebookUser();
		int levelId = GeneralManager.getActiveRoadBlockLeveId();
		// A level id above 0 means a roadblock is active; the sender is recorded as a helper, and
		// once three or more helpers are stored the roadblock is removed.
		if(levelId > 0)
		{
			user.facebookId = _HandlingMessage.senderId;
			user.facebookFirstName = _HandlingMessage.senderName;
			GeneralManager.setRoadBlockHelperForLevel(user, levelId);
			
			
			FacebookUser[] helpers = GeneralManager.getRoadBlockHelpersForLevel(levelId);
			// Reports the level as levelIDToStart minus one.
			CRM.sendEvent("gameplay", "paywall", null, "paywall_invite_accepted", null, (GeneralManager.instance.levelIDToStart-1).ToString(), null);
			//Check if we have 3 helpers already, in that case just remove it
			if(helpers != null && helpers.Length >= 3)
			{
				GeneralManager.removeCurrentRoadblock("paywall_friends_unlocked");
			}
			
			GeneralManager.instance.dispatch(new BaseEvent("RoadBlockMessageUsed"));
		}
	}

	private void deleteMessageSuccess(ServiceResponse response)
	{
		// Rewards apply only to accepted messages: type 0 adds a heart, 2 records a roadblock
		// helper, 5 credits 100 soft currency; other types grant nothing. _HandlingMessage is
		// cleared only afterwards because handleRoadBlockMessage reads it.
		if(_HandlingAccepted)
		switch(_HandlingMessage.messageType)
		{
		
		case 0:
			HeartManager.instance.addHeart();
			break;
		case 2:
			handleRoadBlockMessage();
			break;
		case 5:
			SoftCurrencyManager.creditBalance(100);
			break;
		}
		_HandlingMessage = null;
		if(_List.Count ==  0) //  if no inbox messages left, close popup
		{
			closePopup();
		}
		moveToTop();
	}

	private void deleteMessageError(ServiceResponse response)
	{
		// Freeing the slot lets another message be handled; the failed message's panel stays
		// removed.
		_HandlingMessage = null;
		
		if(response != null)
		{
			Debug.LogError("deleteMessageError: " + response.ToString());
		}
		else
		{
			Debug.LogError("deleteMessageError: Server Did Not Respond");
		}
		moveToTop();
	}

	private void disableAllMessages()
	{
		_LoadingLabel.gameObject.SetActive(true);
		_List.rootGameObject.SetActive(false);
	}
	
	private void enableAllMessages()
	{
		_LoadingLabel.gameObject.SetActive(false);
		_List.rootGameObject.SetActive(true);
	}
	
	protected override void update()
	{
		base.update();
	}
	
	protected void moveToTop()
	{
		_List.uiScrollView.SetDragAmount(0, 0, false);
		_List.uiScrollView.ResetPosition();
	}
	
	protected override void transitionInEnded()
	{
		_IsOpening = false;
		_ClickOutside.enabled = true;
		base.transitionInEnded();
		// Polling stops only after the popup is fully open and restarts in transitionOutEnded.
		GeneralManager.stopInboxTimedCalls();
	}
	
	protected override void transitionOutEnded()
	{
		_IsOpening = false;
		base.transitionOutEnded();
		GeneralManager.startInboxTimedCalls();
	}
	
	protected virtual bool isTransitioningIn()
	{
		if(_IsOpening && transitioning)
			return true;
		return false;
	}
	
	public override void clean()
	{
		_ClickOutside.removeAllEventListeners();
		removeListeners();
		// Unregisters the reply callbacks that handleMessage passed to sendRequest.
		HandleServerRequestsHTTP.tryRemoveCallback(deleteMessageSuccess);
		HandleServerRequestsHTTP.tryRemoveCallback(deleteMessageError);
		base.clean();
	}

	public void cancelPressed(IBaseEvent e)
	{
		// Ignored during any transition, including the opening one.
		if(!_IsOpening && !transitioning)
			closePopup();
	}
	
	public string composeInboxText(int messageType)
	{
		// Returns the same fixed string for every messageType.
		return "Real text will come from TID file";
	}
	 
	protected override Vector2 getPopupSize()
	{
		// Height grows as smallWidthScale shrinks: DEV_RESOLUTION_H plus 100, divided by the
		// scale.
		return new Vector2(1600f, (float)(ScreenSizer.DEV_RESOLUTION_H + 100) / ScreenSizer.smallWidthScale);
	}
	
	protected override Vector3 getStartOffsetPosition()
	{
		return (Vector3.right) + (_SavedRelativePos);
	}
	
}
