/// <summary>
/// The guild raid's turn damage reply (WORLD_GUILD_RAID_TURN_DAMAGE), kept on WorldQuestData.
/// The client keeps the reply but reads none of its values.
/// </summary>
public class GuildRaidBattleDamageData
{
	public GuildRaidBattleDamageData(JSONObject json)
	{
	}
}
