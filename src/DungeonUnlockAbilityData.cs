/// <summary>
/// The ability that a deck monster unlocks in a dungeon, and its chance.
/// </summary>
public class DungeonUnlockAbilityData
{
	public int abilityId { get; private set; }
	public int rate { get; private set; }

	public DungeonUnlockAbilityData(int _abilityId, int _rate)
	{
		abilityId = _abilityId;
		rate = _rate;
	}
}
