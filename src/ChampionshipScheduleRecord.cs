/*
 * Parses one day's schedule entry: its round type, a round-dependent value, display fields and the
 * list of match time windows in payload order. CreateTime records when the entry was parsed, and
 * ChampionshipScheduleInfo uses it to treat the record as expired after five minutes. CloseTime
 * gives the day's closing Unix time from the last window, or from Date when there are no windows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ChampionshipScheduleRecord
{
	public ChampionshipScheduleRecord( JSONObject json )
	{
		// A null entry leaves CreateTime at 0, the strings null and MatchInfoList null.
		if( json == null ) { return; }

		CreateTime = UIUtil.UtcNowTimeDouble;

		SegmentId = json.GetString( "segmentId", string.Empty );
		RoundType = (PvPInfomation.RoundType)json.GetInt( "roundType", 0 );

		BlockCount = json.GetInt( "seedGroupCnt", 1 );

		// The same value key is read as MonsterId for qualifying and as Attribute for semifinals;
		// for finals and other rounds both stay 0.
		switch( RoundType )
		{
		case PvPInfomation.RoundType.QUALIFYING:
			MonsterId = json.GetInt( "value", 0 );
			break;
		case PvPInfomation.RoundType.SEMIFINALS:
			Attribute = json.GetInt( "value", 0 );
			break;
		}

		Name = json.GetString( "name", string.Empty );
		LeagueName = json.GetString( "leagueName", string.Empty );
		Date = json.GetInt( "date", 0 );
		TypeCnt = json.GetInt( "typeCnt", 0 );
		IsLogin = json.GetInt( "login",0 ) > 0;
		RewardMonsterId = json.GetInt( "reward", 0 );;

		MatchInfoList = new List<ChampionshipMatchInfo>();
		var tmList = json.GetJSONObject( "timeList" );
		// Without a timeList the list stays empty rather than null, so CloseTime falls back to the
		// Date-based closing time.
		if( tmList == null || tmList.list == null ) { return; }
		foreach( var time in tmList.list )
		{
			if( time == null ) { continue; }
			MatchInfoList.Add( new ChampionshipMatchInfo( time ) );
		}
	}

	public double CreateTime { get; private set; }

	public string SegmentId { get; private set; }

	public PvPInfomation.RoundType RoundType { get; private set; }

	public int BlockCount { get; private set; }

	public int MonsterId { get; private set; }

	public int Attribute { get; private set; }

	public string Name { get; private set; }

	public string LeagueName { get; private set; }

	public int Date { get; private set; }

	public int TypeCnt { get; private set; }

	public bool IsLogin { get; private set; }

	public int RewardMonsterId { get; private set; }

	public List<ChampionshipMatchInfo> MatchInfoList { get; private set; }

	public bool IsQualifying { get { return ( RoundType == PvPInfomation.RoundType.QUALIFYING ); } }

	public bool IsSemifinal { get { return ( RoundType == PvPInfomation.RoundType.SEMIFINALS ); } }

	public bool IsFinal { get { return ( RoundType == PvPInfomation.RoundType.FINAL ); } }

	public int CloseTime
	{
		get
		{
			// With no matches, the result is Date plus 23 hours 59 minutes in local time, which is
			// 23:59 when Date falls on local midnight.
			if( MatchInfoList == null || MatchInfoList.Count == 0 )
			{
				var day = UIUtil.ConvertUnixTimeToLocalDateTime( Date );
				return UIUtil.ConvertDateTimeToUnixTime( day.AddHours( 23 ).AddMinutes( 59 ) );
			}
			// Otherwise the last listed match's end time is used, which assumes the list is in
			// time order; a null last entry gives 0.
			var last = MatchInfoList[ MatchInfoList.Count - 1 ];
			if( last == null ) { return 0; }
			return last.EndTime;
		}
	}
}
