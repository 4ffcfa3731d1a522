/// <summary>
/// Fixed values of the shop's products.
/// </summary>
public class ShopDefaultUserData
{
	// 表示形式
	public enum DISPLAY_TYPE
	{
		SINGLE,
	}
}
