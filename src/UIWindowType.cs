
/// <summary>
/// ウィンドウのプレハブ名。
/// </summary>
public static class UIWindowType
{
	/// <summary>
	/// Each constant's value is spelled exactly like its own name.
	/// </summary>
	public const string WindowIndicator = "WindowIndicator";
	public const string PopupGachaMerchant = "PopupGachaMerchant";
}
