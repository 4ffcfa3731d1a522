using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reply of the event list: the events keyed by event id, and whether the server changed the
/// event banners since the last list ("bnrChangeFlg").
/// </summary>
public class response_GET_EVENT_LIST : responseBase
{
	private const string BANNER_CHANGE_PREFS_KEY = "EventBannerChangeFlg";

	private Dictionary<int, EventListItem> eventList = new Dictionary<int, EventListItem>();
	private int bnrChangeFlg = 0;

	public response_GET_EVENT_LIST(JSONObject json)
	{
		bnrChangeFlg = json.GetInt("bnrChangeFlg", 0);
		JSONObject listJson = json.GetJSONObject("eventList");
		if (listJson != null && listJson.IsProperArray("eventId"))
		{
			for (int i = 0; i < listJson.Count; i++)
			{
				EventListItem item = new EventListItem(listJson[i]);
				// A repeated id keeps the later entry.
				eventList[item.eventId] = item;
			}
		}
	}

	public Dictionary<int, EventListItem> GetEventList()
	{
		return eventList;
	}

	// バナー差し替えフラグを端末に保存
	public void SetBnrChangeFlg()
	{
		PlayerPrefs.SetInt(BANNER_CHANGE_PREFS_KEY, bnrChangeFlg);
		PlayerPrefs.Save();
	}
}
