/// <summary>
/// An event shown on the loading screen: its monster and background, its schedule icon, name and
/// message, where it is listed (top or bottom) and when it runs.
/// </summary>
public class LoadingInfoItem
{
	// 表示位置（1: 上段）
	public enum DISPLAY_POSITION
	{
		TOP = 1,
		BOTTOM = 2,
	}

	private const string TIME_FORMAT = "MM/dd HH:mm";

	public LoadingInfoItem(JSONObject json)
	{
		MonsterId = json.GetInt("monsterId", 0);
		BackgroundId = json.GetInt("backgroundId", 0);
		ScheduleIcon = json.GetInt("scheduleIcon", 0);
		Name = json.GetString("name", string.Empty);
		Message = json.GetString("message", string.Empty);
		MessagePriority = json.GetInt("messagePriority", 0);
		DisplayPosition = json.GetInt("displayPosition", (int)DISPLAY_POSITION.BOTTOM);
		StartTime = json.GetInt("startTime", 0);
		EndTime = json.GetInt("endTime", 0);
	}

	public int MonsterId { get; private set; }
	public int BackgroundId { get; private set; }
	public int ScheduleIcon { get; private set; }
	public string Name { get; private set; }
	public string Message { get; private set; }
	public int MessagePriority { get; private set; }
	public int DisplayPosition { get; private set; }
	public int StartTime { get; private set; }
	public int EndTime { get; private set; }

	/// <summary>
	/// Running now.
	/// </summary>
	public bool IsOpen(int now)
	{
		return StartTime <= now && now < EndTime;
	}

	public string StartTimeToString()
	{
		return UIUtil.ConvertUnixTimeToLocalDateTime(StartTime).ToString(TIME_FORMAT);
	}

	public string EndTimeToString()
	{
		return UIUtil.ConvertUnixTimeToLocalDateTime(EndTime).ToString(TIME_FORMAT);
	}
}
