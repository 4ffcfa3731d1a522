/// <summary>
/// Fixed values of the item master data.
/// </summary>
public class Consts
{
	// アイテム種別（ItemTable.ItemData.Type）
	public enum ITEM_TYPE
	{
		REBIRTH_ITEM,
		SEED,
		TICKET,
	}
}
