using UnityEngine;

/// <summary>
/// 端末・ストアごとの違い (プラットフォーム、OS 種別、書き込み先、アセットのパス名) をまとめる。
/// このビルドは Android 版 (APIAccessBridge と同じ)。
/// </summary>
public static class DeviceBridge
{
	public enum PLATFORM
	{
		ANDROID,
		AU_MARKET,
		IOS,
		ANDROID_AMAZON,
		IPHONE,
		AMAZON,
		AU,
		GOOGLE_PLAY,
		UNSUPPORTED,
		PC,
	}

	public enum DEVICE
	{
		ANDROID,
		IOS,
	}

	/// <summary>配信先のプラットフォーム</summary>
	public static PLATFORM Platfortm { get { return PLATFORM.ANDROID; } }

	public static DEVICE Device { get { return DEVICE.ANDROID; } }

	/// <summary>サーバへ送る OS 種別: 1 = iOS、2 = Android</summary>
	public static int OSType { get { return Device == DEVICE.IOS ? 1 : 2; } }

	/// <summary>ストアレビューのお願いを出せるプラットフォームか</summary>
	public static bool IsReviewActive
	{
		get { return Platfortm != PLATFORM.PC && Platfortm != PLATFORM.UNSUPPORTED; }
	}

	/// <summary>アセット情報の JSON でこの OS 用のハッシュが入っているキー</summary>
	public static string JsonHashName { get { return APIAccessBridge.GetHashName(); } }

	/// <summary>アセットの URL でこの OS 用のフォルダ ("android/")</summary>
	public static string JsonOsPath { get { return APIAccessBridge.GetOsPath() + "/"; } }

	public static string PersistentDataPath { get { return Application.persistentDataPath; } }

	/// <summary>ダウンロードしたファイルなどの書き込み先</summary>
	public static string WriteDataPath { get { return Application.persistentDataPath; } }
}
