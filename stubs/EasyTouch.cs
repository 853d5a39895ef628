// Replacement for the EasyTouch touch-input library, not the library itself: detects a swipe of the
// pointer from Input each frame and raises On_SwipeStart and On_SwipeEnd with its direction.
using UnityEngine;

public class Gesture
{
	public EasyTouch.SwipeType swipe;
}

public class EasyTouch : MonoBehaviour
{
	public enum SwipeType
	{
		Left,
		Right,
		Up,
		Down,
	}

	public enum GestureType
	{
		Swipe,
	}

	public delegate void SwipeHandler(Gesture gesture);

	public static event SwipeHandler On_SwipeStart;
	public static event SwipeHandler On_SwipeEnd;

	/// <summary>Pixels the pressed pointer must move before a swipe starts.</summary>
	const float SwipeThreshold = 10f;
	Vector2 startPosition;
	bool pressed;
	bool swiping;

	void Update()
	{
		Vector2 position = Input.mousePosition;
		if (Input.GetMouseButton(0))
		{
			if (!pressed)
			{
				pressed = true;
				swiping = false;
				startPosition = position;
			}
			else if (!swiping && (position - startPosition).magnitude > SwipeThreshold)
			{
				swiping = true;
				On_SwipeStart?.Invoke(new Gesture { swipe = Direction(position - startPosition) });
			}
		}
		else if (pressed)
		{
			pressed = false;
			if (swiping)
				On_SwipeEnd?.Invoke(new Gesture { swipe = Direction(position - startPosition) });
		}
	}

	static SwipeType Direction(Vector2 delta)
	{
		if (System.Math.Abs(delta.x) > System.Math.Abs(delta.y))
			return delta.x < 0 ? SwipeType.Left : SwipeType.Right;
		return delta.y < 0 ? SwipeType.Down : SwipeType.Up;
	}
}
