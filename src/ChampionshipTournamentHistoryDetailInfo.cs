// =====================================================================================================================
// 
// サーバレスポンスから取得する大会詳細のResult情報
// 取得元サーバアクセス処理名 : PvpNShopHistory
// =====================================================================================================================
public class ChampionshipTournamentHistoryDetailInfo
{
	/// <summary>
	/// Reads one finished round result from a history entry; a null entry leaves every int at zero
	/// and GroundID null.
	/// </summary>
	public ChampionshipTournamentHistoryDetailInfo(JSONObject _json)
	{
		if (_json == null)
		{
			return;
		}

		this.RoundID = _json.GetInt("roundId", 0);
		this.RoundType = _json.GetInt("roundType", 0);
		this.Ranking = _json.GetInt("rank", 0);
		this.WinPoint = _json.GetInt("winPt", 0);
		this.BattleCount = _json.GetInt("battleCnt", 0);
		this.WinCount = _json.GetInt("winCnt", 0);
		this.LoseCount = _json.GetInt("loseCnt", 0);
		this.StartTime = _json.GetInt("startUxTime", 0);
		this.EndTime = _json.GetInt("endUxTime", 0);
		// Read from the "groupId" key; when absent, GroundID is empty, unlike the "0" default used
		// for the top screen's last round data.
		this.GroundID = _json.GetString("groupId", string.Empty);
	}

	public int			RoundID { get; private set; }			// スケジュールID
	public int			RoundType { get; private set; }			// スケジュールTyp(PvP開催種類)
	public int			Ranking { get; private set; }			// 順位
	public int			WinPoint { get; private set; }			// 勝ち点
	public int			BattleCount { get; private set; }		// battle回数
	public int			WinCount { get; private set; }			// win回数
	public int			LoseCount { get; private set; }			// lose回数
	public int			StartTime { get; private set; }			// 開始時刻
	public int			EndTime { get; private set; }			// 終了時刻
	public string		GroundID { get; private set; }			// グループID
}
