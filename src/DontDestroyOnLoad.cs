using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

	/// <summary>
	/// Keeps this object across scene loads; subclasses hook in through awake() instead of Awake.
	/// </summary>
	void Awake () {    
		DontDestroyOnLoad(gameObject);
		awake ();
	}
	
	public virtual void awake () {

	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}


}
