// Starts the stand-in game server alone: `dotnet run --project stubs/GameServer [port]`. The port is the
// given one, else that of GAME_SERVER_HOST, else 8080; the data folder is GAME_SERVER_DATA, else data/.
// It runs until stopped.
using System;
using System.Threading;

public static class GameServerMain
{
	public static void Main(string[] args)
	{
		string host = Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "";
		int colon = host.LastIndexOf(':');
		int port = args.Length > 0 ? int.Parse(args[0]) : colon >= 0 ? int.Parse(host.Substring(colon + 1)) : 8080;
		using (GameServer server = new GameServer(port, GameServer.DefaultDataDir))
		{
			Console.WriteLine("game server on 127.0.0.1:" + port + ", data " + server.DataDir + " (set GAME_SERVER_HOST=127.0.0.1:" + port + " for the game)");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
