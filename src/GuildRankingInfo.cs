/// <summary>
/// A ranking page of guilds (guild events, guild war): the same page as RankingInfo, whose rows
/// are guilds.
/// </summary>
public class GuildRankingInfo : RankingInfo
{
	public GuildRankingInfo()
	{
	}

	public GuildRankingInfo(JSONObject json) : base(json)
	{
	}
}
