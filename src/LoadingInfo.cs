using System.Collections.Generic;

/// <summary>
/// Reply of the loading screen's content (GET_LOADING_INFO): the events to list, the screen to
/// start from, the gacha rarity draw for monster pictures, and the picture/text replacements
/// grouped by kind.
/// </summary>
public class LoadingInfo
{
	private List<LoadingInfoItem> m_items = new List<LoadingInfoItem>();
	private int m_startingScreen = -1;
	private Dictionary<int, int> m_gachaRarityLot = new Dictionary<int, int>();
	private Dictionary<int, List<LoadingOverwriteItem>> m_overwriteItems = new Dictionary<int, List<LoadingOverwriteItem>>();

	public LoadingInfo(JSONObject json)
	{
		m_startingScreen = json.GetInt("startingScreen", -1);
		JSONObject list = json.GetJSONObject("loadingInfoList");
		if (list != null && list.IsArray)
		{
			foreach (JSONObject item in list.list)
			{
				m_items.Add(new LoadingInfoItem(item));
			}
		}
		// レアリティ -> 抽選比率
		JSONObject lot = json.GetJSONObject("gachaRarityLot");
		if (lot != null && !lot.IsNull && lot.keys != null)
		{
			foreach (string key in lot.keys)
			{
				int rarity;
				if (int.TryParse(key, out rarity))
				{
					m_gachaRarityLot[rarity] = lot.GetInt(key, 0);
				}
			}
		}
		// 種別 -> 差し替え一覧
		JSONObject overwrite = json.GetJSONObject("overwriteList");
		if (overwrite != null && !overwrite.IsNull && overwrite.keys != null)
		{
			foreach (string key in overwrite.keys)
			{
				int group;
				JSONObject items = overwrite.GetJSONObject(key);
				if (!int.TryParse(key, out group) || items == null || !items.IsArray)
				{
					continue;
				}
				List<LoadingOverwriteItem> groupItems = new List<LoadingOverwriteItem>();
				foreach (JSONObject item in items.list)
				{
					groupItems.Add(new LoadingOverwriteItem(item));
				}
				m_overwriteItems[group] = groupItems;
			}
		}
	}

	public int GetStartingScreen()
	{
		return m_startingScreen;
	}

	/// <summary>
	/// The events running now, the one with the highest message priority first.
	/// </summary>
	public List<LoadingInfoItem> GetAllOpenItems()
	{
		int now = UIUtil.UtcNowTime;
		List<LoadingInfoItem> result = m_items.FindAll(x => x.IsOpen(now));
		result.Sort((a, b) => b.MessagePriority.CompareTo(a.MessagePriority));
		return result;
	}

	/// <summary>
	/// The events still to come, the soonest first.
	/// </summary>
	public List<LoadingInfoItem> GetAllScheduledItems()
	{
		int now = UIUtil.UtcNowTime;
		List<LoadingInfoItem> result = m_items.FindAll(x => x.StartTime > now);
		result.Sort((a, b) => a.StartTime.CompareTo(b.StartTime));
		return result;
	}

	public Dictionary<int, int> GetloadingGachaRarityLot()
	{
		return m_gachaRarityLot;
	}

	public Dictionary<int, List<LoadingOverwriteItem>> GetAllLoadingOverwriteItems()
	{
		return m_overwriteItems;
	}
}
