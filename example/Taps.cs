// The user's taps, as the engine's touch screen and NGUI's buttons would deliver them, read from a text
// (example's standard input) one a line: the name of an active GameObject (or its path), the method that
// its button calls, and an optional text argument. Like a button's onClick, the method is sent to the
// object (SendMessage), once the object is active and the game takes input: no screen transition, no world map
// event and no server access under way for a second of frames. When the game is quiet again after a tap, the active
// screen and the open windows and modals are named. A part NAME[N] of a path names the N-th of alike objects. A line
// `touch STAGE` (a stage's id, or the name of a map object's GameObject, with or without "(Clone)") touches that map
// object on the screen: a finger down and up at its point on its map's camera, which the map's gestures take as a tap.
// A line `drag X1 Y1 X2 Y2` moves a battle's piece: once the battle waits in its piece selection, a finger goes down at
// board cell (X1,Y1), moves over the cells between a frame each and is lifted at (X2,Y2). A line `show PATH` prints
// the texts of the active labels (an input's text is on its label) under that object, as the user reads them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public sealed class Taps
{
	// A second of frames: a user taps what has been still on screen that long.
	const int QuietFrames = 30;
	// A line whose object doesn't come in a minute of quiet frames is given up.
	const int PatienceFrames = 1800;

	readonly BlockingCollection<string> m_Lines = new BlockingCollection<string>();
	string m_Line;
	string m_Sent;
	int m_Quiet;
	int m_Waited;

	public Taps(TextReader input)
	{
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = input.ReadLine()) != null)
			{
				if (line.Trim().Length > 0) m_Lines.Add(line.Trim());
			}
			m_Lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();
	}

	// While a line waits, a tap's outcome isn't named yet, or more lines may come.
	public bool Pending { get { return m_Line != null || m_Sent != null || !m_Lines.IsCompleted; } }

	// Called after each frame: sends the waiting line when its object takes the tap, and returns what is
	// to be printed (the outcome of the last tap, or a line given up), else null.
	public string Step(UIManager manager)
	{
		// An access that waits on its error dialog (a refused purchase) leaves the game taking input for the dialog.
		bool quiet = !UIManager.IsInTransition() && (!APIAgent.Instance.IsActive()
			|| !APIAgent.Instance.IsBlockUI() && UIManager.GetTopModal() is ModalMessage) && !MapEventPlaying(manager);
		m_Quiet = quiet ? m_Quiet + 1 : 0;
		if (m_Sent != null)
		{
			if (m_Quiet < QuietFrames) return null;
			string report = m_Sent + " -> " + Describe(manager);
			m_Sent = null;
			return report;
		}
		if (m_Line == null && !m_Lines.TryTake(out m_Line)) return null;
		string[] parts = m_Line.Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
		bool touch = parts[0] == "touch" && parts.Length == 2;
		bool drag = parts[0] == "drag";
		bool show = parts[0] == "show" && parts.Length == 2;
		GameObject target = touch ? MapObjectOnScreen(parts[1]) : drag ? BoardWaiting() : Find(show ? parts[1] : parts[0]);
		if (quiet && target == null) m_Waited++;
		// A map takes touches once it has been still a while, as a user waits for it.
		if (touch && target == null) m_Quiet = 0;
		if (parts.Length < 2 || m_Waited > PatienceFrames)
		{
			string dropped = m_Line;
			m_Line = null;
			m_Waited = 0;
			return "not tapped (" + (parts.Length < 2 ? "no method" : "no active " + parts[0]) + "): " + dropped;
		}
		if (target == null || m_Quiet < QuietFrames) return null;
		if (show)
		{
			string shown = m_Line + ": " + string.Join(" | ", target.GetComponentsInChildren<UILabel>().Select(label => label.text.Replace('\n', ' ')));
			m_Line = null;
			m_Waited = 0;
			return shown;
		}
		if (touch) Input.Tap(ScreenPoint(target));
		else if (drag) Input.Drag(CellPoints(target.GetComponent<battleMain>(), m_Line.Split(' ').Skip(1).Where(n => n.Length > 0).Select(int.Parse).ToArray()));
		else if (parts.Length > 2) target.SendMessage(parts[1], parts[2]);
		else target.SendMessage(parts[1]);
		m_Sent = m_Line;
		m_Line = null;
		m_Waited = 0;
		m_Quiet = 0;
		return null;
	}

	// The active object of the name or path; else an open modal of the name with its running number. A part of a
	// path may end in [N] for the N-th (from 1) active object of that name where several are alike (the rows of a
	// list): the first part among all the active objects in hierarchy order, a later one among its parent's children
	// (ListPartOther[3]/Button is the third menu row's button); a path may also start at any active object or modal.
	static GameObject Find(string name)
	{
		if (name.Contains("[") || name.Contains("/"))
		{
			GameObject byPath = name.Contains("[") ? null : GameObject.Find(name);
			return byPath ?? FindPath(name);
		}
		GameObject found = GameObject.Find(name);
		if (found != null) return found;
		UIBase modal = UnityEngine.Object.FindObjectsOfType<UIBase>().FirstOrDefault(ui => ui.gameObject.activeInHierarchy
			&& ui.name.Length > name.Length && ui.name.StartsWith(name) && ui.name.Substring(name.Length).All(char.IsDigit));
		return modal != null ? modal.gameObject : null;
	}

	// The active map's stage of the id, else the map object's active GameObject of the name; while it is on the screen
	// and its map is still (no map event playing: the map takes touches then).
	static GameObject MapObjectOnScreen(string name)
	{
		GameObject found = int.TryParse(name, out int stage)
			? UnityEngine.Object.FindObjectsOfType<WorldMap>().Where(map => map.gameObject.activeInHierarchy)
				.Select(map => map.GetMapObjectFromStageId(stage)?.GetGameObject()).FirstOrDefault(go => go != null && go.activeInHierarchy)
			: GameObject.Find(name) ?? GameObject.Find(name + "(Clone)");
		WorldMap onMap = found != null ? found.GetComponentInParent<WorldMap>() : null;
		if (onMap == null || onMap.CurrentMapState != WorldMap.MapState.FREE) return null;
		Vector2 point = ScreenPoint(found);
		return point.x >= 0f && point.x <= Screen.width && point.y >= 0f && point.y <= Screen.height ? found : null;
	}

	// The world map's event (its camera's moves, an unlock) halts its header and footer until the map is free again; a
	// modal that the event opens takes taps meanwhile.
	static bool MapEventPlaying(UIManager manager)
	{
		WorldMap map = manager.m_ActiveScreen is ScreenWorldMap && UIManager.GetModalCount() == 0 ? WorldMapManager.GetNowWorldMap() : null;
		return map != null && map.gameObject.activeInHierarchy && map.CurrentMapState == WorldMap.MapState.EVENT;
	}

	// The battle shows no state outside: a user sees its board wait for a move, its piece selection.
	static readonly FieldInfo PieceSelection = typeof(battleMain).GetField("mSeqPuzzleSelect", BindingFlags.Instance | BindingFlags.NonPublic);

	static GameObject BoardWaiting()
	{
		battleMain battle = UnityEngine.Object.FindObjectsOfType<battleMain>().FirstOrDefault(b => b.gameObject.activeInHierarchy);
		return battle != null && (battleMain._SUB_SEQ_PUZZLE_SELECT)PieceSelection.GetValue(battle) == battleMain._SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_SELECT
			? battle.gameObject : null;
	}

	// The screen points of the cells from (X1,Y1) to (X2,Y2), a cell a step: their touch areas' centres on the camera that the
	// battle reads the touch with.
	static Vector2[] CellPoints(battleMain battle, int[] cells)
	{
		int steps = Math.Max(1, Math.Max(Math.Abs(cells[2] - cells[0]), Math.Abs(cells[3] - cells[1])));
		return Enumerable.Range(0, steps + 1).Select(i => battle.PzlMas[cells[0] + (cells[2] - cells[0]) * i / steps][cells[1] + (cells[3] - cells[1]) * i / steps])
			.Select(mas => (Vector2)UIManager.Camera.WorldToScreenPoint(new Vector3(mas.touchX + mas.touchWidth / 2f, mas.touchY + mas.touchHeight / 2f, 0f))).ToArray();
	}

	static Vector2 ScreenPoint(GameObject mapObject)
	{
		return mapObject.GetComponentInParent<WorldMap>().GetMapCamera().WorldToScreenPoint(mapObject.transform.position);
	}

	static GameObject FindPath(string path)
	{
		string[] parts = path.Trim('/').Split('/');
		int nth;
		string first = Part(parts[0], out nth);
		Transform found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.gameObject.activeInHierarchy)
			.SelectMany(Walk).Where(t => t.name == first || IsModal(t, first)).Skip(nth - 1).FirstOrDefault();
		for (int i = 1; i < parts.Length && found != null; i++)
		{
			string part = Part(parts[i], out nth);
			found = found.Cast<Transform>().Where(t => t.name == part && t.gameObject.activeInHierarchy).Skip(nth - 1).FirstOrDefault();
		}
		return found != null ? found.gameObject : null;
	}

	// A modal of the name with the running number that UIManager adds.
	static bool IsModal(Transform t, string name)
	{
		return t.name.Length > name.Length && t.name.StartsWith(name) && t.name.Substring(name.Length).All(char.IsDigit)
			&& t.GetComponent<UIBase>() != null;
	}

	// The part's name, and its number in brackets (1 if none).
	static string Part(string part, out int nth)
	{
		nth = 1;
		int open = part.LastIndexOf('[');
		if (open <= 0 || !part.EndsWith("]") || !int.TryParse(part.Substring(open + 1, part.Length - open - 2), out nth) || nth < 1)
		{
			nth = 1;
			return part;
		}
		return part.Substring(0, open);
	}

	// The object and its active descendants, depth first in their order under each parent.
	static IEnumerable<Transform> Walk(Transform t)
	{
		yield return t;
		foreach (Transform child in t)
			if (child.gameObject.activeInHierarchy)
				foreach (Transform d in Walk(child)) yield return d;
	}

	// The active screen, then the open windows and modals (the modal inside each modal container); a window that
	// UIManager keeps hidden in its cache (as the preloaded ones) is not open. Last, whether the chat overlay is open.
	static string Describe(UIManager manager)
	{
		Transform root = manager.transform.Find("Root");
		return "screen " + (manager.m_ActiveScreen != null ? manager.m_ActiveScreen.name : "none")
			+ "; windows: " + Open(manager, root.Find("Windows")) + "; modals: " + Open(manager, root.Find("Modals"))
			+ (manager.GetOverlay("OverlayChat") is GameObject chat && chat.activeSelf && chat.GetComponent<OverlayChat>().IsChatOpen ? "; chat open" : "");
	}

	static string Open(UIManager manager, Transform holder)
	{
		string[] names = holder.Cast<Transform>()
			.Where(t => t.gameObject.activeSelf && t.GetComponent<UIBase>() != null)
			.Select(t => t.GetComponent<UIModalContainer>() is UIModalContainer c && c.m_modal != null ? c.m_modal.name : t.name)
			.Where(name => manager.FindWindowLike(name) is UIBase open && open.Name == name)
			.ToArray();
		return names.Length > 0 ? string.Join(", ", names) : "none";
	}
}
