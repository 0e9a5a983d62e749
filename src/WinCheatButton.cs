/*
 * Debug-only button that deactivates itself at Awake in other builds and asks the game manager for
 * a win.
 */
using UnityEngine;

public class WinCheatButton : MonoBehaviour
{
	// Use this for initialization
		void Awake()
		{
				this.gameObject.SetActive(Debug.isDebugBuild);
		}
		
		public void winCheat()
		{
				GameManager.instance.doWinCheat();
		}
}
