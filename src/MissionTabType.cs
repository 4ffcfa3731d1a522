/// <summary>
/// ミッションタブ種別
/// </summary>
public enum MissionTabType
{
	/// <summary>
	/// Used as tab index order.
	/// </summary>
	Daily = 0,				// デイリー
	Limit = 1,				// 期限あり
	Normal = 2,				// 通常
}
