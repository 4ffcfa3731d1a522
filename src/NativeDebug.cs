using UnityEngine;

/// <summary>
/// SNS 連携まわりのデバッグ出力。
/// </summary>
public static class NativeDebug
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}
}
