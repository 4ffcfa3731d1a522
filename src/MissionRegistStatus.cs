/// <summary>
/// 結果のステータス
/// </summary>
public enum MissionRegistStatus
{
	/// <summary>
	/// Numeric result codes from the registration call.
	/// </summary>
	Fail = 0,			// 失敗。出来ないステータスにしている。
	Success = 1,		// 成功。ミッション登録可能
	Already = 2,		// 既にミッション実行中
}
