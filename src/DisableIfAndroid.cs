using UnityEngine;


/// <summary>
/// Disable an object (and all its children, they don't have the possibility to escape - insert Nature Montage) on Awake.
/// </summary>
public class DisableIfAndroid : MonoBehaviour 
{
	///This is nessary since the GamemanagerSocial needs object Awake for initializing its members.
	public virtual void awake()
	{
		disable();
	}
	
	/// <summary>
	/// Unity calls Awake, which forwards to the virtual awake so subclasses can replace what
	/// happens.
	/// </summary>
	private void Awake()
	{
		awake();
	}
	
	public void disable()
	{
		if(gameObject != null)
    		gameObject.SetActive(false);	
	}
}
