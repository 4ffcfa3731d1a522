// The engine's part of the game's first scene: the GameObject tree that UIManager's Awake looks up,
// with UIManager on it and ScreenSplash as its first screen, beside the objects that the game finds in
// the scene rather than making: one of each Singleton<T> manager, the API agent with its callback
// checker, the download manager, the gesture manager and EasyTouch (which turns touches into the gestures that
// the maps and the gesture manager listen to), and the overlay prefabs that UIManager lists.
// Nothing else is set here.
using System;
using System.Linq;
using UnityEngine;

public static class FirstScene
{
	public const string StartingScreen = "ScreenSplash";
	// The overlay prefabs that the scene's UIManager lists (GlobalAnnouncement's script is OverlayGlobalAnnouncement).
	static readonly string[] Overlays = { "BlackSheet", "BrickSheet", "GlobalAnnouncement", "OverlayUndergroundfade", "Spinner", "SpinnerBottomLeft" };

	// Builds the scene as the engine loads it: the fields are set before the objects wake, then the
	// root is activated, which runs UIManager's Awake.
	public static UIManager Load()
	{
		GameObject root = new GameObject("UIManager");
		root.SetActive(false);

		// NGUI's camera: orthographic, the screen's height two units (UIRoot scales the UI to it).
		GameObject camera = Child(root, "Camera");
		Camera ui = camera.AddComponent<Camera>();
		ui.orthographic = true;
		ui.orthographicSize = 1f;
		Child(camera, "BattleUI").AddComponent<Camera>();

		GameObject canvas = Child(root, "Root");
		foreach (string holder in new[] { "Screens", "Windows", "Modals", "Transitions", "Overlays", "BackgroundWindows" })
		{
			Child(canvas, holder).AddComponent<UIPanel>();
		}

		// As in a loaded scene, both of the agent's components are there before either wakes.
		GameObject agent = new GameObject("APIAgent");
		agent.SetActive(false);
		agent.AddComponent<APIAgent>();
		agent.AddComponent<APIAccessCallbackChecker>();
		agent.SetActive(true);
		GameObject managers = new GameObject("Managers");
		foreach (Type type in typeof(UIManager).Assembly.GetTypes().Where(IsSceneSingleton).OrderBy(t => t.Name))
		{
			managers.AddComponent(type);
		}
		new GameObject("DownloadManager").AddComponent<DownloadManager>();
		new GameObject("GestureManager").AddComponent<GestureManager>();
		new GameObject("EasyTouch").AddComponent<EasyTouch>();

		UIManager manager = root.AddComponent<UIManager>();
		manager.m_StartingScreen = StartingScreen;
		manager.OverlayList = Overlays.Select(name => (GameObject)Resources.Load("UIPrefabs/" + name)).ToArray();
		root.SetActive(true);
		return manager;
	}

	static bool IsSceneSingleton(Type type)
	{
		return !type.IsAbstract && type.BaseType != null && type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(Singleton<>);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}
}
