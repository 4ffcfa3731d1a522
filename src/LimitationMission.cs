/// <summary>
/// A limited-time mission term of the mission list ("limitationMission": its ribbon and the
/// seconds left). The list only counts them; none of the values is read.
/// </summary>
public class LimitationMission
{
	public LimitationMission(string ribbon, int remainingSecond)
	{
	}
}
