using System.Collections.Generic;

/// <summary>
/// Reply of the news list ("infoList", as updateOnline_GET_CAMPAIGN_LIST_Simple reads it).
/// </summary>
public class response_GET_INFORMATION_LIST : responseBase
{
	public List<informationListItem> infoList = new List<informationListItem>();

	public response_GET_INFORMATION_LIST(JSONObject json)
	{
		JSONObject list = json.GetJSONObject("infoList");
		if (list != null && list.IsArray)
		{
			foreach (JSONObject item in list.list)
			{
				infoList.Add(new informationListItem(item));
			}
		}
	}
}
