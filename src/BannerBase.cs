/*
 * Base banner that drops in from above, waits, then slides off below and destroys itself. Start
 * parents it under the UI root and tweens it from UP to the centre, and Update writes whichever
 * tween is current into localPosition. doCloseAnim, usually scheduled by setDelay, tweens toward
 * DOWN and sets _ClosedAndOut at the end. The next Update with no tween running fires the close
 * callback, destroys the object and clears PopupManager's banner if it is this one.
 */
using UnityEngine;

public class BannerBase : MonoBehaviour {
	protected Tweener 				_TransitionTween;
	protected bool					_IsClosing;
	protected bool					_ClosedAndOut;
	protected float					_Delay = 2f;

	protected UIPanel				_Panel;

	protected float					SHOW_TIME = 0.7f;
	protected float					HIDE_TIME = 0.5f;

	/// <summary>
	/// UP and DOWN sit 1.3 times half the design height above or below centre, so the banner starts
	/// and ends beyond the screen edge.
	/// </summary>
	protected Vector3				UP	 	= new Vector3(0, ScreenSizer.DEV_RESOLUTION_H/ 2f * 1.3f,0);
	protected Vector3				DOWN	= new Vector3(0,-ScreenSizer.DEV_RESOLUTION_H/ 2f * 1.3f,0);

	private PopupManager.bannerClosedDelegate _CloseCallback;

	void Start(){
		_TransitionTween = new Tweener();
		this.transform.parent = GeneralManager.getUIParent();
		this.transform.localPosition = UP;
		adjustOrientation();
		_TransitionTween.easeFromTo(this.transform.localPosition, Vector3.zero, SHOW_TIME, Easing.ElasticEaseOut, transitionInEnded);
	}

	public virtual void setDepth(int i){
		if(_Panel == null){
			_Panel = GetComponent<UIPanel>();
		}
		
		_Panel.depth = i;
	}

	void Update () {
		update();
	}

	protected virtual void update(){
		if(_TransitionTween.animating){
			_TransitionTween.update();
			this.transform.localPosition = _TransitionTween.progression;
		}else if(_ClosedAndOut){
			if(_CloseCallback != null){
				_CloseCallback();
			}

			GameObject.Destroy(this.gameObject);

			if(PopupManager.instance.Banner == this)
				PopupManager.instance.nullBanner();
		}
	}

	protected virtual void transitionInEnded(){

	}

	protected virtual void transitionOutEnded(){
		_ClosedAndOut = true;
	}

	public virtual void doCloseAnim(){
		// _IsClosing turns repeat calls, such as a manual close plus the delayed Invoke, into
		// no-ops.
		if(!_IsClosing){
			TutorialManager.reportBannerClosing(this.GetType());
			_TransitionTween = new Tweener();
			_TransitionTween.easeFromTo(this.transform.localPosition, DOWN, HIDE_TIME, Easing.QuadEaseIn, transitionOutEnded);
			_IsClosing = true;
		}
	}
	
	public virtual void setText(string s){

	}

	public virtual void setCallBack(PopupManager.bannerClosedDelegate callBack){
		_CloseCallback = callBack;
	}

	public void setDelay(float delay){
		// A zero or negative delay falls back to _Delay, which is 2 seconds unless a subclass
		// changes it.
		if(delay <= 0){
			Invoke("doCloseAnim", _Delay);
		}else{
			Invoke("doCloseAnim", delay);
		}
	}

	public virtual void adjustOrientation(){
		// Wider screens get only 45% of the extra scale, so widthScale 1.4 gives 1.18, while
		// narrower ones scale fully. Dividing the BG width by the scale keeps it at 1.1 times
		// NGUIScreenWidth either way.
		if(ScreenSizer.widthScale >= 1f){
			float mod = Mathf.Max(0, ScreenSizer.widthScale - 1f);
			this.transform.localScale 		= Vector3.one * (1f + mod*0.9f/2f);
			this.transform.FindChild("BG").GetComponent<UISprite>().width = (int)(ScreenSizer.NGUIScreenWidth*1.1f/this.transform.localScale.x);
		}else{
			this.transform.localScale 		= Vector3.one * ScreenSizer.widthScale;
			this.transform.FindChild("BG").GetComponent<UISprite>().width = (int)(ScreenSizer.NGUIScreenWidth*1.1f/this.transform.localScale.x);
		}
	}
}
