/*
 * Static bridge from Lua to engine services: frame timing, quitting, scene loading, memory
 * cleanup, screen size, and PlayerPrefs reads and writes. Each method is one direct Unity call
 * with no state of its own.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SELLEVIK.Zenbevan.Script
{
	/// <summary>
	/// Luaに公開するエンジンの機能: time, frames, the screen, scenes and PlayerPrefs.
	/// </summary>
	public class CpLuaUnity
	{
		public static float GetRunningTime()
		{
			// Scaled time since start, so it stops while Time.timeScale is 0.
			return Time.time;
		}

		public static float GetFrameTime()
		{
			return Time.deltaTime;
		}

		public static int GetFrameCount()
		{
			return Time.frameCount;
		}

		public static float GetPhysicsFrameTime()
		{
			return Time.fixedDeltaTime;
		}

		public static void GameStop()
		{
			Application.Quit();
		}

		public static void ChangeScene(string scenePath, bool async)
		{
			if (async)
			{
				// The async operation is not returned, so its progress cannot be watched from a
				// script.
				SceneManager.LoadSceneAsync(scenePath);
			}
			else
			{
				SceneManager.LoadScene(scenePath);
			}
		}

		public static void CleanMemory()
		{
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}

		public static int[] GetScreenSize()
		{
			return new int[] { Screen.width, Screen.height };
		}

		public static void PlayerPrefs_SetString(string key, string value)
		{
			// The Set methods do not call PlayerPrefs.Save, so values reach disk when Unity saves
			// them, normally at quit.
			PlayerPrefs.SetString(key, value);
		}

		public static void PlayerPrefs_SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		public static void PlayerPrefs_SetFloat(string key, float value)
		{
			PlayerPrefs.SetFloat(key, value);
		}

		public static string PlayerPrefs_GetString(string key, string defaultValue)
		{
			return PlayerPrefs.GetString(key, defaultValue);
		}

		public static int PlayerPrefs_GetInt(string key, int defaultValue)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public static float PlayerPrefs_GetFloat(string key, float defaultValue)
		{
			return PlayerPrefs.GetFloat(key, defaultValue);
		}
	}
}
