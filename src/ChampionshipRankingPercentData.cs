/// <summary>
/// A player shown beside a championship ranking (the player, the top, the one just ahead, the
/// border and the cut-off line): name, rank, score and leader monster.
/// </summary>
public class ChampionshipRankingPercentData
{
	public int rank;
	public int userId;
	public int score;
	public string nickname = string.Empty;
	public RankingUserMonsterDetail monster;

	public ChampionshipRankingPercentData(JSONObject json)
	{
		rank = json.GetInt("rank", 0);
		userId = json.GetInt("userId", 0);
		score = json.GetInt("score", 0);
		nickname = json.GetString("nickName", string.Empty);
		monster = new RankingUserMonsterDetail(json.GetJSONObject("monster"));
	}

	public bool IsSelfRank()
	{
		return userId == masterDataManager.Instance.userDataInfo.UserId;
	}
}
