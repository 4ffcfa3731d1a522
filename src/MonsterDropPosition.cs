/// <summary>
/// Where a monster drops, as bits of a monster's DropPosition.
/// </summary>
public enum MonsterDropPosition
{
	BattleArena = 1 << 0,
	Championship = 1 << 1,
	Trade = 1 << 2,
	Event = 1 << 3,
	Flagment = 1 << 4,
	DivinePalace = 1 << 5,
	LimitedTimeQuest = 1 << 6,
	Encounter = 1 << 7,
}
