/// <summary>
/// Fixed values of the world stage map.
/// </summary>
public class WorldStageMap
{
	// 期間限定イベント種別
	public enum JustInTimeEventType
	{
		EPISODE,
	}
}
