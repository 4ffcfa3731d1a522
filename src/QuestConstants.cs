/// <summary>
/// Fixed values of quests.
/// </summary>
public class QuestConstants
{
	// モンスターのドロップ種別（TOTAL は種別の数）
	public enum MONSTER_DROP_TYPE
	{
		QUEST_BATTLE,
		QUEST_BATTLE_AREAROOP,
		TOTAL,
	}
}
