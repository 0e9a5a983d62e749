/*
 * Slides its own transform from a fixed hidden position to the position it had in the scene, then
 * shows a buy button and two labels after a short delay. Start records the show position and moves
 * the panel to the hide position, so animateIn must be called after Start. Update applies the main
 * tween to the panel's position. When the list tween is animating, it drives a horizontal list's y
 * from progression.y and the list panel's alpha from progression.z.
 */
using UnityEngine;
	
public class BuyMoreMovesPanel : MonoBehaviour {
	private GameObject _MainObj;
	private TextButton _BuyButton;
	
	private UILabel _BottomDecs;
	private UILabel _BottomTitle;

	private BaseListHorizontal _List;
	
	private Tweener _ListTweener;
	private Tweener _MainTweener;
	
	private Vector3 _ShowPos = new Vector3();
	/// <summary>
	/// The hidden position is 590 units below the parent's origin, in local coordinates.
	/// </summary>
	private Vector3 _HidePos = new Vector3(0, -590, 0);
	 
	void Start () 
	{
		 _ListTweener = new Tweener();
		 _MainTweener = new Tweener();
		
		_MainObj = transform.gameObject;
		
		if(_MainObj != null)
		{
			// The position set in the scene becomes the target that animateIn slides to.
			_ShowPos = transform.localPosition;
			transform.localPosition = _HidePos;
			
			
			_BuyButton = new TextButton("Bottom.BuyMoreMovesButton", "TID_BUY", true);
			_BuyButton.interactiveObject.addEventListener("OnClick", LoginOnClick);
			//hide the button
			_BuyButton.visible = false;
			
			
			//find the label
			_BottomDecs = _MainObj.transform.Find("BottomDesc").GetComponent<UILabel>();
			_BottomDecs.gameObject.SetActive(false);
			_BottomDecs.text = TextManager.Instance.getText("TID_BUY");
			
			_BottomTitle = _MainObj.transform.Find("BottomTitle").GetComponent<UILabel>();
			_BottomTitle.gameObject.SetActive(false);
			_BottomTitle.text = TextManager.Instance.getText("TID_BUY");
		}
		else{
			Debug.LogError("Cant Find Main GameObject");
		}
	}
	
	void Update () 
	{
		if(_ListTweener != null && _ListTweener.animating)
		{
			_ListTweener.update();
			
			Vector3 pos = _List.rootGameObject.transform.localPosition;
			pos.y = _ListTweener.progression.y;
			_List.rootGameObject.transform.localPosition = pos;
			// The list tween's z component carries alpha, not depth.
			_List.uiPanel.alpha = _ListTweener.progression.z;
		}
		if(_MainTweener != null && _MainTweener.animating)
		{
			_MainTweener.update();
			transform.localPosition = _MainTweener.progression;
		}
	}
	
	public void clean()
	{
	}
	
	public void animateIn()
	{
		_MainTweener.easeFromTo(_HidePos, _ShowPos , .5F, Easing.BackEaseOut, null);
		// The button and labels appear 0.4 seconds into the 0.5 second slide, just before it
		// settles.
		Invoke("ShowBuyItem", 0.4f);
	}
	
	private void LoginOnClick(IBaseEvent baseEvent = null)
	{
	}
	
	public void buyMovesClicked()
	{
		//hide the button
		_BuyButton.visible = false;
		// Hides the button and both labels again, the reverse of ShowBuyItem.
		_BottomDecs.gameObject.SetActive(false);
		_BottomTitle.gameObject.SetActive(false);
	}
	
	private void ShowBuyItem()
	{
		_BuyButton.visible = true;
		_BottomDecs.gameObject.SetActive(true);
		_BottomTitle.gameObject.SetActive(true);
	}
}
