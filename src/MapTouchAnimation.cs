/*
 * Plays a map object's touch reaction at most once every seven seconds. touched plays a sound and
 * sets an Animator integer named after the object, and the next LateUpdate sets it back to 0. When
 * the device profile turns map animations off, Awake deactivates the object.
 */
using System;
using UnityEngine;

public class MapTouchAnimation : MonoBehaviour
{
	private const float		COOLDOWN = 7;
	
	private float 			_Timer			= 0;
	protected Animator 		_Anim;
	private int 			_StateIntPointer;
	private int 			_Current;
	public AudioManager.MAP_MONSTER_SOUND_ID 	_Id;

	void Awake()
	{
		if ( AssetSettings.deviceProfile().getAssetProfile().UseAnimationsMap   ) {
			_Anim = gameObject.GetComponent<Animator>();
			_StateIntPointer = Animator.StringToHash(name);
		} else {
			gameObject.SetActive(false);
		}
	}
	
	void Update()
	{
		if ( _Timer > 0 ) _Timer -= Time.deltaTime;
	}
	
	void LateUpdate()
	{
		if ( _Current > 0 ) {
			_Current = 0;
			_Anim.SetInteger(_StateIntPointer, _Current);
		}
	}
	
	public void touched()
	{
		if ( _Timer <=0 ) {
			// The integer Range excludes its upper bound, so values run from 1 to 99 and are never
			// 0.
			_Current = UnityEngine.Random.Range(1, 100);
			_Anim.SetInteger(_StateIntPointer, _Current);
			_Timer = COOLDOWN;
			AudioManager.PlayMapObjectSFX((int)_Id);
		}
	}
}
