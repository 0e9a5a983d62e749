/*
 * Component whose playBang does nothing and whose destroyMe destroys its own GameObject.
 */
using UnityEngine;

public class BoosterAnimController5 : MonoBehaviour {

	public BoosterAnimController5()
	{
	}
	public void playBang()
	{
	}
	public void destroyMe()
	{
		GameObject.Destroy(gameObject);
	}
}
