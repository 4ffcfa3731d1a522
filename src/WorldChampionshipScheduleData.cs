/// <summary>
/// The championship's current round for the world map ("championshipInfo.scheduleData").
/// </summary>
public class WorldChampionshipScheduleData
{
	public WorldChampionshipScheduleData(JSONObject json)
	{
		RoundType = (PvPInfomation.RoundType)json.GetInt("roundType", 0);
		CloseTime = json.GetInt("closeTime", 0);
		LeagueName = json.GetString("leagueName", string.Empty);
	}

	public PvPInfomation.RoundType RoundType { get; private set; }
	public int CloseTime { get; private set; }
	public string LeagueName { get; private set; }
}
