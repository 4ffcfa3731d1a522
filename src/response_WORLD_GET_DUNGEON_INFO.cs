using System.Collections.Generic;

/// <summary>
/// Reply of the dungeon info of one world: each stage's drops and needed items ("dungeonInfo",
/// keyed by stage id) and each stage's status figures ("stageStatus", keyed by stage id).
/// </summary>
public class response_WORLD_GET_DUNGEON_INFO : responseBase
{
	private List<response_WORLD_GET_DUNGEON_INFO_ITEM> dungeonList = new List<response_WORLD_GET_DUNGEON_INFO_ITEM>();
	private Dictionary<int, int[]> stageStatus = new Dictionary<int, int[]>();

	public response_WORLD_GET_DUNGEON_INFO(JSONObject json)
	{
		JSONObject dungeonJson = json.GetJSONObject("dungeonInfo");
		if (dungeonJson != null && !dungeonJson.IsNull && dungeonJson.keys != null)
		{
			foreach (string key in dungeonJson.keys)
			{
				int id;
				JSONObject item = dungeonJson.GetJSONObject(key);
				if (int.TryParse(key, out id) && item != null && !item.IsNull)
				{
					dungeonList.Add(new response_WORLD_GET_DUNGEON_INFO_ITEM(id, item));
				}
			}
		}
		JSONObject statusJson = json.GetJSONObject("stageStatus");
		if (statusJson != null && !statusJson.IsNull && statusJson.keys != null)
		{
			foreach (string key in statusJson.keys)
			{
				int id;
				if (int.TryParse(key, out id))
				{
					stageStatus[id] = statusJson.GetIntArray(key);
				}
			}
		}
	}

	/// <summary>
	/// The stages whose master is known, with their drops as DropItems: materials and monsters,
	/// and per floor (the keys of the floor lists) materials, monsters and crystals.
	/// </summary>
	public Dictionary<int, UserStageData> CreateUserDungeonDataDictionary()
	{
		Dictionary<int, UserStageData> result = new Dictionary<int, UserStageData>();
		foreach (response_WORLD_GET_DUNGEON_INFO_ITEM item in dungeonList)
		{
			WorldStageMasterData master = masterDataManager.Instance.getWorldStageMasterData(item.dungeonId);
			if (master == null)
			{
				continue;
			}
			UserStageData data = new UserStageData(master);
			data.material = item.material;
			data.materialList = item.materialList;
			data.monster = item.monster;
			data.needItemInfo = item.needItemInfo;
			AddDrops(data, item.material, AssetData.CATEGORY.MATERIAL, 0);
			AddDrops(data, item.monster, AssetData.CATEGORY.MONSTER, 0);
			foreach (KeyValuePair<int, Dictionary<int, int>> floor in item.materialList)
			{
				AddDrops(data, floor.Value, AssetData.CATEGORY.MATERIAL, floor.Key);
			}
			foreach (KeyValuePair<int, Dictionary<int, int>> floor in item.monsterList)
			{
				AddDrops(data, floor.Value, AssetData.CATEGORY.MONSTER, floor.Key);
			}
			foreach (KeyValuePair<int, Dictionary<int, bool>> floor in item.chunkList)
			{
				foreach (KeyValuePair<int, bool> chunk in floor.Value)
				{
					// A chunk whose flag is off is not dropped.
					if (chunk.Value)
					{
						data.m_dropItemList.Add(CreateDrop(AssetData.CATEGORY.STAR_PIECE, chunk.Key, floor.Key, item.dungeonId));
					}
				}
			}
			result[item.dungeonId] = data;
		}
		return result;
	}

	public Dictionary<int, int[]> CreateUserDungeonStatusDataDictionary()
	{
		return stageStatus;
	}

	private static void AddDrops(UserStageData data, Dictionary<int, int> drops, AssetData.CATEGORY category, int floor)
	{
		foreach (KeyValuePair<int, int> drop in drops)
		{
			data.m_dropItemList.Add(CreateDrop(category, drop.Key, floor, data.StageId));
		}
	}

	private static DropItem CreateDrop(AssetData.CATEGORY category, int id, int floor, int stageId)
	{
		DropItem drop = new DropItem(category, id, string.Empty, DropItem.ITEM_STATE.NONE);
		drop.FloorNum = floor;
		drop.StageId = stageId;
		return drop;
	}
}
