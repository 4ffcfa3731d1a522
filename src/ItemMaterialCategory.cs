/// <summary>
/// The categories of a stage requirement item that a ticket can stand in for (as
/// WorldStageRequirementItem.Category holds them).
/// </summary>
public static class ItemMaterialCategory
{
	public const int STAR = (int)AssetData.CATEGORY.STAR_PIECE;
	public const int GAME_MONEY = (int)AssetData.CATEGORY.GAME_MONEY;
}
