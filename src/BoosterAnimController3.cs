/*
 * Component whose playBang does nothing and whose destroyMe destroys its own GameObject.
 */
using UnityEngine;

public class BoosterAnimController3 : MonoBehaviour {

    public BoosterAnimController3()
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
