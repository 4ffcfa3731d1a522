/// <summary>
/// Reads one acquired-asset entry from a JSON object into public fields. CreateAssetData turns it
/// into an AssetData, casting the category number to AssetData.CATEGORY and copying only category,
/// value, count and description.
/// </summary>
public class AcquireAssetData : responseBase
{
	public int assetCategoryId;
	public int assetValue;
	public int assetNum;
	public string description;
    public int exchangeAssetType;
    public int shopExchangeDetailId;
    public int shopExchangeId;

	public AcquireAssetData( JSONObject json )
	{
        // assetCategoryId gates the whole read: without it, every field keeps its default of zero
        // or null.
        if (json != null && json.HasField("assetCategoryId")) {
            assetCategoryId = json.GetInt("assetCategoryId", 0);
            assetValue = json.GetInt("assetValue", 0);
            assetNum = json.GetInt("assetNum", 0);
            description = json.GetString("description", string.Empty);
            exchangeAssetType = json.GetInt("exchangeAssetType", 0);
            shopExchangeDetailId = json.GetInt("shopExchangeDetailId", 0);
            shopExchangeId = json.GetInt("shopExchangeId", 0);
        }
	}

	public AssetData CreateAssetData()
	{
		var data = new AssetData () { AssetCategoryId = (AssetData.CATEGORY)assetCategoryId, AssetValue = assetValue, AssetNum = assetNum, Description = description };
		return data;
	}
}
