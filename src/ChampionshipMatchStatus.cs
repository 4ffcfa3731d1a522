/*
 * Parses one server JSON object about the player's current championship entry into read-only
 * properties, using a default for each missing key, and derives entry and timing flags from them.
 * The flags IsBeforeCutoff and CanEntry depend on the numeric order of Status, comparing it
 * against OK_PASSED_CUT_BACK. IsEntry and IsWaitResult compare the stored Unix seconds with
 * UIUtil.UtcNowTime on each read, so they change as time passes without reparsing. NowStatus is
 * the only publicly settable property, and ShallowCopy returns a member-wise copy whose NowStatus
 * can be changed without touching the source.
 */
using UnityEngine;

public class ChampionshipMatchStatus
{
	// 次回イベント画面遷移(TopSceneのChampionship Tabに遷移したときに、遷移先用のデータにする)
	public enum NextActionType
	{
		NONE,		// なし
		GO_TO_TOP,	// TOPへ
	}

	// 状態
	public enum Status
	{
		// エントリー可能
		OK_NO_WIN			= 1, // 未勝利
		OK_ENTRIED			= 2, // 既に本日のマッチに参加済
		OK_PASSED_CUT_BACK	= 3, // カットバック突破してる

		// 結果まち(集計中)
		OK_RESULT_NOT_CONFIRM	= 4, // 現段階の結果まだ確認してない


		// 参加完了済み
		OK_RESULT_CONFIRMED = 9, // 本日の参加完了済を確認済み, 参加可能/不可能のパターンありそうなので、OKとする

		// 参加不可
		NG_ARENA_CLASS_RANK	= 10,// 参加条件アリーナ階級
		NG_ENTRY_NOT_OPEN	= 11,// エントリー受付期間
		NG_PRE_CONDITION	= 12,// その他の参加条件
		NG_SEED_USER		= 13,// シード権取得者
		NG_WAIT_RESULT		= 14,// 結果まち
		NG_ALREADY_FAILED	= 15,// 本日のマッチ一度負けてる
		NG_CUT_BACK			= 16,// カットバック対象不可プレイヤー
		STATUS_NG_ALREADY_END	= 17,// イベントは終了済み
		STATUS_NG_WAIT_ENABLE_ENTRY = 18,

		// Status想定外
		NG_DUPLICATE_SUB_SEGMENT = 98, // 同一セグメント内に現在の時刻が該当するサブセグメントが２つ以上
		NG_SYSTEM_NOT_OPEN = 99,   // チャンピオンシップ未開始
	};

	public ChampionshipMatchStatus( JSONObject json )
	{
		TypeCnt = json.GetInt( "typeCnt", 0 );

		SegmentId = json.GetString( "segmentId", string.Empty );
		SubSegmentId = json.GetString( "subSegmentId", string.Empty );
		MatchEntryId = json.GetString( "championshipMatchEntryId", string.Empty );
		GroupId = json.GetString( "groupId", string.Empty );

		BattleCount = json.GetInt( "battleCnt", 0 );
		MaxBattleCount = json.GetInt( "maxBattleCnt", 15 );
		FreeBattleCount = json.GetInt( "freeBattleCnt", 0 );
		Point = json.GetInt( "winPt", 10 );
		DefaultPoint = json.GetInt( "defaultPt", 10 );

		MaxBet = json.GetInt( "maxBetNum", 2 );
		NeedStamina = json.GetInt( "needStamina", 10 );

		WinCount = json.GetInt( "winCnt", 0 );
		NextBonusCount = json.GetInt( "nextBonusCnt", 0 );

		StartTime = json.GetInt( "startUxTime", 0 );
		// EndTime defaults to StartTime and ResultTime defaults to EndTime, so a payload with only
		// startUxTime yields three equal times. With none of the three keys, all of them are 0.
		EndTime = json.GetInt( "endUxTime", StartTime );
		ResultTime = json.GetInt( "resultUxTime", EndTime );
		NextEntryTime = json.GetInt( "nextEntryUxTime", 0 );

		MessageTitle = json.GetString( "msgTitle", string.Empty );
		MessageText = json.GetString( "msgText", string.Empty );

		// The casts are unchecked, so any integer the server sends becomes an enum value. A
		// missing key gives 0, which is NONE here but matches no named Status.
		NextAction = (NextActionType)(json.GetInt( "nextActionType", 0 ));

		// Any positive flag value counts as true; zero, negative or absent counts as false.
		HasResult = json.GetInt( "sendResultFlg", 0 ) > 0;

		NowStatus = (Status)(json.GetInt( "status", 0 ));
	}

	public int TypeCnt { get; private set; }

	public string SegmentId { get; private set; }

	public string SubSegmentId { get; private set; }

	public string MatchEntryId { get; private set; }

	public string GroupId { get; private set; }

	public int BattleCount { get; private set; }

	public int MaxBattleCount { get; private set; }

	/// <summary>
	/// This is not clamped, so it goes negative when the server reports more battles than the
	/// maximum, e.g. 17 battles with the default maximum of 15 gives -2.
	/// </summary>
	public int RemainBattleCount{ get { return MaxBattleCount - BattleCount; } }

	public int FreeBattleCount { get; private set; }

	public int Point { get; private set; }

	public int DefaultPoint { get; private set; }


	public int MaxBet { get; private set; }

	public int NeedStamina { get; private set; }

	public int WinCount { get; private set; }

	public int NextBonusCount { get; private set; }

	public int StartTime { get; private set; }

	public int EndTime { get; private set; }

	public int ResultTime { get; private set; }

	public int NextEntryTime { get; private set; }

	public Status NowStatus { get; set; }

	public string MessageTitle { get; private set; }

	public string MessageText { get; private set; }

	public NextActionType NextAction { get; private set; }
	
	public bool HasResult { get; private set; }

	/// <summary>
	/// Only numeric values below 3 count here, i.e. OK_NO_WIN (1), OK_ENTRIED (2) and the unnamed 0
	/// that a missing status key produces.
	/// </summary>
	public bool IsBeforeCutoff { get { return (int)NowStatus < (int)ChampionshipMatchStatus.Status.OK_PASSED_CUT_BACK; } }

	/// <summary>
	/// Any value up to 3 allows entry, so OK_RESULT_NOT_CONFIRM (4) and OK_RESULT_CONFIRMED (9) do
	/// not qualify despite their OK prefix.
	/// </summary>
	public bool CanEntry { get { return (int)NowStatus <= (int)ChampionshipMatchStatus.Status.OK_PASSED_CUT_BACK; } }
	
	/// <summary>
	/// True at any time before ResultTime, including before StartTime; with all times at their 0
	/// default it is false for any positive current time.
	/// </summary>
	public bool IsEntry { get { return ( UIUtil.UtcNowTime < ResultTime ); } }

	public bool IsWaitResult
	{
		get
		{
			// A zero time, which is what the defaults give when the keys are absent, means there
			// is no waiting window.
			if ( EndTime == 0 ) { return false; }
			if ( ResultTime == 0 ) { return false; }

			// The window excludes EndTime and includes ResultTime, e.g. End 1000 and Result 1600
			// give true for current times 1001 through 1600.
			if ( UIUtil.UtcNowTime <= EndTime ) { return false; }
			return ( UIUtil.UtcNowTime <= ResultTime );
		}
	}

	public ChampionshipMatchStatus ShallowCopy()
	{
		// MemberwiseClone copies every property's backing field, and strings are shared by
		// reference.
		return (ChampionshipMatchStatus)this.MemberwiseClone();
	}
}
