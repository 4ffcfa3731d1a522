/// <summary>
/// One entry of the guild raid damage history kept through a battle (and its auto save).
/// </summary>
public struct GUILD_RAID_HISTORY
{
	public int turn;
	public int damage;
}
