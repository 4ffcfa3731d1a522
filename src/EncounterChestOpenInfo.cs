/// <summary>
/// What opening an encounter chest costs: a key item (category and id, and at most how many may
/// be used) or crystals.
/// </summary>
public class EncounterChestOpenInfo
{
	public int AssetCategory { get; private set; }
	public int AssetValue { get; private set; }
	public int MaxItemCost { get; private set; }
	public int CrystalCost { get; private set; }

	public EncounterChestOpenInfo(JSONObject json)
	{
		if (json == null || json.IsNull)
		{
			return;
		}
		AssetCategory = json.GetInt("assetCategoryId", 0);
		AssetValue = json.GetInt("assetId", 0);
		MaxItemCost = json.GetInt("maxItemNum", 0);
		CrystalCost = json.GetInt("crystalNum", 0);
	}
}
