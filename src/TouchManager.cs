using UnityEngine;

/// <summary>
/// Sits on the GameManager object of the GameMode scene. Each frame it reads the first touch, or
/// the left mouse button when there is no touch, and hands the screen position and phase to the
/// game given by setGame.
/// </summary>
public class TouchManager : MonoBehaviour
{
	private GameBase _Game;

	public void setGame(GameBase game)
	{
		_Game = game;
	}

	void Update()
	{
		if (_Game == null)
			return;

		if (Input.touchCount > 0)
		{
			Touch touch = Input.touches[0];
			_Game.handleTouchInput(touch.position, touch.phase);
		}
		else if (Input.GetMouseButtonDown(0))
		{
			_Game.handleTouchInput(Input.mousePosition, TouchPhase.Began);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			_Game.handleTouchInput(Input.mousePosition, TouchPhase.Ended);
		}
		else if (Input.GetMouseButton(0))
		{
			_Game.handleTouchInput(Input.mousePosition, TouchPhase.Moved);
		}
	}
}
