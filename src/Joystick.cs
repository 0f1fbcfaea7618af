using UnityEngine;

public class Joystick : MonoBehaviour {

	// Scales the offset in pixels to Player's ±1 input.
	public float acceleration;

	public bool Hastoush;
	public Vector2 Coordinates;

	private Vector2 start;

	void Update () 
	{
		if (Input.GetMouseButton(0))
		{
			// The offset is measured from where the press began.
			if (!Hastoush)
			{
				start = Input.mousePosition;
				Hastoush = true;
			}
			Coordinates = (Vector2)Input.mousePosition - start;
		} else
		{
			Hastoush = false;
			Coordinates = Vector2.zero;
		}
	}
}
