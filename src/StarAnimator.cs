/*
 * Plays a 1.5-second scale pulse on a star when animateScale is called; animateScale also
 * activates the star's match-effect child.
 */
using UnityEngine;

public class StarAnimator : MonoBehaviour {
	
	public const string STAR_EMPTY = "star_empty";
	public const string STAR_FULL = "star_full";
	
	private float _TimeElapsed;
	private float _Duration = 1.5f;

	public void animateScale(){
		_TimeElapsed = 0;
		transform.FindChild("Match_effect_01").gameObject.SetActive(true);
	}

	private void Start(){
		// Starting the timer at the duration keeps Update idle until animateScale resets it.
		_TimeElapsed = _Duration;
	}

	private void Update(){
		if(_TimeElapsed < _Duration){
			float t = 0;
			
			// The easing runs from 0 to 1 over the duration, so the scale starts at 1.5 and
			// settles near 1.0, with the back easing's overshoot around that path.
			t = 1.5f  -0.5f * Easing.BackEaseInOut(_TimeElapsed,0,1,_Duration);
			
			transform.localScale = new Vector3(t,t,t);
			
			_TimeElapsed += Time.deltaTime;
		}
	}
	
	[ContextMenu("Trigger Animator")]  
	private void trigger(){
		animateScale();
	}
}
