/// <summary>
/// Fixed values of the shop's products.
/// </summary>
public class ShopDefaultUserData
{
	// 表示形式
	public enum DISPLAY_TYPE
	{
		SINGLE = 1,	// PopupShop.CheckShopData counts only DisplayType 1 (1列) and the products start with 1
	}
}
