// Stand-in for Neptune's NpAddrController: the server addresses, all on the settings' server
// (GAME_SERVER_HOST, see NpSettings); the paths are this stand-in's own.
public static class NpAddrController
{
	/// <summary>Salt of the local save data's key derivation (CpAesCrypto).</summary>
	public const string AES_IV = "NpLocalDataSalt!";

	/// <summary>Sender id of the push service, which a desktop host doesn't have.</summary>
	public const string PUSH_API_SENDERID = "";

	public static string OBB_ROOT_URL
	{
		get { return NpSettings.RootUrl; }
	}

	public static string AUTH_USER_FB
	{
		get { return NpSettings.RootUrl + "app/FacebookAuthController"; }
	}

	public static string FACEBOOK_DISCONNECT
	{
		get { return NpSettings.RootUrl + "app/FacebookDisconnectController"; }
	}

	public static string FACEBOOK_FRIEND_LIST
	{
		get { return NpSettings.RootUrl + "app/FacebookFriendController"; }
	}

	public static string FACEBOOK_RANKING_LIST
	{
		get { return NpSettings.RootUrl + "app/FacebookRankingController"; }
	}

	public static string GetApiRootUrl()
	{
		return NpSettings.RootUrl;
	}

	public static string GetActiveControllerUrl()
	{
		return NpSettings.RootUrl + "app/ActivityController";
	}

	/// <summary>Path of the game sockets, put after the socket server's address, with the four places that
	/// MultiplayerSocketConnection fills when it connects (player id, 0, "true", the codec).</summary>
	public static string GetSocketUrl()
	{
		return "/socket?p={0}&n={1}&r={2}&c={3}";
	}
}
