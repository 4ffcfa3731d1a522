/// <summary>
/// Wraps one bonus asset, either an empty AssetData or one built from a JSON asset record.
/// </summary>
public class GachaBonus
{
	public AssetData m_assetData
	{
		get;
		set;
	}

	public GachaBonus()
	{
		m_assetData = new AssetData();
	}

	public GachaBonus(JSONObject json)
	{
		response_ASSET_DATA response_ASSET_DATA = new response_ASSET_DATA(json);
		m_assetData = response_ASSET_DATA.CreateAssetData();
	}
}
