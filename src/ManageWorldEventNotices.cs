/// <summary>
/// Kinds of world event notice.
/// </summary>
public class ManageWorldEventNotices
{
	public enum EX_TYPE
	{
		EVENT_SCHEDULE_PUSH,
	}
}
