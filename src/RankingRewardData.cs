/// <summary>
/// A reward of the solo tower's ranking ("prizeList"): what it gives, for which ranks (upper to
/// lower) or which score (border), how many are left, and whether the player has it.
/// </summary>
public class RankingRewardData
{
	public int prizeCategory;
	public int prizeId;
	public int assetCategory;
	public int assetId;
	public int num;
	public int upper;
	public int lower;
	public int border;
	public int remainingNum;
	public string RewardName = string.Empty;
	public bool IsGet;
	// 今の表示で受け取り対象になっている
	public bool isGettable;

	public RankingRewardData(JSONObject json)
	{
		prizeCategory = json.GetInt("prizeCategory", 0);
		prizeId = json.GetInt("prizeId", 0);
		assetCategory = json.GetInt("assetCategory", 0);
		assetId = json.GetInt("assetId", 0);
		num = json.GetInt("num", 0);
		upper = json.GetInt("upper", 0);
		lower = json.GetInt("lower", 0);
		border = json.GetInt("border", 0);
		remainingNum = json.GetInt("remainingNum", 0);
		RewardName = json.GetString("name", string.Empty);
		IsGet = json.GetInt("getFlg", 0) != 0;
	}
}
