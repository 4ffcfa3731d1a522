namespace MasterDataTable
{
	/// <summary>
	/// Asset categories of the master data, as the mission reward screens compare them; each has
	/// the value of its AssetData.CATEGORY counterpart.
	/// </summary>
	public enum ASSET_CATEGORY
	{
		STAR = AssetData.CATEGORY.STAR_PIECE,					// 魔石
		GAME_MONEY = AssetData.CATEGORY.GAME_MONEY,				// マナ
		TREASURE_EVENT_GET_STAMP = AssetData.CATEGORY.TREASURE_EVENT,	// イベント報酬
		ITEM = AssetData.CATEGORY.ITEM,							// アイテム
		EVOLUTION_MATERIAL = AssetData.CATEGORY.MATERIAL,		// 進化素材
		SOUL_STONE = AssetData.CATEGORY.MATERIAL_CHUNK,			// 魂石
		SOUL_SEED = AssetData.CATEGORY.SOUL_CHUNK,				// 魂(種)
		SOUL_BELL = AssetData.CATEGORY.SOUL_BERRY,				// 宝玉
		GRADE = AssetData.CATEGORY.GRADE_FRAME,					// 顔枠
	}
}
