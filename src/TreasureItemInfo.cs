/// <summary>
/// A treasure event whose drops a dungeon gives ("treasureInfo"). The dungeon info only keeps
/// them; none of the values is read.
/// </summary>
public class TreasureItemInfo
{
	public TreasureItemInfo(int treasureEventId, int value, int num)
	{
	}
}
