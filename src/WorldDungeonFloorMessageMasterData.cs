/// <summary>
/// A message of a dungeon floor from the master data: when it shows (1 at the floor's start,
/// 2 at its end), who speaks it, the text and its order among the floor's messages.
/// </summary>
public class WorldDungeonFloorMessageMasterData
{
	public WorldDungeonFloorMessageMasterData(int type, string name, string message, int priority)
	{
		Type = type;
		Name = name;
		Message = message;
		Priority = priority;
	}

	public int Type { get; private set; }
	public string Name { get; private set; }
	public string Message { get; private set; }
	public int Priority { get; private set; }
}
