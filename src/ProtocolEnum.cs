/// <summary>
/// Values that the protocol with the server fixes.
/// </summary>
public class ProtocolEnum
{
	// ステージ種別
	public enum STAGE_TYPE
	{
		ORDEAL,
	}

	// 枠の属性
	public enum MONSTER_ATTRIBUTE
	{
		Free,
	}

	// 難易度（WorldEventDifficultyInfo.DIFFICULTY と同じ値）
	public enum DUNGEON_DIFFICULTY
	{
		EASY = (int)WorldEventDifficultyInfo.DIFFICULTY.EASY,
		HARD = (int)WorldEventDifficultyInfo.DIFFICULTY.HARD,
	}
}
