/*
 * Drives a four-slot in-game HUD where each slot pairs a counter label with an icon. Awake looks
 * up all eight widgets by scene object name. After that, the slot-keyed methods show a slot and
 * write its "amount/target" text, and the remaining public methods are button handlers. Because
 * Awake fills the fields, none of the slot methods can be used before it runs.
 */
using UnityEngine;

public class GameUI : MonoBehaviour {
	UILabel _UpLabel_1;
	UILabel _UpLabel_2;
	UILabel _UpLabel_3;
	UILabel _UpLabel_4;
	UISprite _UpSprite_1;
	UISprite _UpSprite_2;
	UISprite _UpSprite_3;
	UISprite _UpSprite_4;

	/// <summary>
	/// GameObject.Find only returns active objects, so every named label and icon must be active in
	/// the scene when this runs.
	/// </summary>
	void Awake() {
		_UpLabel_1 = GameObject.Find("UpLabel_1").GetComponent<UILabel>();
		_UpLabel_2 = GameObject.Find("UpLabel_2").GetComponent<UILabel>();
		_UpLabel_3 = GameObject.Find("UpLabel_3").GetComponent<UILabel>();
		_UpLabel_4 = GameObject.Find("UpLabel_4").GetComponent<UILabel>();

		_UpSprite_1 = GameObject.Find("UpIcon_1").GetComponent<UISprite>();
		_UpSprite_2 = GameObject.Find("UpIcon_2").GetComponent<UISprite>();
		_UpSprite_3 = GameObject.Find("UpIcon_3").GetComponent<UISprite>();
		_UpSprite_4 = GameObject.Find("UpIcon_4").GetComponent<UISprite>();
	}

	void Start () {
	}

	/// <summary>
	/// Only slots 1 to 4 are handled, and any other value falls through the switch and changes
	/// nothing. The same holds for the two label setters below.
	/// </summary>
	public void activateRequiredTarget(int slot) {
		switch (slot) {
			case 1:
				_UpLabel_1.gameObject.SetActive(true);
				_UpSprite_1.gameObject.SetActive(true);
				break;
			case 2:
				_UpLabel_2.gameObject.SetActive(true);
				_UpSprite_2.gameObject.SetActive(true);
				break;
			case 3:
				_UpLabel_3.gameObject.SetActive(true);
				_UpSprite_3.gameObject.SetActive(true);
				break;
			case 4:
				_UpLabel_4.gameObject.SetActive(true);
				_UpSprite_4.gameObject.SetActive(true);
				break;
		}	
	}
	
	// Update is called once per frame
	void Update () {
		// Releasing the A key overwrites all four counters with the fixed text "2/2", whatever
		// their real targets are.
		if(Input.GetKeyUp(KeyCode.A)){
			_UpLabel_1.text = "2/2";
			_UpLabel_2.text = "2/2";
			_UpLabel_3.text = "2/2";
			_UpLabel_4.text = "2/2";
		}
	}

	/// <summary>
	/// Starts a slot's counter from zero, so a target of 5 shows "0/5".
	/// </summary>
	public void setRequiredTarget(int slot, int target) {
		switch (slot) {
			case 1:
				_UpLabel_1.text = "0/" + target;
				break;
			case 2:
				_UpLabel_2.text = "0/" + target;
				break;
			case 3:
				_UpLabel_3.text = "0/" + target;
				break;
			case 4:
				_UpLabel_4.text = "0/" + target;
				break;
		}	
	}

	/// <summary>
	/// Neither value is clamped or checked against the other, so an amount of 7 with a target of 5
	/// shows "7/5".
	/// </summary>
	public void updateRequiredTarget(int slot, int amount, int target) {
		switch (slot) {
			case 1:
				_UpLabel_1.text = amount + "/" + target;
				break;
			case 2:
				_UpLabel_2.text = amount + "/" + target;
				break;
			case 3:
				_UpLabel_3.text = amount + "/" + target;
				break;
			case 4:
				_UpLabel_4.text = amount + "/" + target;
				break;
		}	
	}

	/// <summary>
	/// The five bottom buttons and the settings button only write a log line.
	/// </summary>
	public void DownButton1Pressed() {
		Debug.Log("Button 1 Pressed.");
	}

	public void DownButton2Pressed() {
		Debug.Log("Button 2 Pressed.");
	}

	public void DownButton3Pressed() {
		Debug.Log("Button 3 Pressed.");
	}

	public void DownButton4Pressed() {
		Debug.Log("Button 4 Pressed.");
	}

	public void DownButton5Pressed() {
		Debug.Log("Button 5 Pressed.");
	}

	public void SettingsClicked() {
		Debug.Log("Settings Clicked.");
	}

	public void QuitClicked() {
		GameManager.backToMenu();
	}
}
