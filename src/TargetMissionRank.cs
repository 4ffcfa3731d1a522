/// <summary>
/// 対象ランク種別
/// </summary>
public enum TargetMissionRank
{
	Normal = 0,					// ノーマル
	Silver,						// シルバー
	Gold,						// ゴールド
	Rainbow,					// レインボー
	/// <summary>
	/// Max is a count sentinel and must stay last.
	/// </summary>
	Anniversary,				// タイムサービス
	Max,						// 最大
}
