/*
 * Component whose playBang sends the drums booster sound and whose destroyMe destroys its
 * GameObject.
 */
using UnityEngine;

public class BoosterAnimController2 : MonoBehaviour {

	public BoosterAnimController2()
	{
	}
	public void playBang()
	{
		AudioManager.sendSFXBoosterDrums();
	}
	public void destroyMe()
	{
		GameObject.Destroy(gameObject);
	}
}
