/// <summary>
/// Event kinds of the mission requests.
/// </summary>
public enum MissionEventType
{
	ARENA,
}
