// Part of the stand-in for the studio's Neptune platform layer: the settings its network, device and
// storage stand-ins read. Every server address is taken from GAME_SERVER_HOST (host or host:port,
// default 127.0.0.1); an address written in the game's code keeps only its path and query, so no
// address named there is ever called.
using System;
using System.IO;

static class NpSettings
{
	public static string ServerHost
	{
		get
		{
			string host = Environment.GetEnvironmentVariable("GAME_SERVER_HOST");
			return string.IsNullOrEmpty(host) ? "127.0.0.1" : host;
		}
	}

	public static string DataDir
	{
		get
		{
			string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			return string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "game-data") : dir;
		}
	}

	public static string AppVersion
	{
		get
		{
			string version = Environment.GetEnvironmentVariable("GAME_APP_VERSION");
			return string.IsNullOrEmpty(version) ? "1.0.0" : version;
		}
	}

	public static string RootUrl
	{
		get { return "http://" + ServerHost + "/"; }
	}

	/// <summary>The given address moved onto the settings' server: its path and query are kept.</summary>
	public static string Url(string url)
	{
		string rest = url ?? string.Empty;
		int scheme = rest.IndexOf("://", StringComparison.Ordinal);
		if (scheme >= 0)
		{
			rest = rest.Substring(scheme + 3);
			int slash = rest.IndexOfAny(new[] { '/', '?' });
			rest = slash < 0 ? string.Empty : rest.Substring(slash);
		}
		return RootUrl + rest.TrimStart('/');
	}

	/// <summary>Host and port for a socket: the settings' host, the port of the given address if it
	/// names one, else the port of GAME_SERVER_HOST, else 80.</summary>
	public static void Endpoint(string url, out string host, out int port)
	{
		string server = ServerHost;
		int colon = server.LastIndexOf(':');
		host = colon < 0 ? server : server.Substring(0, colon);
		port = colon < 0 ? 80 : int.Parse(server.Substring(colon + 1));
		string rest = url ?? string.Empty;
		int scheme = rest.IndexOf("://", StringComparison.Ordinal);
		if (scheme >= 0) rest = rest.Substring(scheme + 3);
		int end = rest.IndexOfAny(new[] { '/', '?' });
		if (end >= 0) rest = rest.Substring(0, end);
		int portMark = rest.LastIndexOf(':');
		int given;
		if (portMark >= 0 && int.TryParse(rest.Substring(portMark + 1), out given)) port = given;
	}
}
