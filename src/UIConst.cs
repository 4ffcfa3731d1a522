
/// <summary>
/// UI の寸法などの定数。
/// </summary>
public static class UIConst
{
	/// <summary>ショップの商品バナーの高さ (画像の高さと比べる)</summary>
	public static class PRODUCT_BANNER_HEIGHT
	{
		public const int HEIGHT_150 = 150;
		public const int HEIGHT_200 = 200;
	}
}
