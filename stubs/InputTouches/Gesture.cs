// Stand-in for Input.Touches (Gesture, SwipeInfo): static gesture events, raised by the public static methods below (for the player and tests).
using UnityEngine;

public class SwipeInfo
{
	public Vector2 startPoint;
	public Vector2 endPoint;
	public float angle;

	public SwipeInfo(Vector2 start, Vector2 end)
	{
		startPoint = start; endPoint = end;
		angle = Mathf.Atan2(end.y - start.y, end.x - start.x) * Mathf.Rad2Deg;
		if (angle < 0) angle += 360f;
	}
}

public class Gesture : MonoBehaviour
{
	public delegate void TouchDownHandler(Vector2 pos);
	public delegate void TouchUpHandler(Vector2 pos);
	public delegate void ShortTapHandler(Vector2 pos);
	public delegate void Mouse1DownHandler(Vector2 pos);
	public delegate void Mouse1UpHandler(Vector2 pos);
	public delegate void SwipingHandler(SwipeInfo sw);
	public delegate void SwipeEndHandler(SwipeInfo sw);

	public static event TouchDownHandler onTouchDownE;
	public static event TouchUpHandler onTouchUpE;
	public static event ShortTapHandler onShortTapE;
	public static event Mouse1DownHandler onMouse1DownE;
	public static event Mouse1UpHandler onMouse1UpE;
	public static event SwipingHandler onSwipingE;
	public static event SwipeEndHandler onSwipeEndE;

	public static void TouchDown(Vector2 pos) { if (onTouchDownE != null) onTouchDownE(pos); }
	public static void TouchUp(Vector2 pos) { if (onTouchUpE != null) onTouchUpE(pos); }
	public static void ShortTap(Vector2 pos) { if (onShortTapE != null) onShortTapE(pos); }
	public static void Mouse1Down(Vector2 pos) { if (onMouse1DownE != null) onMouse1DownE(pos); }
	public static void Mouse1Up(Vector2 pos) { if (onMouse1UpE != null) onMouse1UpE(pos); }
	public static void Swiping(SwipeInfo sw) { if (onSwipingE != null) onSwipingE(sw); }
	public static void SwipeEnd(SwipeInfo sw) { if (onSwipeEndE != null) onSwipeEndE(sw); }
}
