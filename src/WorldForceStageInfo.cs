/// <summary>
/// The kinds of stage that the daily area (area 10) opens by force.
/// </summary>
public class WorldForceStageInfo
{
	// 曜日迷宮の強制開放サブID（1: ソウルゲート、ModalDailyKey の GetItem(10, 1)）
	public enum STAGE_TYPE
	{
		SOUL_GATE_SCHEDULE = 1,
	}
}
