using System.Collections.Generic;

/// <summary>
/// The force-open prices of the login reply ("forceStageInfo"), keyed by area id and sub id.
/// In the bonus world (area 7) the sub id is the stage rarity times ten, plus 1 for the short
/// opening and 2 for the long one (rarity 4: 41 and 42).
/// </summary>
public class ForceStageInfo
{
	// 強制開放されたステージのイベントID（サーバーと合わせる値）
	public const int FORCE_OPENED_EVENT_ID = 99999;

	// 強制開放の種類（サブID と同じ値）
	public enum ForceOpenEventSubType
	{
		NONE = 0,
		CRYSTAL_SHORT_RARE_4 = 41,
		CRYSTAL_LONG_RARE_4 = 42,
		CRYSTAL_SHORT_RARE_5 = 51,
		CRYSTAL_LONG_RARE_5 = 52,
		CRYSTAL_SHORT_RARE_6 = 61,
		CRYSTAL_LONG_RARE_6 = 62,
		CRYSTAL_SHORT_RARE_7 = 71,
		CRYSTAL_LONG_RARE_7 = 72,
	}

	private Dictionary<int, Dictionary<int, ForceStageInfoItem>> m_items = new Dictionary<int, Dictionary<int, ForceStageInfoItem>>();

	public void Clear()
	{
		m_items.Clear();
	}

	public void Add(int areaId, int subId, JSONObject json)
	{
		if (!m_items.ContainsKey(areaId))
		{
			m_items[areaId] = new Dictionary<int, ForceStageInfoItem>();
		}
		m_items[areaId][subId] = new ForceStageInfoItem(areaId, subId, json);
	}

	public ForceStageInfoItem GetItem(int areaId, int subId)
	{
		if (m_items.ContainsKey(areaId) && m_items[areaId].ContainsKey(subId))
		{
			return m_items[areaId][subId];
		}
		return null;
	}

	/// <summary>
	/// The first (short) entry of the area for a stage of that rarity, or null.
	/// </summary>
	public ForceStageInfoItem GetItemTargetRare(int areaId, int rare)
	{
		if (!m_items.ContainsKey(areaId))
		{
			return null;
		}
		ForceStageInfoItem result = null;
		foreach (ForceStageInfoItem item in m_items[areaId].Values)
		{
			if (item.subId / 10 == rare && (result == null || item.subId < result.subId))
			{
				result = item;
			}
		}
		return result;
	}
}
