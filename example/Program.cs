// Starts the game: loads the first scene and runs the engine stand-in's frame loop, at 30 frames a
// second, until the game quits, or until the user's taps (standard input, see Taps) are done and the
// given number of frames (default 300) has run. Besides what the game itself writes, it names each
// screen that becomes active and what each tap led to. Unless GAME_SERVER_HOST names a server, the
// stand-in game server (stubs/GameServer) runs in-process on a free loopback port.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
		using GameServer server = GameServer.StartUnlessSet();
		UIManager manager = FirstScene.Load();
		Taps taps = new Taps(Console.In);
		Stopwatch clock = Stopwatch.StartNew();
		UIScreen shown = null;
		int ran = 0;
		while ((ran < frames || taps.Pending) && EngineHost.Run(1, 1f / 30f) == 1)
		{
			ran++;
			if (manager.m_ActiveScreen != shown)
			{
				shown = manager.m_ActiveScreen;
				Console.WriteLine("frame " + ran + ": active screen " + (shown != null ? shown.name : "none"));
			}
			string tapped = taps.Step(manager);
			if (tapped != null) Console.WriteLine("frame " + ran + ": " + tapped);
			int ahead = ran * 1000 / 30 - (int)clock.ElapsedMilliseconds;
			if (ahead > 0) Thread.Sleep(ahead);
		}
		// The program closes as a player does: OnApplicationQuit, then the preferences are written.
		Application.Quit();
		return 0;
	}
}
