/// <summary>
/// Guild event kinds.
/// </summary>
public class GuildEvent
{
	// ギルドイベント種別
	public enum TYPE
	{
		GUILD_RAID,
	}
}
