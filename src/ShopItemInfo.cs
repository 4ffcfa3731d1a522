/// <summary>
/// Fixed values of the shop's items.
/// </summary>
public class ShopItemInfo
{
	// 商品種別
	public enum CATEGORY
	{
		CRYSTAL,
	}
}
