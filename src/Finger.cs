/*
 * Holds one finger's touch state: start, current, previous and delta positions, tap count, timing,
 * phase, gesture and picked object.
 */
using UnityEngine;

public class Finger
{
	public int fingerIndex;

	public int touchCount;

	public Vector2 startPosition;

	public Vector2 complexStartPosition;

	public Vector2 position;

	public Vector2 deltaPosition;

	public Vector2 oldPosition;

	public int tapCount;

	public float deltaTime;

	public TouchPhase phase;

	public EasyTouch.GestureType gesture;

	public GameObject pickedObject;
}
