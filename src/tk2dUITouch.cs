/*
 * Immutable touch snapshot whose fields can be set only through a constructor. They are given
 * either explicitly or copied from a Unity Touch, so non-touch input can build the same shape.
 */
using UnityEngine;

public struct tk2dUITouch
{
	public TouchPhase phase { get; private set; }
	public int fingerId { get; private set; }
	public Vector2 position { get; private set; }
	public Vector2 deltaPosition { get; private set; }
	public float deltaTime { get; private set; }

	public tk2dUITouch(TouchPhase _phase, int _fingerId, Vector2 _position, Vector2 _deltaPosition, float _deltaTime)
	{
		phase = _phase;
		fingerId = _fingerId;
		position = _position;
		deltaPosition = _deltaPosition;
		deltaTime = _deltaTime;
	}

	public tk2dUITouch(Touch touch)
	{
		phase = touch.phase;
		fingerId = touch.fingerId;
		position = touch.position;
		deltaPosition = touch.deltaPosition;
		deltaTime = touch.deltaTime;
	}

	public override string ToString ()
	{
		// Comma-separated in the order phase, fingerId, position, deltaPosition, deltaTime.
		return phase.ToString() + "," + fingerId + "," + position + "," + deltaPosition + "," + deltaTime;
	}

	public const int MOUSE_POINTER_FINGER_ID = 9999;
}
