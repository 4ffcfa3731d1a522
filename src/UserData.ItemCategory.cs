/// <summary>
/// Values of the player's data.
/// </summary>
public class UserData
{
	// 報酬の種類（アセットカテゴリ、AssetData.CATEGORY と同じ値）
	public static class ITEM_CATEGORY
	{
		/// <summary>
		/// Each value is a compile-time cast of an AssetData.CATEGORY member, so it follows that
		/// enum if its numbers change.
		/// </summary>
		public const int MONSTER = (int)AssetData.CATEGORY.MONSTER;
		/// <summary>
		/// PAID mirrors STAR_PIECE and MANA mirrors GAME_MONEY.
		/// </summary>
		public const int PAID = (int)AssetData.CATEGORY.STAR_PIECE;
		public const int MANA = (int)AssetData.CATEGORY.GAME_MONEY;
		public const int EVENT_TREASURE = (int)AssetData.CATEGORY.TREASURE_EVENT;
		/// <summary>
		/// SPECIAL_TREASURE uses the generic ITEM category.
		/// </summary>
		public const int SPECIAL_TREASURE = (int)AssetData.CATEGORY.ITEM;
		public const int EVOLUTION_MATERIAL = (int)AssetData.CATEGORY.MATERIAL;
		public const int TREASURE_CHEST = (int)AssetData.CATEGORY.TREASURE_CHEST;
	}
}
