/*
 * Reads one ranked user's row from a championship result into read-only properties, with zero or
 * empty defaults for absent keys; Score comes from the key named value.
 */
using UnityEngine;

public class ChampionshipResultUserInfo 
{
	public ChampionshipResultUserInfo( JSONObject json )
    {
		// A null row leaves every property at its type default, so NickName is null here rather
		// than empty.
		if( json == null ) { return; }

		UserId = json.GetInt( "userId", 0 );
		Rank = json.GetInt( "rank", 0 );
		NickName = json.GetString( "nickName", string.Empty );
		TitleId = json.GetInt( "titleId", 0 );
		FrameId = json.GetInt( "frameId", 0 );
		Score = json.GetInt( "value", 0 );
	}

	public int UserId { get; private set; }

	public int Rank { get; private set; }

	public string NickName { get; private set; }

	public int TitleId { get; private set; }

	public int FrameId { get; private set; }

	public int Score { get; private set; }
}
