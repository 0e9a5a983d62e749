using UnityEngine;

/// <summary>
/// Holds a RoadBlockItem reference set in the inspector; it has no behaviour of its own.
/// </summary>
public class RoadBlockHandler : MonoBehaviour 
{
    public RoadBlockItem _RoadBlockItem;
	public RoadBlockHandler() 
    {
        
	}

    // Use this for initialization
    private void Start()
    {
        
	
	}
	
	// Update is called once per frame
	private void Update() 
    {
	
	}
}
