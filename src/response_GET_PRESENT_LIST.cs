/*
 * Reads the "presentList" array of a reply into PresentListItem rows, one per array element and in
 * the same order, and hands them out as an array. A field the element leaves out falls back to 0
 * or an empty string, and the two flag fields become true for any nonzero value.
 */
using System.Collections.Generic;

/// <summary>
/// Reply of the present history ("presentList").
/// </summary>
public class response_GET_PRESENT_LIST : responseBase
{
	private List<PresentListItem> m_items = new List<PresentListItem>();

	public response_GET_PRESENT_LIST(JSONObject json)
	{
		// A null reply, a missing "presentList" key, or a value that is not an array all leave
		// m_items empty. CreatePresentListItems then returns an empty array rather than null.
		JSONObject list = json != null ? json.GetJSONObject("presentList") : null;
		if (list == null || !list.IsArray)
		{
			return;
		}
		foreach (JSONObject present in list.list)
		{
			PresentListItem item = new PresentListItem();
			item.RecieveId = present.GetInt("recieveId", 0);
			item.SenderType = present.GetInt("senderType", 0);
			item.UserId = present.GetInt("userId", 0);
			item.AssetCategory = present.GetInt("assetCategoryId", 0);
			item.AssetValue = present.GetInt("assetValue", 0);
			item.AssetNum = present.GetInt("assetNum", 0);
			item.LimitTime = present.GetString("limitTime", string.Empty);
			item.RecieveStatus = present.GetInt("recieveStatus", 0);
			item.UpdateTime = present.GetString("updateTime", string.Empty);
			item.Title = present.GetString("title", string.Empty);
			item.Message = present.GetString("message", string.Empty);
			// Flags arrive as integers, so any nonzero value counts as set; for example, newFlg 2
			// gives IsNew true.
			item.IsNew = present.GetInt("newFlg", 0) != 0;
			item.IsBlocked = present.GetInt("blockFlg", 0) != 0;
			item.LevelLimitPlus = present.GetInt("levelLimitPlus", 0);
			m_items.Add(item);
		}
	}

	public PresentListItem[] CreatePresentListItems()
	{
		// ToArray builds a new array on each call, so adding to or reordering the returned array
		// does not change m_items.
		return m_items.ToArray();
	}
}
