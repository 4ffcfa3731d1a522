// Stand-in for the Unity engine: the device (Screen, Input, SystemInfo and the handheld settings). There is no
// display or sensor: the screen keeps the values set on it, and no key is ever pressed. The only touches are the
// host's taps and drags (Input.Tap, Input.Drag), a phase a frame; as on a touch device, the mouse follows the first
// touch (pressed at its start, held while it moves, released at its end; its position the touch's point).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 1136;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Input
	{
		public static LocationService location { get; } = new LocationService();
		static Vector3 s_Mouse;
		public static Vector3 mousePosition { get { return s_Mouse; } }
		static readonly Queue<Touch> s_Taps = new Queue<Touch>();
		static Touch[] s_Touches = new Touch[0];
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

		// The host's tap at a screen point: it begins at the next frame and ends at the one after.
		public static void Tap(Vector2 position)
		{
			s_Taps.Enqueue(new Touch { position = position, phase = TouchPhase.Began, tapCount = 1 });
			s_Taps.Enqueue(new Touch { position = position, phase = TouchPhase.Ended, tapCount = 1 });
		}

		// The host's drag through screen points: it begins at the first, moves to each next one a frame, and ends at the last.
		public static void Drag(Vector2[] points)
		{
			for (int i = 0; i < points.Length; i++)
			{
				s_Taps.Enqueue(new Touch { position = points[i], deltaPosition = i > 0 ? points[i] - points[i - 1] : Vector2.zero,
					phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved, tapCount = 1 });
			}
			s_Taps.Enqueue(new Touch { position = points[points.Length - 1], phase = TouchPhase.Ended, tapCount = 1 });
		}

		// Each frame the next phase of a tap or drag is the frame's touch; none once it ended. The mouse stays where it was left.
		internal static void BeginFrame()
		{
			s_Touches = s_Taps.Count > 0 ? new[] { s_Taps.Dequeue() } : new Touch[0];
			if (s_Touches.Length > 0) s_Mouse = s_Touches[0].position;
		}

		internal static void Reset()
		{
			s_Taps.Clear();
			s_Touches = new Touch[0];
			s_Mouse = Vector3.zero;
		}

		// The mouse's left button (0) is the first touch: down at its start, held until its end, up at its end.
		static bool TouchIn(int button, params TouchPhase[] phases)
		{
			return button == 0 && s_Touches.Length > 0 && Array.IndexOf(phases, s_Touches[0].phase) >= 0;
		}
		public static bool anyKey { get { return false; } }
		public static bool anyKeyDown { get { return false; } }
		public static float GetAxis(string axisName) { return 0f; }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
		public static bool GetMouseButton(int button) { return TouchIn(button, TouchPhase.Began, TouchPhase.Moved, TouchPhase.Stationary); }
		public static bool GetMouseButtonDown(int button) { return TouchIn(button, TouchPhase.Began); }
		public static bool GetMouseButtonUp(int button) { return TouchIn(button, TouchPhase.Ended, TouchPhase.Canceled); }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Length) throw new ArgumentOutOfRangeException("index", "Index out of bounds.");
			return s_Touches[index];
		}
	}

	// There is no location sensor: the service is never enabled by the user, and stays stopped.
	public sealed class LocationService
	{
		public bool isEnabledByUser { get { return false; } }
		public LocationServiceStatus status { get { return LocationServiceStatus.Stopped; } }
	}

	public enum LocationServiceStatus
	{
		Stopped,
		Initializing,
		Running,
		Failed
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32
	}

	public static class SystemInfo
	{
		public static string deviceName { get { return Environment.MachineName; } }
		public static string graphicsDeviceName { get { return "None"; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static bool supportsImageEffects { get { return false; } }
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return false; }
	}

	public static class iPhoneSettings
	{
		public static string systemVersion { get { return Environment.OSVersion.Version.ToString(); } }
	}

	public enum FullScreenMovieControlMode
	{
		Full,
		Minimal,
		CancelOnInput,
		Hidden
	}

	public enum FullScreenMovieScalingMode
	{
		None,
		AspectFit,
		AspectFill,
		Fill
	}

	public static class Handheld
	{
		// There is no screen to play a movie on: it ends at once.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie: " + path + " (nothing is shown)");
			return false;
		}
	}
}

namespace UnityEngine
{
	// Immediate-mode GUI: nothing is drawn and nothing is pressed; a field gives back what it was given.
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;

		public static bool Button(Rect position, string text) { return false; }
		public static void Label(Rect position, string text) { }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
	}

	// The clipboard of this host is kept in memory.
	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = string.Empty;
	}

	// No on-screen keyboard opens on this host.
	public class TouchScreenKeyboard
	{
		public bool active { get; set; }
	}
}
