/*
 * Holds one timed announcement banner and decides on each call whether to show it, keep it or drop
 * it. ProcessJson builds instances from a server list and hands them to UIManager. Display
 * subtracts Time.deltaTime, so it is written to be called every frame. It moves an instance from
 * WAITING to DISPLAYING once its start delay has passed and the current screen accepts it. It then
 * counts the duration down and returns false when the instance should be discarded. Shown server
 * announcements go into a saved id history, which ProcessJson trims to the ids still present in
 * the newest list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIGlobalAnnouncement
{
	/// <summary>
	/// Negative ids are for announcements made on the client. Server entries need a positive id,
	/// and only positive ids are saved to history.
	/// </summary>
	public enum ClientAnnouncementIds
	{
		ORDEAL_RESERVED = -1,
		MISSION_RECOMMEND = -2,
		MISSION_NEW = -3,
		MISSION_CLEAR = -4,
		ARENA_RESULT = -5
	}

	/// <summary>
	/// Bit flags combined into m_displayScreens. For example, a mask of 9 (1|8) allows WORLD_MAP
	/// and ARENA_TOP.
	/// </summary>
	public enum AnnouncementScreens
	{
		WORLD_MAP  = (1 << 0),
		TOWER_MAP = (1 << 1),
		MONSTER_MANAGE = (1 << 2),
		ARENA_TOP = (1 << 3),
		DIVINE_PALACE = (1 << 4),
		GRAND_SLAM = (1 << 5),
		SINGLE_BATTLE = (1 << 6),
		MULTI_BATTLE = (1 << 7),
		REBIRTH = (1 << 8),
		ALBUM = (1 << 9),
		ARENA_BATTLE = (1 << 10),
		CHAMPIONSHIP = (1 << 11),
		UNDERGROUND = (1 << 12),
		GUILD_RAID = (1 << 13),
		ENCOUNTER = (1 << 14),
		ASTRAL_MAP = (1 << 15)
	}

	/// <summary>
	/// Numbered from 0 in order, matching the integer actionType read from JSON. Every named type
	/// uses the same GlobalAnnouncement overlay.
	/// </summary>
	public enum AnnouncementType {
		GENERAL,
		WORLD_MAP,
		GACHA,
		ORDEAL_RESERVED,
		MISSION_NEW,
		MISSION_CLEAR,
		MISSION_RECOMMEND,
		ARENA
	}
	
	/// <summary>
	/// WAITING means not yet shown, or pulled back. DISPLAYING means the overlay is up and the
	/// duration counts down. MOVING is set only through SetToMoving, and it lets map screens accept
	/// the banner even when the map is not FREE.
	/// </summary>
	private enum State {
		WAITING,
		DISPLAYING,
		MOVING
	}
	
	private int m_id;
	private string m_message;
	/// <summary>
	/// Seconds left to show. It counts down only outside WAITING, and Dismiss sets it to -1 to mark
	/// the instance as dropped.
	/// </summary>
	private float m_duration;
	private float m_orginalDuration;
	/// <summary>
	/// Start and end delays are seconds counted from m_timestamp, not absolute times.
	/// </summary>
	private int m_remainingSecondsToStart;
	private int m_remainingSecondsToEnd;
	private int m_extraParameter;
	private AnnouncementType m_announcementType;
	/// <summary>
	/// Unix seconds at construction; every elapsed-time check is measured from it.
	/// </summary>
	private int m_timestamp;
	private uint m_displayScreens;
	private string m_buttonMessage;
  	private int m_iconId;
  	private int[] m_monsterIcons;
	private State m_state;

	private DateTime m_epoch;
	private OverlayGlobalAnnouncement m_currentOverlay;
	/// <summary>
	/// Shared by all instances; a value of 0 or less means it has not been read yet.
	/// </summary>
	static float m_cacheMINIMUM_DISPLAY_TIME =-1;

	private float MINIMUM_DISPLAY_TIME_SEC {
		get{
			if(m_cacheMINIMUM_DISPLAY_TIME <= 0 ){
				// The constant is in milliseconds, so 1500 gives 1.5 seconds. If the record is
				// missing, 2 seconds is returned without caching, so later calls look it up again.
				// A stored value of 0 or less also leaves the cache unset.
				ConstantNumberTable.ConstantNumberData wait = MasterDataAssets.GetConstantNumber("G_ANNOUNCE_MIN_DISP_MSEC");
				if(wait == null){
					return 2.0f;
				}else{
					
					int min = wait.Value;
					m_cacheMINIMUM_DISPLAY_TIME = min/1000.0f;
				}
			}
			return m_cacheMINIMUM_DISPLAY_TIME;
		}
	}
			
	public UIGlobalAnnouncement(int id, string message, float duration, int remainingToStart, int remainingToEnd, AnnouncementType atype, uint display, int extra, string buttonMessage = null, int iconId = 0, int[] _monsterIcons = null) {
		m_id = id;
		m_message = UIUtil.ReplaceLine(message);
		m_duration = m_orginalDuration = duration;
		// A negative start delay is clamped to 0, which means start as soon as allowed. The end
		// delay is kept as given.
		m_remainingSecondsToStart = Mathf.Max(0, remainingToStart);
		m_remainingSecondsToEnd = remainingToEnd;
		m_announcementType = atype;
		m_extraParameter = extra;
		m_displayScreens = display;
		m_state = State.WAITING;
		m_buttonMessage = buttonMessage;
		m_iconId = iconId;
		m_monsterIcons = _monsterIcons;
		m_epoch = new DateTime(1970,1,1);
		TimeSpan elapsed = DateTime.UtcNow - m_epoch;
		// Example: an instance made at 1000 with start 10 and end 60 may appear from 1010, and is
		// dropped if it is still waiting after 1060.
		m_timestamp = (int)elapsed.TotalSeconds;
	}
	
	// ----------------------------------------------------- 
    // 	広告メッセージをJSONから作成
    // 
    // 		function :	なし
    // 
    // 		event :		なし
    // 
    // 		notice :  なし
    // -----------------------------------------------------	
	public static void ProcessJson(JSONObject json) {
		if (json == null) return;
		
		JSONObject jobject = json.GetJSONObject("globalAnnouncementList");
		// Expected shape: an object whose keys are announcement ids written as strings, each
		// mapping to an object of fields.
		if (jobject == null || jobject.IsNull || jobject.keys == null) return;

		// filter out infinitly running announcements
		List<int> exceptions = new List<int>();
		foreach (string key in jobject.keys) {
			try {
				exceptions.Add(int.Parse(key));
			} catch {}
		}
		// Only history ids that are still in this list are kept; keys that are not integers are
		// ignored. If no key parses, the history is left unchanged.
		if(exceptions.Count > 0){
			RemoveHistory(exceptions);
		}
		
		foreach (string key in jobject.keys) {
			JSONObject j = jobject.GetJSONObject(key);
			if (j == null) continue;
			
			try {
				int id = int.Parse(key);
				
				string message = j.GetString("message", string.Empty);	
				int duration = j.GetInt("duration", 0);
				int remainingToStart = j.GetInt("startSecond", 0);
				int remainingToEnd = j.GetInt("endSecond", 0);
				// Values outside 0 to 7 give an unnamed enum value that no switch below handles,
				// so no overlay is opened or closed for it.
				AnnouncementType atype = (AnnouncementType)j.GetInt("actionType", 0);
				int extra = j.GetInt("extra", 0);
				uint display = (uint)j.GetInt("displayScreen", 0);
				string buttonMessage = j.GetString("buttonMessage", string.Empty);
				int iconId= j.GetInt("iconId",0);
				// Entries with a non-positive id or duration are logged and skipped. The try block
				// keeps one bad entry from stopping the rest.
				if (id <= 0 || duration <= 0) {
					Debug.LogError("GAnnounce invalid id=" + id + " duration=" + duration);
					continue;
				}
				UIGlobalAnnouncement announcement = new UIGlobalAnnouncement(id, message, duration, remainingToStart, remainingToEnd, atype, display, extra, buttonMessage, iconId, null);
				UIManager.AddGlobalAnnouncement(announcement);
			} catch (Exception e) {
				UnityEngine.Debug.LogError ("Error GAnnouncement:" + key + " E:"+ e.GetType().FullName + ":" + e.Message); 
			}
		}
	}

	public static int[] GetAnnouncementHistory() {
		// check if there is any announcement already executed
		JSONObject json = TeldevoPrefs.GetJson(TeldevoPrefs.JsonId.GLOBAL_ANNOUNCE_HISTORY);
		if (json != null && !json.IsNull) {
			int[] array = json.GetIntArray("history");
			return array;
		}
		
		return new int [0];
	}

	public static void SaveAnnouncementHistory(int announceId) {
		int[] history = GetAnnouncementHistory();
		List<int> l = new List<int>();
		if (history != null && history.Length > 0) {
			foreach (int i in history) {
				l.Add(i);
			}
		}
		// Stored ids stay unique, so saving an id that is already there does nothing.
		if (l.Contains(announceId)) {
			// already a history
			return;
		}
		
		l.Add(announceId);
		// The JSON text is built by hand: history [3,7] plus 9 becomes { "history" : [3,7,9] }.
		// Each call reads and rewrites the whole stored entry.
		string text = "{ \"history\" : [";
		for (int i = 0; i < l.Count; ++i) {
			if (i > 0) text += ",";
			text += l[i];
		}
		text += "] }";
		JSONObject json = new JSONObject(text);
		TeldevoPrefs.SaveJson(TeldevoPrefs.JsonId.GLOBAL_ANNOUNCE_HISTORY, json);
	}

	public static void ResetAnnouncementHistory() {
		string text = "{ \"history\" : [] }";
		JSONObject json = new JSONObject(text);
		TeldevoPrefs.SaveJson(TeldevoPrefs.JsonId.GLOBAL_ANNOUNCE_HISTORY, json);
	}

	public static void RemoveHistory(List<int> exceptions) {
		int[] history = GetAnnouncementHistory();
		// The history is cleared, then each kept id is saved again one at a time. This keeps the
		// stored order, and each kept id costs one read and one write.
		ResetAnnouncementHistory();
		foreach (int i in history) {
 			if (exceptions.Contains(i)) {
 				SaveAnnouncementHistory(i);
 			}
		}
	}

	public static bool IsInHistory(int id) {
		int[] history = GetAnnouncementHistory();
		// Linear scan of the history, which is read again from prefs on every call.
		for (int i = 0; i < history.Length; ++i) {
			if (history[i] == id) {
				Debug.LogWarning("Announcement already registered in history. throw away @" + id);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Orders announcements by the seconds left until their start: the start delay minus the time
	/// since creation. For example, A made 100 s ago with delay 120 has 20 left, and B made now
	/// with delay 30 has 30, so A sorts first. Equal values fall back to ascending id, and negative
	/// values mean the start time has already passed.
	/// </summary>
	public static int CompareAnnouncements(UIGlobalAnnouncement announce, UIGlobalAnnouncement other) {
		int ret = 0;
		TimeSpan elapsed = DateTime.UtcNow - new DateTime(1970,1,1);
		int current = (int)elapsed.TotalSeconds;
		int t1 = announce.GetRemainingSecondsToStart() - (current - announce.GetTimeStamp());
		int t2 = other.GetRemainingSecondsToStart() - (current- other.GetTimeStamp());
		ret = t1.CompareTo(t2);
		if (ret == 0) {
			ret = announce.GetID().CompareTo(other.GetID());
		}
		return ret;
	}

	/// <summary>
	/// Returns true to keep this instance and false once it should be discarded. In WAITING it only
	/// checks conditions; in the other states it also spends frame time.
	/// </summary>
	public bool Display() {
		if (m_state == State.WAITING) {
			// A negative duration marks a dismissed announcement.
			if (m_duration < 0f) return false;
			// Only one GlobalAnnouncement overlay is shown at a time, so the others keep waiting
			// while it is open.
			if (UIManager.IsActiveOverlay("GlobalAnnouncement")) return true;
			if (!CanDisplay()) return true;
			TimeSpan elapsed = DateTime.UtcNow - m_epoch;
			int current = (int)elapsed.TotalSeconds;
			// An instance past its end window is dropped without being shown. This check runs
			// before the start check, so an expired instance never opens.
			if (current - m_timestamp > m_remainingSecondsToEnd) {
				Finish(true);
				return false;
			}
			if (current - m_timestamp < m_remainingSecondsToStart) return true;
			m_state = State.DISPLAYING;
			// The state change and the history save happen even when this flag is off. In that
			// case the instance uses up its duration with no overlay.
			if(ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.PUSH_GLOBAL_ANNOUNCEMENT)){
				Dictionary<string, object> dic = new Dictionary<string, object>();
				dic["Announcement"] = this;
				GameObject go = null;
				switch (m_announcementType) {
				case AnnouncementType.GENERAL:
					go = UIManager.ShowOverlay("GlobalAnnouncement", dic, null);
					// The instance is passed to the overlay under the Announcement key.
					m_currentOverlay = go.GetComponent<OverlayGlobalAnnouncement>();
					break;
				case AnnouncementType.WORLD_MAP:
				case AnnouncementType.ARENA:
				go = UIManager.ShowOverlay("GlobalAnnouncement", dic, null);
					m_currentOverlay = go.GetComponent<OverlayGlobalAnnouncement>();
					break;
				case AnnouncementType.GACHA:
					go = UIManager.ShowOverlay("GlobalAnnouncement", dic, null);
					m_currentOverlay = go.GetComponent<OverlayGlobalAnnouncement>();
					break;
				case AnnouncementType.ORDEAL_RESERVED:
					go = UIManager.ShowOverlay("GlobalAnnouncement", dic, null);
					m_currentOverlay = go.GetComponent<OverlayGlobalAnnouncement>();
					break;
				case AnnouncementType.MISSION_NEW:
				case AnnouncementType.MISSION_CLEAR:
				case AnnouncementType.MISSION_RECOMMEND:
					go = UIManager.ShowOverlay("GlobalAnnouncement", dic, null);
					m_currentOverlay = go.GetComponent<OverlayGlobalAnnouncement>();
					break;
				}
			}
			if (m_id > 0) {
				SaveAnnouncementHistory(m_id);
			}
			return true;
		} else {
			// Runs for both DISPLAYING and MOVING.
			m_duration -= Time.deltaTime;
			if (IsFinished()) {
				Finish(false);
				return false;	
			} else if (!CanDisplay()) {
				// When the screen stops accepting the banner, the overlay closes and the instance
				// goes back to WAITING with at least the minimum display time left. Its start
				// delay has already passed, so it shows again as soon as CanDisplay allows, unless
				// its end window has run out.
				if (m_duration < MINIMUM_DISPLAY_TIME_SEC) {
					m_duration = MINIMUM_DISPLAY_TIME_SEC;
				}
				Finish(true);
				m_state = State.WAITING;
			}
			return true;
		}
	}

	public void Dismiss() {
		m_duration = -1.0f;
		// Closes the overlay at once; in either state, the next Display call returns false.
		Finish(true);
	}
	
	public void SetToMoving() {
		m_state = State.MOVING;
	}
	
	private bool CanDisplay() {
		// No screen accepts a banner during a transition or when there is no current screen.
		if (UIManager.IsInTransition()) return false;
				
		UIBase screen = UIManager.CurrentScreen();
		if (screen == null) return false;
		
		bool display = false;

		// Screens are matched by exact runtime type, so subclasses never match, and the screen's
		// bit must also be set in m_displayScreens.
		if (screen.GetType() == typeof(ScreenWorldMap) && (m_displayScreens & (uint)AnnouncementScreens.WORLD_MAP) > 0) {
			// Map screens also need a loaded map in the FREE state, unless this instance is
			// MOVING.
			if(WorldMapDataManager.Instance.IsWorldMapLoaded()){
				WorldMap nowWorldMap = WorldMapManager.GetNowWorldMap();
				if(nowWorldMap != null && nowWorldMap.CurrentMapState == WorldMap.MapState.FREE) {
					display = true;
				}
			}
			if (m_state == State.MOVING) {
				display = true;
			}
		} else if (screen.GetType() == typeof(ScreenTowerMap) && (m_displayScreens & (uint)AnnouncementScreens.TOWER_MAP) > 0) {
			if(TowerMapDataManager.Instance.IsWorldMapLoaded()){
				WorldMap nowWorldMap = WorldMapManager.GetNowWorldMap();
				if(nowWorldMap != null && nowWorldMap.CurrentMapState == WorldMap.MapState.FREE) {
					display = true;
				}
			}
			if (m_state == State.MOVING) {
				display = true;
			}
		} else if (screen.GetType() == typeof(ScreenAstralMap) && (m_displayScreens & (uint)AnnouncementScreens.ASTRAL_MAP) > 0) {
			if(AstralMapDataManager.Instance.IsWorldMapLoaded()){
				WorldMap nowWorldMap = WorldMapManager.GetNowWorldMap();
				if(nowWorldMap != null && nowWorldMap.CurrentMapState == WorldMap.MapState.FREE) {
					display = true;
				}
			}
			if (m_state == State.MOVING) {
				display = true;
			}
		} else if (screen.GetType() == typeof(ScreenMonsterManage) && (m_displayScreens & (uint)AnnouncementScreens.MONSTER_MANAGE) > 0) {
			display = true;
		} else if (screen.GetType() == typeof(ScreenArena) && (m_displayScreens & (uint)AnnouncementScreens.ARENA_TOP) > 0) {
			display = true;
		} else if (screen.GetType() == typeof(ScreenDivinePalace) && (m_displayScreens & (uint)AnnouncementScreens.DIVINE_PALACE) > 0) {
			display = true;
		} else if (screen.GetType() == typeof(ScreenSoloTower) && (m_displayScreens & (uint)AnnouncementScreens.GRAND_SLAM) > 0) {
			display = true;
		} else if (screen.GetType() == typeof(ScreenBattle)) {
			// On the battle screen, the bit to check depends on the game mode; any other mode
			// accepts nothing.
			if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_PVP) {	// arena
				if ((m_displayScreens & (uint)AnnouncementScreens.ARENA_BATTLE) > 0) {
					display = true;
				}
			} else if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_MULTI) {
				if ((m_displayScreens & (uint)AnnouncementScreens.MULTI_BATTLE) > 0) {
					display = true;
				}
			} else if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_NORMAL) { // solo tower or quest
				if ((m_displayScreens & (uint)AnnouncementScreens.SINGLE_BATTLE) > 0) {
					display = true;
				}
			}
		} else if (screen.GetType() == typeof(ScreenRebirthTop) && (m_displayScreens & (uint)AnnouncementScreens.REBIRTH) > 0) {
			display = true;
		} else if (screen.GetType() == typeof(ScreenMonsterAlbumList) && (m_displayScreens & (uint)AnnouncementScreens.ALBUM) > 0) {
			display = true;
		} else if (screen.GetType() == typeof(ScreenChampionship) && (m_displayScreens & (uint)AnnouncementScreens.CHAMPIONSHIP) > 0) {
			display = true;
		} else if (screen.GetType() == typeof(ScreenUnderground) && (m_displayScreens & (uint)AnnouncementScreens.UNDERGROUND) > 0) {
			display = true;
		} else if (screen.GetType() == typeof(ScreenGuildRaid) && (m_displayScreens & (uint)AnnouncementScreens.GUILD_RAID) > 0) {
			display = true;
		} else if (screen.GetType() == typeof(ScreenEncounter) && (m_displayScreens & (uint)AnnouncementScreens.ENCOUNTER) > 0) {
			display = true;
		}

		// BoosterStamina Notification etc..
		if(UIUtil.IsPurchasePopupActive()){
			// An open purchase popup overrides every screen match.
			display = false;
		}

		return display;
	}
		
	/// <summary>
	/// With remove true the overlay is always closed by name. With remove false, an active overlay
	/// runs its own hide, and otherwise it is closed by name. Every named type takes this same
	/// path; unnamed values do nothing.
	/// </summary>
	private void Finish(bool remove) {
		switch (m_announcementType) {
		case AnnouncementType.GENERAL:
			if (m_currentOverlay != null && m_currentOverlay.gameObject.activeSelf && !remove) {
				m_currentOverlay.OnClick_Hide();
			} else {
				UIManager.CloseOverlay("GlobalAnnouncement");
			}
			break;
		case AnnouncementType.WORLD_MAP:
		case AnnouncementType.ARENA:
			if (m_currentOverlay != null && m_currentOverlay.gameObject.activeSelf && !remove) {
				m_currentOverlay.OnClick_Hide();
			} else {
				UIManager.CloseOverlay("GlobalAnnouncement");
			}
			break;
		case AnnouncementType.GACHA:
			if (m_currentOverlay != null && m_currentOverlay.gameObject.activeSelf && !remove) {
				m_currentOverlay.OnClick_Hide();
			} else {
				UIManager.CloseOverlay("GlobalAnnouncement");
			}
			break;
		case AnnouncementType.ORDEAL_RESERVED:
			if (m_currentOverlay != null && m_currentOverlay.gameObject.activeSelf && !remove) {
				m_currentOverlay.OnClick_Hide();
			} else {
				UIManager.CloseOverlay("GlobalAnnouncement");
			}
			break;
		case AnnouncementType.MISSION_NEW:
		case AnnouncementType.MISSION_CLEAR:
		case AnnouncementType.MISSION_RECOMMEND:
			if (m_currentOverlay != null && m_currentOverlay.gameObject.activeSelf && !remove) {
				m_currentOverlay.OnClick_Hide();
			} else {
				UIManager.CloseOverlay("GlobalAnnouncement");
			}
			break;
		}
	}
	
	private bool IsFinished() {
		return (m_duration <= 0f);
	}
		
	public int GetID() {
		return m_id;
	}
	
	public string GetMessage() {
		return m_message;
	}
	
	public float GetDuration() {
		return m_duration;
	}

	public int GetIconId(){
		return m_iconId;
	}

	public int[] GetMonsterIcons(){
		return m_monsterIcons;
	}

	public string GetButtonMessage() {
		return m_buttonMessage;
	}
	
	public AnnouncementType GetAnnouncementType() {
		return m_announcementType;
	}
	
	public int GetExtraParameter() {
		return m_extraParameter;
	}
	
	public int GetTimeStamp() {
		return m_timestamp;
	}
	
	public int GetRemainingSecondsToStart() {
		return m_remainingSecondsToStart;
	}

	/// <summary>
	/// Calls to both debug helpers are compiled out unless DEBUG_UIGLOBAL_ANNOUNCE is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_UIGLOBAL_ANNOUNCE")]
	void _DebugLog(System.Object message) {
		Debug.Log("<color=lime>G_ANNOUNCE[" + message + "]</color>");
	}

	[System.Diagnostics.Conditional("DEBUG_UIGLOBAL_ANNOUNCE")]
	void _DebugDump() {
		string sb = "<color=lime>-------G_ANNOUNCE dump here</color>";
		sb += "\nid=" + m_id;
		sb += "\nmessage=" + m_message;
		sb += "\nduration=" + m_duration;
		sb += "\norginalDuration=" + m_orginalDuration;
		sb += "\nremainingSecondsToStart=" + m_remainingSecondsToStart;
		sb += "\nremainingSecondsToEnd=" + m_remainingSecondsToEnd;
		sb += "\nextraParameter=" + m_extraParameter;
		sb += "\nannouncementType=" + m_announcementType;
		sb += "\ndisplayScreens=" + m_displayScreens;
		sb += "\nbuttonMessage=" + m_buttonMessage;
		Debug.Log(sb);
	}
}
