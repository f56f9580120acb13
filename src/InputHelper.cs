using UnityEngine;

/// <summary>
/// Touches and the mouse behind one interface: without touches, the left mouse button acts as the touch with finger 0.
/// </summary>
public static class InputHelper
{
	/// <summary>
	/// The current touches; without touches, the mouse as one touch while its left button goes down, is held or goes up.
	/// </summary>
	public static Touch[] Touches
	{
		get
		{
			if (Input.touchCount > 0)
			{
				return Input.touches;
			}

			TouchPhase phase;
			if (TryGetMousePhase(out phase))
			{
				Touch touch = new Touch();
				touch.fingerId = 0;
				touch.phase = phase;
				touch.position = Input.mousePosition;
				touch.tapCount = 1;
				touch.deltaTime = Time.unscaledDeltaTime;
				return new Touch[] { touch };
			}

			return new Touch[0];
		}
	}

	/// <summary>
	/// Whether there is input in progress: a touch, or a mouse button going down, held or going up.
	/// </summary>
	public static bool IsInputAvailable()
	{
		TouchPhase phase;
		return Input.touchCount > 0 || TryGetMousePhase(out phase)
			|| Input.GetMouseButton(1) || Input.GetMouseButton(2);
	}

	/// <summary>
	/// The phase of the touch at index; for the mouse (index 0): Began, Moved while held, Ended, else Canceled.
	/// </summary>
	public static TouchPhase GetTouchPhase(int index)
	{
		if (index < Input.touchCount)
		{
			return Input.GetTouch(index).phase;
		}

		TouchPhase phase;
		if (index == 0 && TryGetMousePhase(out phase))
		{
			return phase;
		}
		return TouchPhase.Canceled;
	}

	/// <summary>
	/// The screen position of the touch at index, or the mouse position.
	/// </summary>
	public static Vector2 GetTouchLocation(int index)
	{
		if (index < Input.touchCount)
		{
			return Input.GetTouch(index).position;
		}
		return Input.mousePosition;
	}

	private static bool TryGetMousePhase(out TouchPhase phase)
	{
		if (Input.GetMouseButtonDown(0))
		{
			phase = TouchPhase.Began;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			phase = TouchPhase.Ended;
		}
		else if (Input.GetMouseButton(0))
		{
			phase = TouchPhase.Moved;
		}
		else
		{
			phase = TouchPhase.Canceled;
			return false;
		}
		return true;
	}
}
