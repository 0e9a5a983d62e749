/*
 * Text banner whose label width is capped at 95% of the screen width after each text change and
 * orientation adjustment.
 */
using UnityEngine;

public class BannerWithText : BannerBase {
	private UILabel 			_Label;

	void Awake()
	{
		_Label	= this.transform.FindChild("BannerLabel").gameObject.GetComponent<UILabel>();
	}

	public override void setText(string s){
		_Label.text = s;
		_Label.width = (int) Mathf.Min(_Label.width, ScreenSizer.NGUIScreenWidth * 0.95f);
	}

	public override void adjustOrientation(){
		base.adjustOrientation();
		_Label.width = (int) Mathf.Min(_Label.width, ScreenSizer.NGUIScreenWidth * 0.95f);
	}
}
