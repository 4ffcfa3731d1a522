/// <summary>
/// Item ids that the client names.
/// </summary>
public class AssetTable
{
	// アセットカテゴリ（AssetData.CATEGORY と同じ値）
	public enum eCategory
	{
		MONSTER = (int)AssetData.CATEGORY.MONSTER,
	}

	public enum ITEM
	{
		ITEM_TROPHY,
	}
}
