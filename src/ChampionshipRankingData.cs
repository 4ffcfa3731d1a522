/// <summary>
/// One row of a championship ranking: the player, the rank and score (wins) and league points,
/// the leader monster shown beside it, and whether the row is past the cut-off line.
/// </summary>
public class ChampionshipRankingData
{
	public int rank;
	public int userId;
	public string nickName = string.Empty;
	public int frameId;
	public int titleId;
	public int arenaClassId;
	public int score;
	public int exval;
	public string dispValue = string.Empty;
	public bool self;
	// 3: 足切りライン以下
	public int rankingStatus;
	public RankingUserMonsterDetail monster;

	public ChampionshipRankingData()
	{
	}

	public ChampionshipRankingData(JSONObject json)
	{
		rank = json.GetInt("rank", 0);
		userId = json.GetInt("userId", 0);
		nickName = json.GetString("nickName", string.Empty);
		frameId = json.GetInt("frameId", 0);
		titleId = json.GetInt("titleId", 0);
		arenaClassId = json.GetInt("arenaClassId", 0);
		score = json.GetInt("score", 0);
		exval = json.GetInt("exval", 0);
		dispValue = json.GetString("dispValue", string.Empty);
		rankingStatus = json.GetInt("rankingStatus", 0);
		self = json.GetInt("self", 0) != 0 || (userId > 0 && userId == masterDataManager.Instance.userDataInfo.UserId);
		JSONObject monsterJson = json.GetJSONObject("monster");
		if (monsterJson != null && !monsterJson.IsNull)
		{
			monster = new RankingUserMonsterDetail(monsterJson);
		}
	}

	/// <summary>
	/// Shows the row at another rank (the rank before an overtaking animation).
	/// </summary>
	public void ChangeRank(int newRank)
	{
		rank = newRank;
	}
}
