/*
 * Final-level banner that adds a full-screen fade, a character group and staggered confetti on top
 * of the base slide. Awake builds the fade sprite and starts it fading in, with the characters at
 * zero scale. After the drop-in, the characters grow, hold for CHARACTERS_STAY_DELAY, then shrink.
 * At the end of the close slide, destruction waits until the fade has faded back out. update runs
 * all these tweens beside the base one and switches on one more confetti system every
 * PARTICLE_INTERVAL seconds.
 */
using UnityEngine;

public class BannerGrandeFinal : BannerBase {
	protected const float		TRANSITION_DURATION_FADE_IN		= 0.5f;
	protected const float		TRANSITION_DURATION_CHAR		= 0.3f;
	protected const float		CHARACTERS_STAY_DELAY			= 0.7f;
	protected const float		FADE_STAY_DELAY					= 0.5f;
	protected const float		TRANSITION_DURATION_FADE_OUT	= 1f;

	protected const float		PARTICLE_INTERVAL				= 0.4f;

	protected const float		FADE_SIZE_MULTIPLIER			= 2f;

	protected const string		FADE_SPRITE_NAME				= "dark_background_01";

	private UILabel 			_Label;
	protected Tweener			_FadeTween, _CharacterInTween, _CharacterOutTween;
	protected UISprite			_Fade;
	protected float				_ParticleTimer;

	public Transform			_Characters;
	private int					_ConfettiCounter;

	public ParticleSystem[]		_Confettis;

	void Awake()
	{
		_Label	= this.transform.FindChild("BannerLabel").gameObject.GetComponent<UILabel>();

		makeFade();

		_FadeTween = new Tweener();
		// The fade tween animates a Vector3, but update reads only x, as the sprite's alpha.
		_FadeTween.easeFromTo(Vector3.zero, Vector3.one, TRANSITION_DURATION_FADE_IN, Easing.QuadEaseOut);
		_Characters.localScale = Vector3.zero;
	}

	public override void setText(string s){
		_Label.text = s.ToUpper();
	}

	protected override void transitionInEnded(){
		base.transitionInEnded();
		_CharacterInTween = new Tweener();
		_CharacterInTween.easeFromTo(Vector3.zero, Vector3.one, TRANSITION_DURATION_CHAR, Easing.QuadEaseOut, transitionCharactersEnded);
	}

	protected void transitionCharactersEnded(){
		Invoke("hideChars", CHARACTERS_STAY_DELAY);
	}

	public void hideChars(){
		_CharacterOutTween = new Tweener();
		// The shrink starts from the current scale, so an early close begins from wherever the
		// grow-in reached. It calls doCloseAnim when it ends.
		_CharacterOutTween.easeFromTo(_Characters.localScale, Vector3.zero, TRANSITION_DURATION_CHAR, Easing.QuadEaseOut, doCloseAnim);
		
	}

	public override void doCloseAnim(){
		// Clearing the in tween lets update drive the shrink, because update prefers the in tween
		// whenever it is animating.
		_CharacterInTween = null;
		hideChars();
		base.doCloseAnim();
	}

	protected override void transitionOutEnded(){
		base.transitionOutEnded();
		// This undoes the base flag so base.update does not destroy the banner yet. closeFinally
		// sets the flag again once the fade-out ends.
		_ClosedAndOut = false;
		_FadeTween = new Tweener();
		_FadeTween.easeFromTo(Vector3.one, Vector3.zero, TRANSITION_DURATION_FADE_OUT, Easing.QuadEaseOut, closeFinally);
	}

	protected void closeFinally(){
		_ClosedAndOut = true;
	}

	protected override void update(){
		base.update();

		_ParticleTimer += Time.deltaTime;
		// The timer resets to zero rather than subtracting the interval, so a long frame gives at
		// most one new confetti system.
		if(_ParticleTimer > PARTICLE_INTERVAL){
			doRandomParticle();
			_ParticleTimer = 0;
		}

		if(_FadeTween != null && _FadeTween.animating){
			_FadeTween.update();
			_Fade.alpha = _FadeTween.progression.x;
		}

		if(_CharacterInTween != null && _CharacterInTween.animating){
			_CharacterInTween.update();
			_Characters.localScale = _CharacterInTween.progression;
		}else if(_CharacterOutTween != null && _CharacterOutTween.animating){
			_CharacterOutTween.update();
			_Characters.localScale = _CharacterOutTween.progression;
		}
	}

	protected void makeFade(){
		_Fade = new GameObject().AddComponent<UISprite>();
		_Fade.gameObject.layer = LayerMask.NameToLayer("UILayerOnTop");
		
		UIAnchor anc			= _Fade.gameObject.AddComponent<UIAnchor>();
		anc.runOnlyOnce 		= false;
		anc.side 				= UIAnchor.Side.Center;

		UISprite bgref			= this.transform.FindChild("BG").GetComponent<UISprite>();

		// Two below the BG depth, so the fade draws behind the banner art.
		_Fade.depth				= bgref.depth - 2;

		_Fade.transform.parent  = this.transform;
		_Fade.transform.localScale = Vector3.one;
		_Fade.transform.position = new Vector3(0f, 0f, 10f);

		_Fade.atlas 				= bgref.atlas;
		_Fade.type = UIBasicSprite.Type.Sliced;
		
		_Fade.name					= _Fade.spriteName 	= FADE_SPRITE_NAME;

		// A square twice the design height on each side, scaled by bigWidthScale and rounded up.
		_Fade.width 				= Mathf.CeilToInt(ScreenSizer.DEV_RESOLUTION_H * FADE_SIZE_MULTIPLIER * ScreenSizer.bigWidthScale);
		_Fade.height 				= Mathf.CeilToInt(ScreenSizer.DEV_RESOLUTION_H * FADE_SIZE_MULTIPLIER * ScreenSizer.bigWidthScale);
	}
	
	
	[ContextMenu("doRandomParticle")]
	private void doRandomParticle(){
		// Each call enables the next confetti system in array order. Once all are on, further
		// calls do nothing.
		if(_ConfettiCounter < _Confettis.Length){
			ParticleSystem p = _Confettis[_ConfettiCounter];
			p.gameObject.SetActive(true);
			// The layer is set on the system and its direct children only.
			p.gameObject.layer = LayerMask.NameToLayer("NGUITopAll");
			
			foreach(Transform t in p.transform){
				t.gameObject.layer = LayerMask.NameToLayer("NGUITopAll");
			}
			
			_ConfettiCounter++;
		}
	}

	[ContextMenu("Test")]
	private void TestUi(){
		makeFade();
	}
}
