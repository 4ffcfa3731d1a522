// Starts the game: loads the first scene and runs the engine stand-in's frame loop until the game
// quits or the given number of frames (default 300, at 30 frames a second) has run.
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
		UIManager manager = FirstScene.Load();
		int ran = EngineHost.Run(frames, 1f / 30f);
		UIScreen screen = manager.m_ActiveScreen;
		System.Console.WriteLine("After " + ran + " frames the active screen is " + (screen != null ? screen.name : "none"));
		return 0;
	}
}
