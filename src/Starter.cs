/*
 * Turns on the GameManager object the first time any key or mouse button is pressed.
 */
using UnityEngine;

public class Starter : MonoBehaviour
{

    private bool _Done = false;

	void Awake ()
    {

    }
	
	void Update ()
    {
        if( Input.anyKeyDown && !_Done )
        {
            GameManager.instance.gameObject.SetActive(true);
            _Done = true;
        }
	}
}
