using System.Collections.Generic;

/// <summary>
/// One page of a ranking reply: the rows, where the page starts (offset, from 1), how many rows the
/// whole ranking holds, and the span the ranking covers.
/// </summary>
public class RankingInfo
{
	public List<RankingData> RankingDataList = new List<RankingData>();
	public RankingManager.ViewType viewType;
	public int option;
	public int offset = 1;
	public int totalRecord;
	public string rankingStartTime = string.Empty;
	public string rankingEndTime = string.Empty;

	public RankingInfo()
	{
	}

	public RankingInfo(JSONObject json)
	{
		viewType = (RankingManager.ViewType)json.GetInt("viewType", 0);
		option = json.GetInt("option", 0);
		offset = json.GetInt("offset", 1);
		totalRecord = json.GetInt("totalRecord", 0);
		rankingStartTime = json.GetString("rankingStartTime", string.Empty);
		rankingEndTime = json.GetString("rankingEndTime", string.Empty);
		JSONObject list = json.GetJSONObject("rankingList");
		if (list != null && list.IsArray)
		{
			for (int i = 0; i < list.Count; i++)
			{
				RankingDataList.Add(CreateRankingData(list[i]));
			}
		}
	}

	public static RankingData CreateRankingData(JSONObject json)
	{
		return new RankingData(json);
	}

	/// <summary>
	/// A ranking that the server answered with at least one row.
	/// </summary>
	public bool IsValid()
	{
		return RankingDataList != null && RankingDataList.Count > 0;
	}

	public RankingData GetSelfRankingData()
	{
		foreach (RankingData data in RankingDataList)
		{
			if (data != null && data.self)
			{
				return data;
			}
		}
		return null;
	}

	/// <summary>
	/// The first row of the page, moved back onto a page border: with limit 10, offset 23 gives 21.
	/// </summary>
	public int GetOffset(int limit)
	{
		if (limit <= 0)
		{
			return offset;
		}
		return ((offset - 1) / limit) * limit + 1;
	}

	public bool HasNextPageData(int limit)
	{
		return GetOffset(limit) + limit <= totalRecord;
	}

	public bool HasPreviousPageData(int limit)
	{
		return GetOffset(limit) > 1;
	}
}
