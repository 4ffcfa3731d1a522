/// <summary>
/// Holds no state or behaviour; RumbleSystem creates one lazily through its Game property.
/// </summary>
public class RumbleGameSystem
{
	public RumbleGameSystem()
	{
	}
}
