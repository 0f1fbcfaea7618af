using UnityEngine;

public class Joystick : MonoBehaviour {

	// Scales the offset in pixels to Player's ±1 input.
	public float acceleration;

	public bool HasTouch;
	public Vector2 Coordinates;

	private Vector2 start;

	void Update () 
	{
		if (Input.GetMouseButton(0))
		{
			// The offset is measured from where the press began.
			if (!HasTouch)
			{
				start = Input.mousePosition;
				HasTouch = true;
			}
			Coordinates = (Vector2)Input.mousePosition - start;
		} else
		{
			HasTouch = false;
			Coordinates = Vector2.zero;
		}
	}
}
