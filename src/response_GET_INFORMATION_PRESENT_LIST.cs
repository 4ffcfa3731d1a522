using System.Collections.Generic;

/// <summary>
/// Reply of the rewards received from news items: the received items ("detailList"), and per news
/// item the monsters, unlocked abilities, monster pieces and extra rewards it gave
/// ("prizeMonsterList"; the monsters come in the gacha result's groups). The bundles of the
/// monsters are gathered in assetInfo.
/// </summary>
public class response_GET_INFORMATION_PRESENT_LIST : responseBase
{
	public Dictionary<string, AssetBundleVersionInfo> assetInfo = new Dictionary<string, AssetBundleVersionInfo>();

	private List<informationDetailItem> m_detailItems = new List<informationDetailItem>();
	private List<PrizeMonster> m_prizeMonsters = new List<PrizeMonster>();
	private List<ExtraRewardOverall> m_extraRewards = new List<ExtraRewardOverall>();

	public response_GET_INFORMATION_PRESENT_LIST(JSONObject json)
	{
		if (json == null)
		{
			return;
		}
		JSONObject details = json.GetJSONObject("detailList");
		if (details != null && details.IsArray)
		{
			foreach (JSONObject detail in details.list)
			{
				m_detailItems.Add(new informationDetailItem(
					detail.GetInt("assetCategoryId", 0),
					detail.GetInt("assetNum", 0),
					detail.GetInt("assetValue", 0),
					detail.GetString("assetAction", string.Empty),
					detail.GetString("message", string.Empty),
					detail.GetString("updateTime", string.Empty),
					detail.GetInt("itemId", 0),
					detail.GetString("itemName", string.Empty)));
			}
		}
		JSONObject prizes = json.GetJSONObject("prizeMonsterList");
		if (prizes != null && prizes.IsArray)
		{
			foreach (JSONObject prize in prizes.list)
			{
				AddPrize(prize);
			}
		}
	}

	private void AddPrize(JSONObject prize)
	{
		response_GACHA_PLAY monsters = new response_GACHA_PLAY(prize.GetJSONObject("monster"));
		List<DungeonDropChunkData> chunks = new List<DungeonDropChunkData>();
		JSONObject chunkList = prize.GetJSONObject("monsterChunkList");
		if (chunkList != null && chunkList.IsArray)
		{
			foreach (JSONObject chunk in chunkList.list)
			{
				chunks.Add(new DungeonDropChunkData(chunk.GetInt("monsterChunkId", 0), chunk.GetInt("chunkNum", 0), chunk.GetInt("sortId", 0)));
			}
		}
		int[] unlockAbility = prize.HasField("unlockAbility") ? prize.GetIntArray("unlockAbility") : new int[0];
		m_prizeMonsters.Add(new PrizeMonster(
			unlockAbility,
			prize.GetInt("informationId", 0),
			monsters.CreateGachaResultData(),
			monsters.CreateGachaLimiteBreakData(),
			monsters.CreateGachaManaData(),
			monsters.CreateGachaLimiteBreakSoulsData(),
			chunks));
		// The builders above fill the gacha reply's bundle table; the first of a repeated name is kept.
		foreach (KeyValuePair<string, AssetBundleVersionInfo> pair in monsters.assetInfo)
		{
			if (!assetInfo.ContainsKey(pair.Key))
			{
				assetInfo.Add(pair.Key, pair.Value);
			}
		}
		ExtraRewardOverall extra = ExtraRewardOverall.CreateExtraRewardsByJson(prize);
		if (extra != null)
		{
			m_extraRewards.Add(extra);
		}
	}

	public List<informationDetailItem> CreateInformationDetailItems()
	{
		return m_detailItems;
	}

	public List<PrizeMonster> CreatePrizeMonster()
	{
		return m_prizeMonsters;
	}

	public List<ExtraRewardOverall> CreateExtraRewardOverallList()
	{
		return m_extraRewards;
	}
}
