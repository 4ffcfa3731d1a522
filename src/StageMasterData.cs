/// <summary>
/// Stage kinds as int values (a stage's Type), the same as WorldStageMasterData.STAGE_TYPE.
/// </summary>
public class StageMasterData
{
	public static class STAGE_TYPE
	{
		public const int TUTORIAL = (int)WorldStageMasterData.STAGE_TYPE.TUTORIAL;
	}
}
