using System.Collections.Generic;

/// <summary>
/// Reply of the news list ("informationList").
/// </summary>
public class response_GET_INFORMATION_LIST : responseBase
{
	public List<informationListItem> infoList = new List<informationListItem>();

	public response_GET_INFORMATION_LIST(JSONObject json)
	{
		JSONObject list = json.GetJSONObject("informationList");
		if (list != null && list.IsArray)
		{
			foreach (JSONObject item in list.list)
			{
				infoList.Add(new informationListItem(item));
			}
		}
	}
}
