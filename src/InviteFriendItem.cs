/*
 * Fills one invite-list row from a FacebookUser, putting a shortened name in the label and loading
 * the picture into the image.
 */
using UnityEngine;

public class InviteFriendItem : MonoBehaviour {
	public UILabelCustom _NameLabel;
	public UIToggle _Checkbox;
	public FacebookUser _User;
	public DynamicWWWImage _Image;

	public void setUser(FacebookUser fbu) {
		_User = fbu;
		_NameLabel.text = fbu.getShortName(20);
		_Image.loadImage(fbu.getPictureUrl(200));
	}
}
