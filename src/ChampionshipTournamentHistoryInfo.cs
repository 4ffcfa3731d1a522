/*
 * Describes one tournament in the history list, built either from an in-memory schedule record or
 * from a history JSON entry. Both paths get Date by parsing SegmentID as an eight-digit yyyyMMdd
 * string, and both keep league-specific extra data in ExValue.
 */
using System;

// =====================================================================================================================
// 
// サーバレスポンスから取得する大会の一覧
// 取得元サーバアクセス処理名 : PvpNShopHistory
// =====================================================================================================================
public class ChampionshipTournamentHistoryInfo
{
	/// <summary>
	/// A null schedule leaves every property at its default, including Date.
	/// </summary>
	public ChampionshipTournamentHistoryInfo(ChampionshipScheduleRecord _schedule)
	{
		if (_schedule == null)
		{
			return;
		}

		this.RoundType = (int)_schedule.RoundType;
		this.SegmentID = _schedule.SegmentId;
		// DateTime.ParseExact throws when SegmentID is null or not exactly in yyyyMMdd form, so
		// the constructor does not complete for such input.
		this.Date = this.Date = DateTime.ParseExact(this.SegmentID, "yyyyMMdd", null);
		this.LeagueName = _schedule.LeagueName;
		this.Name = _schedule.Name;

		// Qualifying stores the schedule's MonsterId and semifinals store its Attribute; finals
		// and other types leave ExValue at 0. This path never sets RoundID or SubSegmentID.
		switch (_schedule.RoundType)
		{
		case PvPInfomation.RoundType.QUALIFYING:
			this.ExValue = _schedule.MonsterId;
			break;

		case PvPInfomation.RoundType.SEMIFINALS:
			this.ExValue = _schedule.Attribute;
			break;

		case PvPInfomation.RoundType.FINAL:
		default:
			break;
		}
	}

	public ChampionshipTournamentHistoryInfo(JSONObject _json)
	{
		if (_json == null)
		{
			return;
		}

		this.RoundType = _json.GetInt("roundType", 0);		// 開催種別(ラウンドID的な？)
		this.RoundID= _json.GetInt("roundId", 0);			// ラウンド番号
		this.ExValue = _json.GetInt("value", 0);			// 追加情報
		this.SegmentID = _json.GetString("segmentId", string.Empty);
		this.SubSegmentID = _json.GetString("subSegmentId", string.Empty);
		this.Name = _json.GetString("name", string.Empty);
		this.LeagueName = _json.GetString("leagueName", string.Empty);
		// The same yyyyMMdd rule applies here; the empty default for a missing "segmentId" makes
		// ParseExact throw.
		this.Date = DateTime.ParseExact(this.SegmentID, "yyyyMMdd", null);
	}

	public int RoundType { get; private set; }			// 開催種別
	public int RoundID { get; private set; }			// ラウンド番号
	public int ExValue { get; private set; }			// リーグ情報(属性 or モンスターID)
	public string SegmentID { get; private set; }		// 開催期間の文字列ID
	public string SubSegmentID { get; private set; }	// 大会単位の文字列ID
	public string Name { get; private set; }			// 開催名
	public string LeagueName { get; private set; }		// リーグ名
	public DateTime Date { get; private set; }			// 日付
}
