/// <summary>
/// Today's daily (soul gate) stage and the seconds left until it changes.
/// </summary>
public class WorldDailyEventInfo
{
	public int stageId;
	public int remainUxTime;

	public WorldDailyEventInfo()
	{
	}

	public WorldDailyEventInfo(JSONObject json)
	{
		stageId = json.GetInt("stageId", 0);
		remainUxTime = json.GetInt("remainUxTime", 0);
	}
}
