/*
 * Plays full-screen movies through Unity's Handheld API. It either streams a URL directly or first
 * downloads the file into the persistent Video folder and plays the local copy. The Lua entry
 * point wraps named Lua functions as start, fail and finish callbacks and forwards them to the
 * static PlayMovie, which chooses the path. Both paths end in the coroutine, which refuses to
 * start while another playback is flagged as running.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using SELLEVIK.Zenbevan.Script;

[CpLuaClass]
public class MoviePlayer : MonoBehaviour
{
	public enum SCREEN_MODE
	{
		FULL,
		MINIMAL,
		CANCEL_ON_INPUT,
		HIDDEN
	}
	
	private const FullScreenMovieScalingMode scalingMode = FullScreenMovieScalingMode.AspectFit;

	/// <summary>
	/// Set just before playback and cleared after OnFinish. A second request in between is dropped
	/// without calling any of its callbacks.
	/// </summary>
	private bool m_isPlaying;
	
	//--------------------------------------------------------
	//	Singleton
	private static MoviePlayer _instance = null;
	private static readonly object padlock = new object();
	[CpLuaIgnoreBind]
	public static MoviePlayer Instance
	{
		get
		{
			// Creation happens lazily under the lock. Outside play mode nothing is created and
			// null is returned.
			lock (padlock)
			{
				if (_instance == null)
				{
					if(Application.isPlaying)
					{
						GameObject go = new GameObject("SINGLETON::MoviePlayer");
						_instance = go.AddComponent<MoviePlayer>();
					}
				}
				return _instance;
			}
		}
	}

	//--------------------------------------------------------
	// ムービーを読み込むフォルダ

	public static string GetMovieFolder()
	{
		return DeviceBridge.PersistentDataPath + "/Video/";
	}

	//--------------------------------------------------------
	// Luaの関数に渡してるContextのリアルファンクションのため引数は int じゃなきゃだめよね。

	public static void ClearVideoCache()
	{
		UIUtil.DeleteFolderContents(GetMovieFolder(), 0);
	}
	
	/// <summary>
	/// mode arrives as an int and is cast straight to SCREEN_MODE, so 0 is FULL and 3 is HIDDEN.
	/// Each callback calls its Lua function only when the sandbox and the name are set, and logs
	/// the sandbox error if the call fails.
	/// </summary>
	public static void PlayMovieLua(string FilePath, string URL, CpLuaSandbox sandbox, string OnStart, string OnFail, string OnFinish, int mode)
	{
		System.Action startCB = delegate()
		{
			if (sandbox != null && !string.IsNullOrEmpty(OnStart))
			{
				if (!sandbox.CallLuaFunction(OnStart, null))
				{
					Debug.LogError(sandbox.LastErrorMessage);
				}
			}
		};

		System.Action failCB = delegate ()
		{
			if (sandbox != null && !string.IsNullOrEmpty(OnFail))
			{
				if (!sandbox.CallLuaFunction(OnFail, null))
				{
					Debug.LogError(sandbox.LastErrorMessage);
				}
			}
		};

		System.Action finishCB = delegate()
		{
			if (sandbox != null && !string.IsNullOrEmpty(OnFinish))
			{
				if (!sandbox.CallLuaFunction(OnFinish, null))
				{
					Debug.LogError(sandbox.LastErrorMessage);
				}
			}
		};

		PlayMovie(FilePath, URL, startCB, failCB, finishCB, (SCREEN_MODE)mode);
	}

	[CpLuaIgnoreBind]
	public static void PlayMovie(string FilePath, string URL, System.Action OnStartCallback = null, System.Action OnFail = null, System.Action OnFinish = null, SCREEN_MODE controlMode = SCREEN_MODE.FULL)
	{
		// A FilePath containing http switches to streaming, and then URL rather than FilePath is
		// played. OnFail is not used on this path.
		if(FilePath.Contains("http"))
		{
			Instance.StartCoroutine(Instance.PlayMovie(URL, OnStartCallback, OnFinish, controlMode));
		}
		else
		{
			System.Action downloaded = delegate ()
			{
				// The same path the download saves to: "a/b.mp4" becomes Video/a/b.mp4.
				string localPath = Path.Combine(GetMovieFolder() + Path.GetDirectoryName(FilePath), Path.GetFileName(FilePath));
				if(System.IO.File.Exists(localPath))
				{
					localPath = "file://" + localPath;
					Instance.StartCoroutine(Instance.PlayMovie(localPath, OnStartCallback, OnFinish, controlMode));
				}
				else if(OnFail != null)
				{
					OnFail();
				}
			};

			// The completion callback still checks that the file exists, so OnFail can come either
			// from the download or from that check.
			DownloadManager.Instance.StartDownloadMovie(FilePath, URL, downloaded, OnFail);
		}
	}

	[CpLuaIgnoreBind]
	public IEnumerator PlayMovie(string FilePath, Action OnStartCallback, Action OnFinish, SCREEN_MODE controlMode)
	{
		if (m_isPlaying == true)
			yield break;

		if (OnStartCallback != null)
			OnStartCallback();

		m_isPlaying = true;

		//	Movie
		Handheld.PlayFullScreenMovie(FilePath, Color.black, GetScreenMode(controlMode), scalingMode);
		// OnFinish runs after three end-of-frame waits following the playback call.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		if (OnFinish != null)
			OnFinish();
		
		m_isPlaying = false;
	}
	
	private static FullScreenMovieControlMode GetScreenMode(SCREEN_MODE mode)
	{
		switch (mode)
		{
			case SCREEN_MODE.FULL:
				return FullScreenMovieControlMode.Full;
			case SCREEN_MODE.MINIMAL:
				return FullScreenMovieControlMode.Minimal;
			case SCREEN_MODE.CANCEL_ON_INPUT:
				return FullScreenMovieControlMode.CancelOnInput;
			case SCREEN_MODE.HIDDEN:
				return FullScreenMovieControlMode.Hidden;
		}
		
		// Values outside the four cases, such as a bad int from Lua, are logged and played with
		// full controls.
		Debug.LogError("unsupport !!");
		return FullScreenMovieControlMode.Full;
	}
}
