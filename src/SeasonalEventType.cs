/// <summary>
/// Seasonal event kinds.
/// </summary>
public class SeasonalEventType
{
	public enum EVENTTYPE
	{
		ALL,
	}
}
