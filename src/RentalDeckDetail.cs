using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A party the player may borrow for some events: its monsters and artifacts, the events it
/// serves, how many uses are left and until when.
/// </summary>
public class RentalDeckDetail
{
	private const string SEEN_PREFS_KEY = "RentalDeckSeen_{0}";

	public int rentalDeckId;
	public string description = string.Empty;
	public int startDate;
	public int endDate;
	public int remainNum;
	public UIMonsterParty MonsterParty;
	public UserArtifactDeckData ArtifactDeck;
	private int[] m_eventTypes = new int[0];

	public RentalDeckDetail(JSONObject json)
	{
		rentalDeckId = json.GetInt("rentalDeckId", 0);
		description = json.GetString("description", string.Empty);
		startDate = json.GetInt("startDate", 0);
		endDate = json.GetInt("endDate", 0);
		remainNum = json.GetInt("remainNum", 0);
		if (json.HasField("eventTypeList"))
		{
			m_eventTypes = json.GetIntArray("eventTypeList");
		}

		// 借りるモンスター（迷宮開始と同じ形）
		MonsterParty = new UIMonsterParty();
		JSONObject deckJson = json.GetJSONObject("deck");
		if (deckJson != null && deckJson.IsArray)
		{
			for (int i = 0; i < deckJson.Count && i < MonsterParty.monsterData.Count; i++)
			{
				DungeonDeckMonster monster = new response_WORLD_START_DUNGEON_DECK_MONSTER(deckJson[i]).CreateDungeonDeckMonster();
				MonsterParty.monsterData[i] = new UIMonsterData(i + 1, monster);
			}
		}

		// 借りるアーティファクト（所持品ではないので参照だけ作る）
		ArtifactDeck = new UserArtifactDeckData(-1);
		if (json.HasField("artifactIds") && json.HasField("artifactLvs"))
		{
			int[] ids = json.GetIntArray("artifactIds");
			int[] lvs = json.GetIntArray("artifactLvs");
			for (int i = 0; i < ids.Length && i < lvs.Length && i < UserArtifactDeckData.MAX_SLOT; i++)
			{
				if (ids[i] > 0)
				{
					ArtifactDeck.RefUserArtifactDatas[i] = UserArtifactData.Create(ids[i], lvs[i]);
				}
			}
		}
	}

	/// <summary>
	/// Usable for the event type while uses are left.
	/// </summary>
	public bool CanUse(EventData.EVENT_TYPE eventType)
	{
		return remainNum > 0 && IsFor(eventType);
	}

	public bool IsFor(EventData.EVENT_TYPE eventType)
	{
		return System.Array.IndexOf(m_eventTypes, (int)eventType) >= 0;
	}

	/// <summary>
	/// New when it was opened after the list of that event type was last shown.
	/// </summary>
	public bool IsNew(EventData.EVENT_TYPE eventType)
	{
		return startDate > GetSeenTime(eventType);
	}

	public static int GetSeenTime(EventData.EVENT_TYPE eventType)
	{
		return PlayerPrefs.GetInt(string.Format(SEEN_PREFS_KEY, (int)eventType), 0);
	}

	public static void SetSeenTime(EventData.EVENT_TYPE eventType, int time)
	{
		PlayerPrefs.SetInt(string.Format(SEEN_PREFS_KEY, (int)eventType), time);
		PlayerPrefs.Save();
	}

	public string remainText
	{
		get { return UIUtil.Format(UIManager.LocalizeKey("RENTAL_PARTY_REMAIN_NUM", "残り{0}回"), remainNum); }
	}

	/// <summary>
	/// The names of the events it serves, one a line.
	/// </summary>
	public string EventTypeText
	{
		get
		{
			List<string> names = new List<string>();
			foreach (int type in m_eventTypes)
			{
				names.Add(UIManager.LocalizeKey("RENTAL_PARTY_EVENT_TYPE_" + type, ((EventData.EVENT_TYPE)type).ToString()));
			}
			return string.Join("\n", names.ToArray());
		}
	}
}
