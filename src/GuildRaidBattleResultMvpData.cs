/// <summary>
/// One member of the guild raid result's MVP list: rank, name, leader monster, damage dealt and
/// its share of the guild's damage in percent.
/// </summary>
public class GuildRaidBattleResultMvpData
{
	public GuildRaidBattleResultMvpData(JSONObject json)
	{
		Rank = json.GetInt("rank", 0);
		Name = json.GetString("name", string.Empty);
		LeaderMonsterId = json.GetInt("leaderMonsterId", 0);
		Point = json.GetInt("point", 0);
		DamageRate = json.GetFloat("damageRate", 0f);
	}

	public int Rank { get; private set; }
	public string Name { get; private set; }
	public int LeaderMonsterId { get; private set; }
	public int Point { get; private set; }
	public float DamageRate { get; private set; }
}
