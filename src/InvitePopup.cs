/*
 * Friend-list popup whose action button, active only with a Facebook session, opens a Facebook
 * invite for the checked friends and closes when the invite is not cancelled.
 */
using System.Collections.Generic;
using Facebook;
using SimpleJSON;

public class InvitePopup : FriendListPopupBase
{
	protected override void initBG()
	{
		base.initBG();
		_TitleLabel.text = TextManager.Instance.getText("TID_POPUP_INVITE_FB_TITLE");
		_ActionButton.text = TextManager.Instance.getText("TID_FB_INVITE_BUTTON");
		_ActionButton.setActive(FacebookConnectHandler.hasActiveSession);
		_ActionButton.interactiveObject.addEventListener("OnClick", invitePressed);
	}

	private void invitePressed(IBaseEvent baseEvent)
	{
		List<string> list = new List<string>();
		if (_FriendItems != null)
		{
			for (int i = 0; i < _FriendItems.Length; i++)
			{
				if (_FriendItems[i]._Checkbox.value)
				{
					// Row i maps to _Friends[i]; with nothing checked an empty array is still
					// passed to startInvite.
					list.Add(FriendListPopupBase._Friends[i].facebookId);
				}
			}
		}
		FacebookConnectHandler.startInvite(list.ToArray(), inviteDone);
	}

	private void inviteDone(FBResult result)
	{
		JSONNode jSONNode = JSONNode.Parse(result.Text);
		if (!jSONNode["cancelled"].AsBool)
		{
			closePressed();
		}
	}

	private void inviteNonPlaying(IBaseEvent baseEvent = null)
	{
		// Passes null instead of a recipient list.
		FacebookConnectHandler.startInvite(null, inviteDone);
	}
}
