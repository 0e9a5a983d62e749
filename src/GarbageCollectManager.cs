/*
 * Unity component that holds a frameFreq setting, defaulting to 30.
 */
using UnityEngine;

public class GarbageCollectManager : MonoBehaviour {

    /// <summary>
    /// Public, so Unity serializes it and an Inspector value overrides 30.
    /// </summary>
    public int frameFreq = 30;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
