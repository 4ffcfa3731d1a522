/// <summary>
/// マルチのユーザータイプ
/// </summary>
public enum UserType
{
	/// <summary>
	/// NONE means no role has been chosen yet.
	/// </summary>
	NONE = 0,	// 未選択
	HOST = 1,	// ホスト
	GUEST = 2,	// ゲスト
}
