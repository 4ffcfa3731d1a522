namespace MasterDataTable
{
	/// <summary>
	/// Item categories of the master data (cards, held items, completion rewards).
	/// </summary>
	public enum ITEM_CATEGORY
	{
		CONTINUE,				// コンティニュー(ステージ)
		CONTINUE_TOURNAMENT,	// コンティニュー(トーナメント)
		FULLRECOVER,			// 全回復
		COMPLETION_MONSTER,
		HELD_RECOVER_ITEM,		// 魔力回復
		HELD_CRYSTAL,
	}
}
