/*
 * Puts the wand's particles on the NGUITopAll layer at start.
 */
using UnityEngine;

public class WandScript : MonoBehaviour
{
	void Start () 
	{
		_Particles.gameObject.layer = LayerMask.NameToLayer("NGUITopAll");
	}
	
	void Update () 
	{
	
	}
	
	public ParticleSystem _Particles;
}
