/// <summary>
/// WORLDマップ時のアニメーション種類
/// </summary>
public enum MissionWorldAnimationType
{
	/// <summary>
	/// Numeric ids from the server; 0 means no animation is shown.
	/// </summary>
	None = 0,			// 表示しない
	Normal = 1,			// 通常
	WorldEvent = 2,		// ワールドイベント
	Quest = 3,			// クエスト
	Pvp = 4,			// PVP
	Borg = 5,			// デイリーバトル
	SingleEvent = 6,	// シングルイベント
}
