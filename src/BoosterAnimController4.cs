/*
 * Component whose playBang does nothing and whose destroyMe destroys its own GameObject.
 */
using UnityEngine;

public class BoosterAnimController4 : MonoBehaviour {

	public BoosterAnimController4()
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
