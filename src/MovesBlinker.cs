/*
 * Places a particle effect half the scaled design width to the left and half the design height up,
 * then activates and plays it. deActivate only hides the object.
 */
using UnityEngine;
	
public class MovesBlinker : MonoBehaviour {

	public ParticleSystem _Particle;
	
	public void activate()
	{
		position();
		gameObject.SetActive(true);
		_Particle.Play();
	}
	
	public void deActivate()
	{
		gameObject.SetActive(false);
	}
	
	public void position()
	{
		transform.position = new Vector3(-ScreenSizer.DEV_RESOLUTION_W * ScreenSizer.widthScale * 0.5f, ScreenSizer.DEV_RESOLUTION_H * 0.5f);
	}
}
