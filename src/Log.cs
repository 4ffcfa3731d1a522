using UnityEngine;

/// <summary>
/// Formatted logging to the engine's console.
/// </summary>
public static class Log
{
	public static void Error(string format, params object[] args)
	{
		Debug.LogError(string.Format(format, args));
	}
}
