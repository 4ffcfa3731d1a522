/*
 * Keeps the championship schedule keyed by local calendar day and answers which match is running,
 * has finished or comes next. The constructor adds each parsed record to a static dictionary keyed
 * by its SegmentId, then picks today's and tomorrow's records. While the player's match status is
 * before its result time, the constructor moves "today" to the match's start day. The dictionary
 * and both day records are static, so every instance shares them, and each new instance overwrites
 * them. Match queries compare Unix times with UIUtil.UtcNowTime on every call, and NowMatchInfo
 * keeps its pick until that match ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ChampionshipScheduleInfo
{
	private static ChampionshipScheduleRecord _TodaySchedule;
	private static ChampionshipScheduleRecord _TomorrowSchedule;
	private ChampionshipMatchInfo _NowMatchInfo;

	public ChampionshipScheduleInfo( JSONObject json )
	{
		var scheduleJson = json.GetJSONObject( "schedule" );
		for( int i = 0; i < scheduleJson.Count; ++i )
		{
			var schedule = new ChampionshipScheduleRecord( scheduleJson.list[ i ] );
			// Assigning by string key replaces any earlier record with the same segment id, which
			// refreshes its CreateTime. Date lookups only find records whose SegmentId equals the
			// yyyyMMdd form of the local date.
			ScheduleDic[ schedule.SegmentId ] = schedule;
		}

		var now = UIUtil.ConvertUnixTimeToLocalDateTime( UIUtil.UtcNowTimeDouble );
		// Using the match's start day means a match that began before local midnight still
		// resolves to the schedule of the day it started.
		if( MatchStatus != null && MatchStatus.IsEntry )
		{
			var start = UIUtil.ConvertUnixTimeToLocalDateTime( MatchStatus.StartTime);
			now = start;
		}
		var next = now.AddDays( 1 );
		// When no unexpired record exists for a day, the static field is not cleared and keeps
		// whatever an earlier instance stored.
		if( HasSchedule( now ) ) { _TodaySchedule = ScheduleDic[ now ]; }
		if( HasSchedule( next ) ) { _TomorrowSchedule = ScheduleDic[ next ]; }
	}
	
	private static ScheduleDictionary ScheduleDic = new ScheduleDictionary();

	public bool IsOpen
	{
		get
		{
			if( TodaySchedule == null ) { return false; }
			// Qualifying days count as open all day. Other rounds are open only inside a listed
			// window, which includes its start and excludes its end.
			if( TodaySchedule.IsQualifying ) { return true; }
			if( TodaySchedule.MatchInfoList == null ) { return false; }

			foreach( var info in TodaySchedule.MatchInfoList )
			{
				if( info == null ) { continue; }
				if( ( info.StartTime <= UIUtil.UtcNowTime ) && ( UIUtil.UtcNowTime < info.EndTime ) ) { return true; }
			}
			return false;
		}
	}

	public ChampionshipScheduleRecord TodaySchedule { get { return _TodaySchedule; } }

	public ChampionshipScheduleRecord TomorrowSchedule { get { return _TomorrowSchedule; } }
	
	public double NowMatchRemainSec
	{
		get
		{
			// Elapsed time is clamped to 0, and 0 is also returned when no match is current, so a
			// 0 result covers both cases.
			if( NowMatchInfo == null ) { return 0; }
			double remainSec = UIUtil.CalcRemainingSecDouble( NowMatchInfo.EndTime );
			return ( remainSec <= 0 ) ? 0 : remainSec;
		}
	}

	public double NowMatchCutoffRemainSec
	{
		get
		{
			if( NowMatchInfo == null ) { return 0; }
			double remainSec = UIUtil.CalcRemainingSecDouble( NowMatchInfo.CutBackTime );
			return ( remainSec <= 0 ) ? 0 : remainSec;
		}
	}
	
	public double NowMatchResultRemainSec
	{
		get
		{
			if( NowMatchInfo == null ) { return 0; }
			double remainSec = UIUtil.CalcRemainingSecDouble( NowMatchInfo.ResultTime );
			return ( remainSec <= 0 ) ? 0 : remainSec;
		}
	}

	public ChampionshipMatchInfo NowMatchInfo
	{
		get
		{
			if( _NowMatchInfo != null )
			{
				// The cached match is reused until its end time passes; it is then dropped and
				// searched for again.
				if( UIUtil.UtcNowTime < _NowMatchInfo.EndTime ) { return _NowMatchInfo; }
				_NowMatchInfo = null;
			}
			if( TodaySchedule == null ) { return _NowMatchInfo; }

			switch (TodaySchedule.RoundType)
			{
			case PvPInfomation.RoundType.QUALIFYING:
				// Qualifying days have no fixed list, so a match info is built from the player's
				// match status while that status is still before its result time.
				if (MatchStatus != null)
				{
					if (UIUtil.UtcNowTime < MatchStatus.ResultTime)
					{
						_NowMatchInfo = new ChampionshipMatchInfo(MatchStatus);
					}
				}
				break;
			case PvPInfomation.RoundType.SEMIFINALS:
			case PvPInfomation.RoundType.FINAL:
			default:
				if( TodaySchedule.MatchInfoList == null ) { return null; }
				// The first listed window containing the current time wins; this break only exits
				// the foreach, and the next break exits the switch.
				foreach( var info in TodaySchedule.MatchInfoList )
				{
					if( info == null ) { continue; }
					if( ( info.StartTime <= UIUtil.UtcNowTime ) && ( UIUtil.UtcNowTime < info.EndTime ) )
					{
						_NowMatchInfo = info;
						break;
					}
				}
				break;
			}

			return _NowMatchInfo;
		}
	}

	public ChampionshipMatchInfo NowOrBeforeMatchInfo
	{
		get
		{
			var nowInfo = NowMatchInfo;
			if( nowInfo != null ) { return nowInfo; }

			return BeforeMatchInfo;
		}
	}

	public ChampionshipMatchInfo NowOrAfterMatchInfo
	{
		get
		{
			var nowInfo = NowMatchInfo;
			if( nowInfo != null ) { return nowInfo; }

			return AfterMatchInfo;
		}
	}

	public ChampionshipMatchInfo BeforeMatchInfo
	{
		get
		{
			if( TodaySchedule == null ) { return null; }
			if( TodaySchedule.MatchInfoList == null ) { return null; }

			ChampionshipMatchInfo ret = null;
			// The loop keeps the last match that has already ended and stops at the first one not
			// yet started, which is only correct if the list is in time order. For example,
			// windows 10-20, 30-40 and 50-60 at time 45 return 30-40.
			foreach( var info in TodaySchedule.MatchInfoList )
			{
				if( info == null ) { continue; }
				if( UIUtil.UtcNowTime >= info.EndTime )
				{
					ret = info;
				}
				if( UIUtil.UtcNowTime < info.StartTime )
				{
					return ret;
				}
			}
			return ret;
		}
	}

	public ChampionshipMatchInfo AfterMatchInfo
	{
		get
		{
			if( TodaySchedule == null ) { return null; }
			if( TodaySchedule.MatchInfoList == null ) { return null; }
			// Today's first match that has not started is returned first; tomorrow's list is only
			// searched when today has none left.
			foreach( var info in TodaySchedule.MatchInfoList )
			{
				if( info == null ) { continue; }
				if( UIUtil.UtcNowTime < info.StartTime )
				{
					return info;
				}
			}
			if( TomorrowSchedule == null ) { return null; }
			if( TomorrowSchedule.MatchInfoList == null ) { return null; }
			foreach( var info in TomorrowSchedule.MatchInfoList )
			{
				if( info == null ) { continue; }
				if( UIUtil.UtcNowTime < info.StartTime )
				{
					return info;
				}
			}
			return null;
		}
	}

	public bool HasTodayNextMatchInfo
	{
		get
		{
			if( TodaySchedule == null ) { return false; }
			if( TodaySchedule.MatchInfoList == null ) { return false; }
			foreach( var info in TodaySchedule.MatchInfoList )
			{
				if( info == null ) { continue; }
				if( UIUtil.UtcNowTime < info.StartTime )
				{
					return true;
				}
			}
			return false;
		}
	}

	private ChampionshipMatchStatus MatchStatus
	{
		// This is fetched from the data manager on every access and may be null, which every
		// caller here checks.
		get { return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipMatchStatus>( APIAccessForChampionship.ManagementKey.MATCH_STATUS ); }
	}

	public bool HasSchedule( DateTime targetDate )
	{
		if( !ScheduleDic.ContainsKey( targetDate ) ) { return false; }
		var info = ScheduleDic[ targetDate ];
		// Expired records are not removed from the dictionary, so GetSchedule still returns them.
		return ( UIUtil.UtcNowTime - info.CreateTime ) < 300d;	// CreateTimeの記録から5分経過したデータはキャッシュを破棄する
	}
	
	public bool HasSchedule( DateTime startDate, DateTime endDate )
	{
		if( endDate < startDate ) { return false; }

		// Both ends of the range are included; one missing or expired day makes the whole range
		// false.
		for( var d = startDate; d <= endDate; d = d.AddDays( 1 ) )
		{
			if( !HasSchedule( d ) ) { return false; }
		}
		return true;
	}
	
	public int GetLoginStampNum( DateTime startDate, DateTime endDate )
	{
		if( endDate < startDate ) { return 0; }

		int stampNum = 0;
		// GetSchedule ignores record age, so expired records still count toward the stamp total.
		for( var d = startDate; d <= endDate; d = d.AddDays( 1 ) )
		{
			var schedule = GetSchedule( d );
			if( schedule == null ) { continue; }
			if( schedule.IsLogin ) { ++stampNum; }
		}
		return stampNum;
	}

	public ChampionshipScheduleRecord GetSchedule( DateTime targetDate )
	{
		if( !ScheduleDic.ContainsKey( targetDate ) ) { return null; }
		return ScheduleDic[ targetDate ];
	}

	public static bool IsFinal( PvPInfomation.RoundType roundType, int roundId )
	{
		// Only round id 4 of a semifinal or final counts; qualifying rounds and any other round
		// type never do.
		switch ( roundType )
		{
		case PvPInfomation.RoundType.QUALIFYING:
			return false;
		case PvPInfomation.RoundType.SEMIFINALS:
			return roundId == 4;
		case PvPInfomation.RoundType.FINAL:
			return roundId == 4;
		default:
			return false;
		}
	}

	/// <summary>
	/// Adds DateTime and Unix-time overloads that turn a local day into a yyyyMMdd string key for
	/// the base dictionary.
	/// </summary>
	private class ScheduleDictionary : Dictionary<string, ChampionshipScheduleRecord> 
	{
		public ScheduleDictionary() : base() { }

		/// <summary>
		/// The string argument matches neither derived indexer, so this[key] resolves to the base
		/// string indexer. The getter throws for a missing day, which is why callers test
		/// ContainsKey first.
		/// </summary>
		public ChampionshipScheduleRecord this[ DateTime date ]
		{
			get
			{
				var key = ConvertToSegmentId( date );
				return this[ key ];
			}
			set
			{
				var key = ConvertToSegmentId( date );
				this[ key ] = value;
			}
		}

		public ChampionshipScheduleRecord this[ int unixTime ]
		{
			get
			{
				var key = ConvertToSegmentId( unixTime );
				return this[ key ];
			}
			set
			{
				var key = ConvertToSegmentId( unixTime );
				this[ key ] = value;
			}
		}

		public bool ContainsKey( DateTime date )
		{
			var key = ConvertToSegmentId( date );
			return base.ContainsKey( key );
		}

		public bool ContainsKey( int unixTime )
		{
			var key = ConvertToSegmentId( unixTime );
			return base.ContainsKey( key );
		}

		/// <summary>
		/// Produces a four-digit year followed by a two-digit month and a two-digit day with no
		/// separators.
		/// </summary>
		private string ConvertToSegmentId( DateTime date ) { return String.Format( "{0:yyyyMMdd}", date ); }

		/// <summary>
		/// Unix times are converted to local time first, so the key follows the device's local day
		/// rather than the UTC day.
		/// </summary>
		private string ConvertToSegmentId( int unixTime ) { return ConvertToSegmentId( UIUtil.ConvertUnixTimeToLocalDateTime( unixTime ) ); }
	}
}
