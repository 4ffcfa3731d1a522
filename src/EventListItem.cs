using System.Collections.Generic;

/// <summary>
/// One event of the event list reply: its id, type (EventData.EVENT_TYPE), the count of that
/// type's runs, its status and its parameters as a table of strings ("setting").
/// </summary>
public class EventListItem
{
	public int eventId;
	public int type;
	public int typeCnt;
	// 2: 開催中
	public int status;
	// 開催期間（"yyyy-MM-dd HH:mm:ss"）
	public string startDateTime = string.Empty;
	public string endDateTime = string.Empty;
	public Dictionary<string, string> setting = new Dictionary<string, string>();

	public EventListItem(JSONObject json)
	{
		eventId = json.GetInt("eventId", 0);
		type = json.GetInt("type", 0);
		typeCnt = json.GetInt("typeCnt", 0);
		status = json.GetInt("status", 0);
		startDateTime = json.GetString("startDateTime", string.Empty);
		endDateTime = json.GetString("endDateTime", string.Empty);
		JSONObject settingJson = json.GetJSONObject("setting");
		if (settingJson != null && !settingJson.IsNull && settingJson.keys != null)
		{
			setting = settingJson.ToDictionary();
		}
	}

	public string GetSetting(string key, string defaultValue = "")
	{
		if (setting != null && setting.ContainsKey(key))
		{
			return setting[key];
		}
		return defaultValue;
	}
}
