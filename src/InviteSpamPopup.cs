/*
 * Popup with three localized info rows and a Facebook button that opens an invite with no preset
 * recipients, closing when the invite result is not cancelled. Network access decides whether the
 * button or the no-connection label is shown.
 */
using Facebook;
using SimpleJSON;
using UnityEngine;

public class InviteSpamPopup : PopupBase
{
	private FacebookButton _FacebookButton;

	private UILabel _NoConnectionLabel;

	protected override void initBG()
	{
		base.initBG();
		base.transform.FindChild("Panel1").Find("Label").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_POPUP_INVITE_FB_ROW_1");
		base.transform.FindChild("Panel2").Find("Label").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_POPUP_INVITE_FB_ROW_2");
		base.transform.FindChild("Panel3").Find("Label").GetComponent<UILabel>().text = TextManager.Instance.getText("TID_POPUP_INVITE_FB_ROW_3");
		_TitleLabel.text = TextManager.Instance.getText("TID_POPUP_INVITE_FB_TITLE");
		_FacebookButton = new FacebookButton("InviteSpamPopup.FBConnectButton", false);
		// The button's own listeners are cleared so a click only starts the invite.
		_FacebookButton.interactiveObject.removeAllEventListeners();
		_FacebookButton.interactiveObject.addEventListener("OnClick", inviteNonPlaying);
		// Button and no-connection label are shown in opposite cases of the same NetworkAccess
		// check.
		_FacebookButton.visible = HandleServerRequestsHTTP.NetworkAccess;
		_FacebookButton.text = TextManager.Instance.getText("TID_FB_INVITE_BUTTON");
		_NoConnectionLabel = base.transform.FindChild("ConnectionLabel").GetComponent<UILabel>();
		_NoConnectionLabel.text = TextManager.Instance.getText("TID_POPUP_CONNECT_FB_NO_CONNECTION");
		_NoConnectionLabel.enabled = !HandleServerRequestsHTTP.NetworkAccess;
	}

	/// <summary>
	/// Empty so the base close-button placement is skipped.
	/// </summary>
	protected override void setCloseButtonPlacement()
	{
	}

	private void inviteNonPlaying(IBaseEvent baseEvent = null)
	{
		FacebookConnectHandler.startInvite(null, inviteDone);
	}

	private void inviteDone(FBResult result)
	{
		UnityEngine.Debug.Log("Invite Request Callback");
		// result.Text is parsed as JSON; only a true cancelled field keeps the popup open.
		JSONNode jSONNode = JSONNode.Parse(result.Text);
		if (!jSONNode["cancelled"].AsBool)
		{
			closePressed();
		}
	}

	protected override Vector2 getPopupSize()
	{
		return new Vector2(1400f, 1750f);
	}
}
