// Stand-in for the Unity engine: Application, Time and Debug. Paths lie under GAME_DATA_DIR, the version comes
// from GAME_APP_VERSION, and Debug writes to the console.
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Replaces Unity's Application, Time and Debug for a host run: the paths share one data root,
	/// several properties return fixed values, and Time moves on only when the host begins a frame.
	/// </summary>
	public static class Application
	{
		static string DataRoot
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-data");
				return dir;
			}
		}

		static string Dir(string path)
		{
			Directory.CreateDirectory(path);
			return path;
		}

		public static string persistentDataPath { get { return Dir(Path.Combine(DataRoot, "persistent")); } }
		public static string temporaryCachePath { get { return Dir(Path.Combine(DataRoot, "cache")); } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static string version
		{
			get
			{
				string v = Environment.GetEnvironmentVariable("GAME_APP_VERSION");
				return string.IsNullOrEmpty(v) ? "1.0.0" : v;
			}
		}
		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}
		public static bool isPlaying { get { return true; } }
		// The host can't make the check, and the stand-in never claims a genuine build.
		public static bool genuineCheckAvailable { get { return false; } }
		public static bool genuine { get { return false; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Always Japanese here, whatever the machine is set to, unlike Unity, which reports the
		/// user's system language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
		/// <summary>
		/// Always local-network reachability here, unlike Unity, which reports the device's actual
		/// connection state.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		// Stops the frame loop at the end of the running frame.
		public static void Quit() { EngineHost.RequestQuit(); }
		/// <summary>
		/// Only logs the address, where Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		/// <summary>
		/// Only logs the name, where Unity writes a screenshot image to that file.
		/// </summary>
		public static void CaptureScreenshot(string filename) { Debug.Log("Application.CaptureScreenshot: " + filename + " (nothing is drawn)"); }
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Time
	{
		static readonly Stopwatch s_FrameClock = Stopwatch.StartNew();
		static float s_Realtime;
		static float s_LastRealtime;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		// The frames' time, plus the real time spent so far in the running frame (so that a loop that waits on it ends).
		public static float realtimeSinceStartup
		{
			get
			{
				float t = Math.Max(s_Realtime + (float)s_FrameClock.Elapsed.TotalSeconds, s_LastRealtime);
				s_LastRealtime = t;
				return t;
			}
		}

		internal static void BeginFrame(float delta)
		{
			frameCount++;
			unscaledDeltaTime = delta;
			deltaTime = delta * timeScale;
			unscaledTime += delta;
			time += deltaTime;
			s_Realtime = Math.Max(s_Realtime + delta, s_LastRealtime);
			s_FrameClock.Restart();
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			s_Realtime = s_LastRealtime = 0f;
			frameCount = 0;
			timeScale = 1f;
			s_FrameClock.Restart();
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Always false here, unlike Unity, where a development build reports true.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Console.WriteLine(message); }
		public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		/// <summary>
		/// Empty here, where Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		/// <summary>
		/// Does nothing here, where the Unity Editor pauses play mode.
		/// </summary>
		public static void Break() { }
	}
}
