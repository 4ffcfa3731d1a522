/// <summary>
/// One prize of a news item ("prizeList"): the news it belongs to and the asset category it
/// gives.
/// </summary>
public class response_GET_INFORMATION_PRIZE_LIST_ITEM : responseBase
{
	public int informationId;
	public int assetCategoryId;

	public response_GET_INFORMATION_PRIZE_LIST_ITEM(JSONObject json)
	{
		informationId = json.GetInt("informationId", 0);
		assetCategoryId = json.GetInt("assetCategoryId", 0);
	}
}
