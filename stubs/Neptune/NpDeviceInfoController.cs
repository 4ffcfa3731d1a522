// Stand-in for Neptune's NpDeviceInfoController: the device values for a desktop host. The app
// version is the setting GAME_APP_VERSION (default 1.0.0); the guid is made once per install.
using System;
using System.IO;
using System.Runtime.InteropServices;

public static class NpDeviceInfoController
{
	public static string GetAppVersion()
	{
		return NpSettings.AppVersion;
	}

	public static string GetGuid()
	{
		return NpLocalDbController.GetOrCreate("guid", () => Guid.NewGuid().ToString());
	}

	public static string GetDeviceModel()
	{
		return Environment.MachineName;
	}

	public static string GetOSVersion()
	{
		return Environment.OSVersion.VersionString;
	}

	public static string GetPlatform()
	{
		return RuntimeInformation.OSDescription;
	}

	/// <summary>A desktop host has no phone carrier.</summary>
	public static string GetCarrierName()
	{
		return string.Empty;
	}

	public static string GetExternalFilesDir()
	{
		Directory.CreateDirectory(NpSettings.DataDir);
		return NpSettings.DataDir;
	}

	/// <summary>Bytes of memory available to the process.</summary>
	public static long GetSystemAvailMem()
	{
		return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
	}
}
