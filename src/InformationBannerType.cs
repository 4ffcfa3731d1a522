/// <summary>
/// Banner size choice; None is zero, so a default-initialized value is None.
/// </summary>
public enum InformationBannerType
{
	None = 0,
	Large = 1,		// ボタンサイズ
	Small = 2,
}
