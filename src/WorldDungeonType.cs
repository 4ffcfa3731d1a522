/// <summary>
/// Kinds of world dungeon (a stage's Type).
/// </summary>
public enum WorldDungeonType
{
	ARENA = (int)WorldStageMasterData.STAGE_TYPE.PVP,
}
