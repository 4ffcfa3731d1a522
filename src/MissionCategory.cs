/// <summary>
/// ミッションカテゴリ
/// </summary>
public enum MissionCategory
{
    /// <summary>
	/// マイ・モンスター挑戦状
	/// </summary>
	MyMonsterMission = 26,
	/// <summary>
	/// 2 体目モンスター
	/// </summary>
	SecondMonsterMission = 58,
}
