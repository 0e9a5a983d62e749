/*
 * Friend-list popup whose action button, active only with a Facebook session, sends hearts to the
 * Facebook ids of the checked friends and then closes.
 */
using SimpleJSON;

public class HeartSendingPopup : FriendListPopupBase
{
	protected override void initBG()
	{
		base.initBG();
		_TitleLabel.text = TextManager.Instance.getText("TID_POPUP_SEND_HEARTS_TITLE");
		_ActionButton.text = TextManager.Instance.getText("TID_FB_SEND");
		_ActionButton.setActive(FacebookConnectHandler.hasActiveSession);
		_ActionButton.interactiveObject.addEventListener("OnClick", sendHeartsPressed);
	}

	private void sendHeartsPressed(IBaseEvent baseEvent)
	{
		JSONArray jSONArray = new JSONArray();
		if (_FriendItems != null)
		{
			for (int i = 0; i < _FriendItems.Length; i++)
			{
				if (_FriendItems[i]._Checkbox.value)
				{
					// Checkbox row i maps to _Friends[i] by index.
					jSONArray.Add(FriendListPopupBase._Friends[i].facebookId);
				}
			}
		}
		// With no friend checked nothing is sent and the popup stays open.
		if (jSONArray.Count > 0)
		{
			FacebookConnectHandler.sendHeartsTo(jSONArray);
			closePressed();
		}
	}
}
