/// <summary>
/// Values shared by the replies.
/// </summary>
public class COMMON_RESPONSE
{
	// イベント種別（イベント一覧の eventType）
	public enum ResponseEventId
	{
		EVENT_TYPE_TIMEATTACK,
	}
}
