
/// <summary>
/// モーダルのプレハブ名。
/// </summary>
public static class Modal
{
	/// <summary>
	/// Each value is a prefab name, so the string must match the prefab exactly; the constant's
	/// name may differ from it.
	/// </summary>
	public static class type
	{
		public const string PopupUserProfile = "PopupUserProfile";
		public const string PopupItemListDetail = "PopupItemListDetail";
		public const string PopupBrotherConfirm = "PopupBrotherConfirm";
		public const string TW_PopupOldBrotherConfirm = "TW_PopupOldBrotherConfirm";
	}
}
