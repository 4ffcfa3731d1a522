using UnityEngine;

/// <summary>
/// Reply of one event of the event list, fetched alone ("event").
/// </summary>
public class response_GET_EVENT_LIST_ITEM : responseBase
{
	private JSONObject m_eventJson;

	public response_GET_EVENT_LIST_ITEM(JSONObject json)
	{
		m_eventJson = json.GetJSONObject("event");
	}

	/// <summary>
	/// The event, or null when the reply holds none.
	/// </summary>
	public EventListItem CreateEventListItem()
	{
		if (m_eventJson == null || m_eventJson.IsNull)
		{
			return null;
		}
		return new EventListItem(m_eventJson);
	}
}
