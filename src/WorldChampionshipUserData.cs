/// <summary>
/// The player's place in the championship for the world map ("championshipInfo.userData").
/// </summary>
public class WorldChampionshipUserData
{
	public WorldChampionshipUserData(JSONObject json)
	{
		RoundType = (PvPInfomation.RoundType)json.GetInt("roundType", 0);
		LeagueName = json.GetString("leagueName", string.Empty);
	}

	public PvPInfomation.RoundType RoundType { get; private set; }
	public string LeagueName { get; private set; }
}
