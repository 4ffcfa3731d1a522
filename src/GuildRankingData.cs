/// <summary>
/// A ranking row of a guild event: the guild instead of a player, its best time as the score and
/// the day of the event it belongs to.
/// </summary>
public class GuildRankingData : RankingData
{
	private string m_time;
	private int m_day;

	public GuildRankingData(int rank, int guildId, string guildName, string comment, bool self, string time, int day, LeaderMonsterData leader)
	{
		this.DataType = RankingDataType.GuildEvent;
		this.rank = rank;
		this.userId = guildId;
		this.nickName = guildName ?? string.Empty;
		this.self = self;
		this.LeaderMonster = leader;
		m_time = time ?? string.Empty;
		m_day = day;
	}

	// ベストタイム
	public override string GetScore()
	{
		return m_time;
	}

	public override string GetDisplayValue()
	{
		return m_day.ToString();
	}
}
