/*
 * Component whose playBang does nothing and whose destroyMe destroys its own GameObject.
 */
using UnityEngine;

public class BoosterAnimController1 : MonoBehaviour {

	public BoosterAnimController1()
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
