// Starts the game: loads the first scene and runs the engine stand-in's frame loop until the game
// quits or the given number of frames (default 300, at 30 frames a second) has run. Besides what the
// game itself writes, it names each screen that becomes active. Unless GAME_SERVER_HOST names a server,
// the stand-in game server (stubs/GameServer) runs in-process on a free loopback port.
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
		using GameServer server = GameServer.StartUnlessSet();
		UIManager manager = FirstScene.Load();
		UIScreen shown = null;
		int ran = 0;
		while (ran < frames && EngineHost.Run(1, 1f / 30f) == 1)
		{
			ran++;
			if (manager.m_ActiveScreen != shown)
			{
				shown = manager.m_ActiveScreen;
				System.Console.WriteLine("frame " + ran + ": active screen " + (shown != null ? shown.name : "none"));
			}
		}
		return 0;
	}
}
