/// <summary>
/// Arena battle record of one user (battles, wins, best win streak), built from server JSON or left
/// at zero.
/// </summary>
public class PvPUserBattleInfo
{
	private int totalBattleCnt;		// 対戦数
	private int totalWinCnt;		// 勝利数
	private int maxStraightWinCnt;	// 最大連勝数

	public PvPUserBattleInfo(JSONObject json)
	{
		// A null or JSON-null object leaves every count at zero.
		if(json != null && !json.IsNull)
		{
			totalBattleCnt    = json.GetInt("battleCnt", 0);
			totalWinCnt       = json.GetInt("totalWinCnt", 0);
			maxStraightWinCnt = json.GetInt("maxStraightWinCnt", 0);
		}
	}

	/// <summary>
	/// 対戦数
	/// </summary>
	public int TotalBattleCnt
	{
		get{return totalBattleCnt;}
	}

	/// <summary>
	/// 勝利数
	/// </summary>
	public int TotalWinCnt
	{
		get{return totalWinCnt;}
	}

	/// <summary>
	/// 最大連勝数
	/// </summary>
	public int MaxStraightWinCnt
	{
		get{return maxStraightWinCnt;}
	}
}
