// Stand-in for the EasyTouch add-on: an EasyTouch object turns the engine's touches into Gesture events (touch
// start/down/up, swipe, pinch). It raises events only when touches come in: the host's taps (Input.Tap).
using UnityEngine;

/// <summary>
/// Carries only these fields; EasyTouch's own Gesture has more, among them the finger index.
/// </summary>
public class Gesture
{
	public Vector2 position;
	public Vector2 startPosition;
	public Vector2 deltaPosition;
	public float deltaTime;
	public float actionTime;
	public int touchCount;
	public float deltaPinch;
	public EasyTouch.SwipeType swipe = EasyTouch.SwipeType.None;
}

public class EasyTouch : MonoBehaviour
{
	public enum SwipeType
	{
		None,
		Left,
		Right,
		Up,
		Down,
	}

	public delegate void TouchHandler(Gesture gesture);

	public static event TouchHandler On_TouchStart;
	public static event TouchHandler On_TouchDown;
	public static event TouchHandler On_TouchUp;
	public static event TouchHandler On_SwipeStart;
	public static event TouchHandler On_Swipe;
	public static event TouchHandler On_SwipeEnd;
	public static event TouchHandler On_PinchIn;
	public static event TouchHandler On_PinchOut;
	public static event TouchHandler On_PinchEnd;

	/// <summary>How far (in pixels) a finger must move before a touch becomes a swipe.</summary>
	const float swipeTolerance = 10f;

	Vector2 mStart;
	float mStartTime;
	bool mSwiping;
	bool mPinching;
	float mPinchDistance;

	void Update()
	{
		Touch[] touches = Input.touches;
		if (touches.Length >= 2)
		{
			float d = Vector2.Distance(touches[0].position, touches[1].position);
			if (mPinching && d != mPinchDistance)
			{
				Gesture g = Make(touches[0], touches.Length);
				g.deltaPinch = Mathf.Abs(d - mPinchDistance);
				Raise(d < mPinchDistance ? On_PinchIn : On_PinchOut, g);
			}
			mPinching = true;
			mPinchDistance = d;
			return;
		}
		if (mPinching && touches.Length < 2)
		{
			mPinching = false;
			if (touches.Length == 1) Raise(On_PinchEnd, Make(touches[0], 1));
		}
		if (touches.Length == 0) return;

		Touch t = touches[0];
		Gesture gesture = Make(t, 1);
		switch (t.phase)
		{
			case TouchPhase.Began:
				mStart = t.position;
				mStartTime = Time.time;
				mSwiping = false;
				gesture.startPosition = mStart;
				gesture.actionTime = 0f;
				Raise(On_TouchStart, gesture);
				break;
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				Raise(On_TouchDown, gesture);
				if (!mSwiping && (t.position - mStart).magnitude > swipeTolerance)
				{
					mSwiping = true;
					Raise(On_SwipeStart, gesture);
				}
				else if (mSwiping) Raise(On_Swipe, gesture);
				break;
			default:
				if (mSwiping) Raise(On_SwipeEnd, gesture);
				Raise(On_TouchUp, gesture);
				mSwiping = false;
				break;
		}
	}

	Gesture Make(Touch t, int count)
	{
		Gesture g = new Gesture();
		g.position = t.position;
		g.startPosition = mStart;
		g.deltaPosition = t.deltaPosition;
		g.deltaTime = t.deltaTime;
		g.actionTime = Time.time - mStartTime;
		g.touchCount = count;
		Vector2 move = t.position - mStart;
		if (move.magnitude > swipeTolerance)
		{
			if (Mathf.Abs(move.x) >= Mathf.Abs(move.y)) g.swipe = move.x < 0f ? SwipeType.Left : SwipeType.Right;
			else g.swipe = move.y < 0f ? SwipeType.Down : SwipeType.Up;
		}
		return g;
	}

	static void Raise(TouchHandler handler, Gesture g)
	{
		if (handler != null) handler(g);
	}
}
