/// <summary>
/// 守護獣経験値マスター: the experience a monster of an experience type needs for a level, as
/// CalcMonster keeps it.
/// </summary>
public class MonsterExperienceMasterData
{
	public static MonsterExperienceMasterData makeInstance(MonsterExperienceTable.MonsterExperienceData data)
	{
		MonsterExperienceMasterData instance = new MonsterExperienceMasterData();
		instance.MonsterExperienceId = data.MonsterExperienceId;
		instance.ExperienceType = data.ExperienceType;
		instance.Level = data.Level;
		instance.ExperienceNum = data.ExperienceNum;
		return instance;
	}

	public int MonsterExperienceId { get; private set; }
	public int ExperienceType { get; private set; }
	public int Level { get; private set; }
	public int ExperienceNum { get; private set; }
}
