using UnityEngine;


/// <summary>
/// Disable an object (and all its children, they don't have the possibility to escape - insert Nature Montage) on Awake.
/// </summary>
public class DisableIfAndroidChina : DisableIfAndroid
{
	///This is nessary since the GamemanagerSocial needs object Awake for initializing its members.
	public override void awake()
	{
		// Same as the base: always deactivates this object on Awake.
		disable();
	}
}
