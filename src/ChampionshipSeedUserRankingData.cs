/// <summary>
/// One seeded player of a championship block (CHAMPIONSHIP_SEED_USER_LIST). The reply's
/// constructor fills RankingManager's seed list and block data; each row is one of these.
/// </summary>
public class ChampionshipSeedUserRankingData
{
	public int rank;
	public int userId;
	public string nickName = string.Empty;
	public int frameId;
	public int titleId;
	public int point;
	public int preWinCnt;
	public RankingUserMonsterDetail monsterIcon;

	private ChampionshipSeedUserRankingData()
	{
	}

	/// <summary>
	/// Called once per reply record. It writes the block-wide fields into RankingManager and
	/// appends one new row object per element of seedUserList; the object built here keeps default
	/// field values. Rows are only appended and nothing here clears the list, so a second call adds
	/// them again.
	/// </summary>
	public ChampionshipSeedUserRankingData(JSONObject record)
	{
		RankingManager.Instance.championshipSeedUserRankingBlockData.seedGroupId = record.GetInt("seedGroupId", 0);
		RankingManager.Instance.championshipSeedUserRankingBlockData.seedGroupCnt = record.GetInt("seedGroupCnt", 0);
		RankingManager.Instance.championshipSeedUserRankingBlockData.totalPageCnt = record.GetInt("totalPageCnt", 0);
		RankingManager.Instance.championshipSeedUserRankingBlockData.forceMsg = record.GetString("forceMsg", string.Empty);
		JSONObject list = record.GetJSONObject("seedUserList");
		if (list != null && list.IsArray)
		{
			foreach (JSONObject row in list.list)
			{
				// Rows use the private constructor so block parsing is not repeated for each row.
				ChampionshipSeedUserRankingData data = new ChampionshipSeedUserRankingData();
				data.rank = row.GetInt("rank", 0);
				data.userId = row.GetInt("userId", 0);
				data.nickName = row.GetString("nickName", string.Empty);
				data.frameId = row.GetInt("frameId", 0);
				data.titleId = row.GetInt("titleId", 0);
				data.point = row.GetInt("point", 0);
				data.preWinCnt = row.GetInt("preWinCnt", 0);
				data.monsterIcon = new RankingUserMonsterDetail(row.GetJSONObject("monster"));
				RankingManager.Instance.championshipSeedUserRankingDataList.Add(data);
			}
		}
	}
}
