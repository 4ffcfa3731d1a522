/// <summary>
/// Field container for one raid boss round; LifeCost starts at -1 and the other fields at 0.
/// </summary>
public class RaidBossInfo
{
	public RaidBossInfo()
	{
	}

	public int StageId;
	public int CurrentHp;
	public int MaxHp;	
	public int RoundStartTime;
	public int RoundFinishTime;
	public int ChallengerCount;
	public int LifeCost = -1;
}
