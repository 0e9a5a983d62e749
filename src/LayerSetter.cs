/*
 * Resolves _LayerName to a layer number at start and assigns it to this object and, by recursion,
 * to every descendant.
 */
using UnityEngine;

public class LayerSetter : MonoBehaviour {

	public string _LayerName;
	private int _LayerInt;

	// Use this for initialization
	void Start () {
		_LayerInt = LayerMask.NameToLayer(_LayerName);

		setLayer(transform);
	}

	void setLayer(Transform t)
	{
		t.gameObject.layer = _LayerInt;

		foreach(Transform child in t)
		{
			setLayer(child);
		}
	}

}
