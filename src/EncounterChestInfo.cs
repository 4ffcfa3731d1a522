using System.Collections.Generic;

/// <summary>
/// One chest slot of the encounter event: its kind (none while the slot is empty), what it may
/// hold and what opening it costs.
/// </summary>
public class EncounterChestInfo
{
	// 宝箱の種類（サーバーの値）
	public enum CHEST_LEVEL_TYPE
	{
		NONE = 0,
		BRONZE = 1,
	}

	private const string ICON_FILE = "chest_{0:D2}";

	public int ChestId { get; private set; }
	public CHEST_LEVEL_TYPE ChestType { get; private set; }
	public bool IsNew { get; private set; }
	public List<AssetData> DropList { get; private set; }
	public EncounterChestOpenInfo OpenInfo { get; private set; }

	public EncounterChestInfo()
	{
		ChestType = CHEST_LEVEL_TYPE.NONE;
		DropList = new List<AssetData>();
		OpenInfo = new EncounterChestOpenInfo(null);
	}

	public EncounterChestInfo(JSONObject json) : this()
	{
		if (json == null || json.IsNull)
		{
			return;
		}
		ChestId = json.GetInt("chestId", 0);
		ChestType = (CHEST_LEVEL_TYPE)json.GetInt("chestType", 0);
		IsNew = json.GetInt("newFlg", 0) != 0;
		JSONObject drops = json.GetJSONObject("dropList");
		if (drops != null && drops.IsArray)
		{
			foreach (JSONObject drop in drops.list)
			{
				DropList.Add(new AssetData((AssetData.CATEGORY)drop.GetInt("assetCategoryId", 0), drop.GetInt("assetId", 0), drop.GetInt("assetNum", 0)));
			}
		}
		OpenInfo = new EncounterChestOpenInfo(json.GetJSONObject("openInfo"));
	}

	/// <summary>
	/// The icon of the chest's kind in the encounter bundle, e.g. "chest_01"; opened adds "_open".
	/// </summary>
	public string GetIconFileName(bool opened)
	{
		string name = string.Format(ICON_FILE, (int)ChestType);
		return opened ? name + "_open" : name;
	}
}
