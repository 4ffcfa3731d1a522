/// <summary>
/// Extends a PvP history entry with championship fields read from JSON: user id, round type and id,
/// bet and added points, each 0 when absent; a null JSON skips them after the base constructor
/// runs.
/// </summary>
public class ChampionshipBattleHistory : PvPHistory {
	public ChampionshipBattleHistory( JSONObject _json ) : base( _json ) {
		if( _json == null ) {
			return;
		}

		UserId = _json.GetInt( "userId", 0 );

		RoundType = _json.GetInt( "roundType", 0 );

		RoundID = _json.GetInt( "roundId", 0 );

		BetNum = _json.GetInt( "bet", 0 );

		AddPt = _json.GetInt( "addPt", 0 );
	}

	public int UserId{ get; private set; }
	public int RoundType { get; private set; }
	public int RoundID{ get; private set; }
	/// <summary>
	/// かけるポイント
	/// </summary>
	public int BetNum { get; private set; }
	/// <summary>
	/// 最終的に、手に入るポイント
	/// </summary>
	public int AddPt { get; private set; }
	
}
