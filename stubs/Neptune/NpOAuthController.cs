// Stand-in for Neptune's NpOAuthController: the app's identity with the game server. This install
// has a uuid (made once, kept by NpLocalDbController); NpLaunchProcess asks the settings' server for
// the user id (POST uuid, guid and appVersion to app/LaunchController; the answer is
// {"userId": n}, or {"status": s, "type": t, "message": m} for a refusal such as maintenance).
// Requests carry the uuid and user id as X-Uuid and X-User-Id headers; no token is made.
using System.Collections.Generic;

public static class NpOAuthController
{
	static bool initialized;
	static bool initializedErr;
	static int userId;
	static int errType;
	static int errStatus;
	static string errMsg;

	public static bool isInitialized()
	{
		return initialized;
	}

	public static void clearInitialized()
	{
		initialized = false;
		initializedErr = false;
	}

	public static bool isInitializedErr()
	{
		return initializedErr;
	}

	public static int getInitializedErrType()
	{
		return errType;
	}

	public static string getInitializedErrMsg()
	{
		return errMsg;
	}

	public static int getInitializedErrStatus()
	{
		return errStatus;
	}

	public static int getUserId()
	{
		return userId;
	}

	public static string getUuid()
	{
		return NpLocalDbController.GetOrCreate("uuid", () => System.Guid.NewGuid().ToString());
	}

	public static string getGuid()
	{
		return NpDeviceInfoController.GetGuid();
	}

	/// <summary>Whether this install may still restore an account from the server; RestoreDisable ends it for good.</summary>
	public static bool RestoreEnable()
	{
		return NpLocalDbController.Get("restoreDisabled") == null;
	}

	public static void RestoreDisable()
	{
		NpLocalDbController.Set("restoreDisabled", "1");
	}

	public static NpWWWPlus WWWPlusThroughOAuth(string url)
	{
		return new NpWWWPlus(url, null, Headers());
	}

	public static NpWWWPlus WWWPlusThroughOAuth(string url, Dictionary<string, object> fields)
	{
		return new NpWWWPlus(url, fields, Headers());
	}

	public static Dictionary<string, string> generateOAuthRequestHeaderWebview(string method, string url)
	{
		return Headers();
	}

	static Dictionary<string, string> Headers()
	{
		return new Dictionary<string, string> { { "X-Uuid", getUuid() }, { "X-User-Id", userId.ToString() } };
	}

	internal static NpWWWPlus LaunchRequest()
	{
		Dictionary<string, object> fields = new Dictionary<string, object>
		{
			{ "uuid", getUuid() },
			{ "guid", getGuid() },
			{ "appVersion", NpDeviceInfoController.GetAppVersion() },
		};
		return new NpWWWPlus(NpSettings.RootUrl + "app/LaunchController", fields, Headers());
	}

	internal static void Launched(NpWWWPlus www)
	{
		JSONObject json = www.error == null ? new JSONObject(www.text) : new JSONObject();
		if (json.HasField("userId"))
		{
			userId = json.GetInt("userId", 0);
			initialized = true;
			initializedErr = false;
			return;
		}
		initializedErr = true;
		errStatus = json.GetInt("status", 0);
		errType = json.GetInt("type", 0);
		errMsg = json.GetString("message", www.error ?? www.text);
	}
}
