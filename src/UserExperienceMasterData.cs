/// <summary>
/// ユーザー経験値マスター: the experience the player needs for a level, as CalcUser keeps it.
/// </summary>
public class UserExperienceMasterData
{
	public static UserExperienceMasterData makeInstance(UserExperienceTable.UserExperienceData data)
	{
		UserExperienceMasterData instance = new UserExperienceMasterData();
		instance.UserExperienceId = data.UserExperienceId;
		instance.Level = data.Level;
		instance.ExperienceNum = data.ExperienceNum;
		return instance;
	}

	public int UserExperienceId { get; private set; }
	public int Level { get; private set; }
	public int ExperienceNum { get; private set; }
}
