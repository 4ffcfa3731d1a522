/// <summary>
/// Concrete stage info that only sets the stage id used by the inherited master-data lookups.
/// </summary>
public class StageInfo : AbstractStageInfo
{
	public StageInfo(int stageId)
	{
		StageId = stageId;
	}
}
