/// <summary>
/// The asset categories of extra rewards.
/// </summary>
public class ExtraRewardTypeHolder
{
	// 追加報酬の種別（アセットカテゴリと同じ値）
	public enum TYPE
	{
		WEAPON = (int)AssetData.CATEGORY.WEAPON,
	}
}
