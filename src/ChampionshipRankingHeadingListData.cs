/// <summary>
/// One league of the monthly championship ranking heading (CHAMPIONSHIP_RANKING_HEADING). The
/// reply's constructor fills RankingManager's heading list and target month; each row is one of
/// these.
/// </summary>
public class ChampionshipRankingHeadingListData
{
	public string title = string.Empty;
	public string name = string.Empty;
	public string strdate = string.Empty;
	public int roundType;
	// 属性（99 以上は属性なし）
	public int roundValue;
	public string segmentId = string.Empty;

	public ChampionshipRankingHeadingListData()
	{
	}

	/// <summary>
	/// Constructing from a reply record leaves this instance's own fields at their defaults. It
	/// writes the reply's month and neighbouring target ids into RankingManager, then appends one
	/// new row per headingList entry to the manager's list without clearing it first.
	/// </summary>
	public ChampionshipRankingHeadingListData(JSONObject record)
	{
		RankingManager.Instance.championshipRankingHeadingTargetData.month = record.GetString("month", string.Empty);
		RankingManager.Instance.championshipRankingHeadingTargetData.nextTargetDateId = record.GetString("nextTargetDateId", string.Empty);
		RankingManager.Instance.championshipRankingHeadingTargetData.preTargetDateId = record.GetString("preTargetDateId", string.Empty);
		JSONObject list = record.GetJSONObject("headingList");
		// A missing or non-array headingList adds no rows, but the month and target ids above have
		// already been overwritten.
		if (list != null && list.IsArray)
		{
			foreach (JSONObject row in list.list)
			{
				// Rows use the parameterless constructor, so building a row does not rerun the
				// reply handling.
				ChampionshipRankingHeadingListData data = new ChampionshipRankingHeadingListData();
				data.title = row.GetString("title", string.Empty);
				data.name = row.GetString("name", string.Empty);
				// The reply key is "date", kept unparsed as text.
				data.strdate = row.GetString("date", string.Empty);
				data.roundType = row.GetInt("roundType", 0);
				data.roundValue = row.GetInt("roundValue", 0);
				data.segmentId = row.GetString("segmentId", string.Empty);
				RankingManager.Instance.championshipRankingHeadingDataList.Add(data);
			}
		}
	}
}
