// Stand-ins for Neptune's hand-offs to other apps of the device (browser, app store, mail, the app's
// settings screen, URL-scheme launches): a desktop host has none, so each is noted on the console
// and nothing opens; no app was started by a URL scheme.
using System;
using System.Collections.Generic;

public static class NpURLController
{
	public static void OpenUrl(string url)
	{
		Console.WriteLine("NpURLController: no browser here; not opened: " + url);
	}

	public static void OpenAppPageInAppStore(string appId)
	{
		Console.WriteLine("NpURLController: no app store here; not opened: " + appId);
	}

	public static void OpenReviewPageInAppStore(string appId)
	{
		Console.WriteLine("NpURLController: no app store here; not opened: " + appId);
	}
}

public static class NpSendMailController
{
	public static void OpenMailForm(string to, string subject, string body, string attachment = null)
	{
		Console.WriteLine("NpSendMailController: no mail app here; not opened for: " + to);
	}
}

namespace Neptune.Setting
{
	public static class NpSetting
	{
		public static void OpenAppSettingView(string packageName)
		{
			Console.WriteLine("NpSetting: no settings screen here; not opened: " + packageName);
		}
	}
}

namespace Neptune.UrlScheme
{
	/// <summary>The URL that started the app: a desktop start has none.</summary>
	public static class NpUrlScheme
	{
		public static bool IsUrlSchemeAction()
		{
			return false;
		}

		public static string GetScheme()
		{
			return string.Empty;
		}

		public static string GetHost()
		{
			return string.Empty;
		}

		public static string GetPath()
		{
			return string.Empty;
		}

		public static Dictionary<string, object> GetQueryParam()
		{
			return new Dictionary<string, object>();
		}

		public static void Clear()
		{
			// No URL started the app, so there is nothing to clear.
		}
	}
}
