/*
 * Removes its own GameObject when destroyMe is called; playBang does nothing.
 */
using UnityEngine;

public class AnimationDestroyer : MonoBehaviour 
{
	public void destroyMe() 
	{
		Destroy(this.gameObject);
	}
	
	
	public void playBang()
	{
	}
}
