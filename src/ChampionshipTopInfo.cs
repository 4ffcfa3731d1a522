/*
 * Turns one championship top-screen JSON response into a graph of objects. The constructor reads
 * the top-level fields, then passes the same root JSON to each nested type. Each nested type picks
 * out its own sub-object ("weekData", "monthlyData", "userInfo", "leagueBoxInfo" and so on) and
 * keeps type defaults when that sub-object is missing. Week and month data share the IRoundData
 * interface, so callers can treat either round kind alike. The league box is the only part with
 * state: its WaitTime getter can advance BoxState, and IsChangedStatus reports that change once.
 */
using System.Collections.Generic;

public class ChampionshipTopInfo
{
	public ChampionshipTopInfo(JSONObject json)
	{
		// A null response returns before any nested object is built, so RoundCondition, WeekData,
		// MonthData, UserInfo, BoxInfo, RecentData and ForceOpenUrlList all stay null and callers
		// must check for that.
		if (json == null)
		{
			return;
		}

		this.IsDisplaySlide = json.GetInt("isDisplaySeedScreen", 0) > 0;
		this.LeagueText = json.GetString("leagueText", string.Empty);
		this.TimeText = json.GetString("timeText", string.Empty);
		this.LeagueTarget = json.GetString("leagueTarget", string.Empty);
		// Kept as the raw int flag, unlike the neighbouring flags, which are turned into bools
		// with "> 0".
		this.IsShowRanking = json.GetInt("showRankingFlg", 0);
		this.IsBlockReady = json.GetInt("blockReadyFlg", 0) > 0;
		// When "historyPeriod" is absent, the localized PVP_HISTORY_LOG text is used instead.
		this.HistoryPeriod = json.GetString("historyPeriod", UIManager.LocalizeKey("PVP_HISTORY_LOG", null));
		this.SeasonalId = json.GetInt("seasonalId", 0);
		// This is a provisional value; the block below overwrites it when "nextRoundData" holds at
		// least one match.
		this.NextStartTime = json.GetInt("nextStartUxTime", 0);

		// Create values of championship round.
		this.RoundCondition = new ChampionshipRoundCondition(json);

		// Create values of host this week.
		this.WeekData = new ChampionshipWeekData(json);

		// Create values of host monthly.
		this.MonthData = new ChampionshipMonthData(json);

		// Create values of the information about the last game.
		this.UserInfo = new ChampionshipUserInfo(json);

		// Create values of the information about the league box.
		this.BoxInfo = new ChampionshipLeagueBoxInfo(json);

		var nextRoundData = json.GetJSONObject("nextRoundData");
		// An empty "nextRoundData" object is skipped, so NextStartTime keeps the "nextStartUxTime"
		// value.
		if (nextRoundData != null && !nextRoundData.IsEmpty)
		{
			var scheduleData = new ChampionshipScheduleRecord(nextRoundData);
			if (scheduleData.MatchInfoList != null && scheduleData.MatchInfoList.Count > 0)
			{
				var match = scheduleData.MatchInfoList[0];
				// Only the first match in the list is used: with matches listed as starting at
				// 1000 and then 2000, NextStartTime becomes 1000 whatever the top-level field
				// said.
				this.NextStartTime = match.StartTime;
			}
		}

		// Last round information
		this.RecentData = new ChampionshipRecentData(json);

		// ResultOtherUserInfo stays null unless the field exists, so callers must null-check it.
		// The veteran and rookie winner infos below follow the same rule for their own keys.
		if (json.HasField("otherUserInfo"))
		{
			this.ResultOtherUserInfo = new ChampionshipResultOtherUserInfo(json);
		}

		var veteranFinalInfo = json.GetJSONObject("veteranFinalInfo");
		if (veteranFinalInfo != null)
		{
			this.VeteranFinalWinnerInfo = new ChampionshipFinalWinnerInfo(veteranFinalInfo);
		}

		var rookieFinalInfo = json.GetJSONObject("rookieFinalInfo");
		if (rookieFinalInfo != null)
		{
			this.RookieFinalWinnerInfo = new ChampionshipFinalWinnerInfo(rookieFinalInfo);
		}

		// 強制ポップアップ用URLリストを生成する
		// この値により、トップ画面へ遷移したタイミングで強制ポップアップを行う
		this.ForceOpenUrlList = new List<List<string>>();
		// Once the root is non-null, ForceOpenUrlList is a non-null list even when
		// "forcePopUrlList" is missing or empty.
		var forcePopUrlList = json.GetJSONObject("forcePopUrlList");
		if (forcePopUrlList != null &&
			!forcePopUrlList.IsEmpty)
		{
			// Each entry needs at least two child values; null, empty or shorter entries are
			// skipped without error, and values past the second are ignored, so ["a","b","c"]
			// yields the pair ["a","b"].
			foreach(var forcePopJson in forcePopUrlList.list)
			{
				if (forcePopJson == null)
				{
					continue;
				}

				if (forcePopJson.IsEmpty)
				{
					continue;
				}

				if (forcePopJson.list == null)
				{
					continue;
				}

				if (forcePopJson.list.Count < 2)
				{
					continue;
				}

				// Each pair is stored as a two-string list in source order; what each position
				// means is left to the code that reads ForceOpenUrlList.
				var url = new List<string>()
				{
					forcePopJson.list[0].GetString(),
					forcePopJson.list[1].GetString()
				};

				this.ForceOpenUrlList.Add(url);
			}
		}
	}

	public bool IsDisplaySlide { get; private set; }
	public string LeagueText { get; private set; }
	public string TimeText { get; private set; }
	public string LeagueTarget { get; private set; }
	public int IsShowRanking { get; private set; }
	public bool IsBlockReady { get; private set; }
	public string HistoryPeriod { get; private set; }
	public int SeasonalId { get; private set; }
	public ChampionshipRoundCondition RoundCondition { get; set; }
	public ChampionshipWeekData WeekData { get; set; }
	public ChampionshipMonthData MonthData { get; set; }
	public ChampionshipUserInfo UserInfo { get; set; }
	public int NextStartTime { get; set; }
	public ChampionshipRecentData RecentData { get; private set; }
	public ChampionshipResultOtherUserInfo ResultOtherUserInfo { get; private set; }
	public ChampionshipLeagueBoxInfo BoxInfo { get; private set; }
	public ChampionshipFinalWinnerInfo VeteranFinalWinnerInfo { get; private set; }
	public ChampionshipFinalWinnerInfo RookieFinalWinnerInfo { get; private set; }
	public List<List<string>> ForceOpenUrlList { get; private set; }		// 強制ポップアップ用URLリスト。URLが渡され、トップ画面へ遷移したタイミングで強制ポップアップする

	public double WaitTime
	{
		get
		{
			// Recomputed on every read from NextStartTime, so it follows the clock and any later
			// assignment to NextStartTime.
			return UIUtil.CalcRemainingSec(this.NextStartTime);
		}
	}

	/// <summary>
	/// Holds per-round thresholds from "roundConditionList". Child "1" fills the semifinal arrays
	/// and child "2" the final arrays; inside each, key "1" gives the clear user counts and key "2"
	/// the cut back lines.
	/// </summary>
	public class ChampionshipRoundCondition
	{
		public ChampionshipRoundCondition(JSONObject json)
		{
			if (json == null)
			{
				return;
			}

			var conditionList = json.GetJSONObject("roundConditionList");
			// A missing list or a missing round leaves the matching arrays null, not empty.
			if (conditionList == null)
			{
				return;
			}

			var semifinalJson = conditionList.GetJSONObject("1");
			if (semifinalJson != null)
			{
				this.SemifinalClearUserCount = semifinalJson.GetIntArray("1");
				this.SemifinalCutBackLine = semifinalJson.GetIntArray("2");
			}

			var finalJson = conditionList.GetJSONObject("2");
			if (finalJson != null)
			{
				this.FinalClearUserCount = finalJson.GetIntArray("1");
				this.FinalCutBackLine = finalJson.GetIntArray("2");
			}
		}

		public int[] SemifinalClearUserCount { get; set; }
		public int[] SemifinalCutBackLine { get; set; }
		public int[] FinalClearUserCount { get; set; }
		public int[] FinalCutBackLine { get; set; }
	}

	/// <summary>
	/// Weekly round status read from "weekData". When that object is absent, every member keeps its
	/// type default, including DefaultPoint at 0 rather than the parser's fallback of 10.
	/// </summary>
	public class ChampionshipWeekData : IRoundData
	{
		/// <summary>
		/// Maps a schedule Attribute value to a seed item id; attribute 6 and any value outside 1–7
		/// have no entry.
		/// </summary>
		private static readonly Dictionary<int, int> SeedItemIdDic = new Dictionary<int, int>()
		{
			{	1	,	30	},	// 火
			{	2	,	31	},	// 水
			{	3	,	32	},	// 風
			{	4	,	33	},	// 雷
			{	5	,	34	},	// 地
			{	7	,	64	},	// 無
		};

		public ChampionshipWeekData(JSONObject json)
		{
			if (json == null)
			{
				return;
			}

			var jsonData = json.GetJSONObject("weekData");
			if (jsonData == null)
			{
				return;
			}

			this.TotalEntryCount = jsonData.GetInt("totalEntryCnt", 0);
			this.TotalBattleCount = jsonData.GetInt("totalBattleCnt", 0);
			this.TotalWinPoint = jsonData.GetInt("totalWinPt", 0);
			this.QualifyingTopCount = jsonData.GetInt("qualifyingTopCnt", 0);
			this.SeedNum = jsonData.GetInt("seedNum", 0);
			this.RemainNeedWinCount = jsonData.GetInt("remainNeedWinCnt", 0);
			this.NextDate = jsonData.GetString("nextDate", string.Empty);
			this.NextRoundIndex = jsonData.GetInt("nextRoundIdx", 0);
			// The fallback of 10 applies only when "weekData" exists but has no "defaultPt".
			this.DefaultPoint = jsonData.GetInt("defaultPt", 10);
			var nextJson = jsonData.GetJSONObject("nextRoundData");
			if (nextJson != null &&
				!nextJson.IsEmpty)
			{
				this.NextSchedule = new ChampionshipScheduleRecord(nextJson);
				// NextMatch is the first match of the next round; it stays null when the match
				// list is missing or empty.
				if (this.NextSchedule.MatchInfoList != null && this.NextSchedule.MatchInfoList.Count > 0)
				{
					this.NextMatch = this.NextSchedule.MatchInfoList[0];
				}
			}
		}

		public int TotalEntryCount { get; private set; }		// 総エントリー数
		public int TotalBattleCount { get; private set; }		// 総対戦数
		public int TotalWinPoint { get; private set; }			// 総獲得勝ち点
		public int QualifyingTopCount { get; private set; }		// 予選Top8回数
		/// <summary>
		/// Week rounds fill IRoundData.PremiseWinCount with the qualifying top count, while the
		/// monthly class uses its semifinal win count.
		/// </summary>
		public int PremiseWinCount { get { return this.QualifyingTopCount; } }
		public int SeedNum { get; private set; }				// シード権
		public int RemainNeedWinCount { get; private set; }		// 次の棋武侍大会参戦に必要な勝ち数
		public string NextDate { get; private set; }			// 次回開催日
		public int NextRoundIndex { get; private set; }			// 次回のラウンドIndex
		public ChampionshipScheduleRecord NextSchedule { get; set; }
		public ChampionshipMatchInfo NextMatch { get; set; }
		public int DefaultPoint { get; set; }								// 通常対戦の場合の予想連勝数
		/// <summary>
		/// Looks up NextSchedule.Attribute in SeedItemIdDic and falls back to 30 when there is no
		/// next schedule or the attribute is unmapped; for example, attribute 4 gives 33 and
		/// attribute 6 gives 30.
		/// </summary>
		public int SeedItemId
		{
			get
			{
				if (this.NextSchedule == null)
				{
					return 30; // 火
				}

				if (ChampionshipTopInfo.ChampionshipWeekData.SeedItemIdDic == null)
				{
					return 30; // 火
				}

				if (!ChampionshipTopInfo.ChampionshipWeekData.SeedItemIdDic.ContainsKey(this.NextSchedule.Attribute))
				{
					return 30; // 火
				}

				return ChampionshipTopInfo.ChampionshipWeekData.SeedItemIdDic[this.NextSchedule.Attribute];
			}
		}
	}

	/// <summary>
	/// Same parsing shape as ChampionshipWeekData but read from "monthlyData", with semifinal
	/// counters in place of entry and battle totals.
	/// </summary>
	public class ChampionshipMonthData : IRoundData
	{
		public ChampionshipMonthData(JSONObject json)
		{
			if (json == null)
			{
				return;
			}

			var jsonData = json.GetJSONObject("monthlyData");
			if (jsonData == null)
			{
				return;
			}

			this.QualifyingTopCount = jsonData.GetInt("qualifyingTopCnt", 0);
			this.SemifinalTopCount = jsonData.GetInt("semiFinalTopCnt", 0);
			this.SemifinalWinCount = jsonData.GetInt("semiFinalWinCnt", 0);
			this.SeedNum = jsonData.GetInt("seedNum", 0);
			this.RemainNeedWinCount = jsonData.GetInt("remainNeedWinCnt", 0);
			this.NextDate = jsonData.GetString("nextDate", string.Empty);
			this.NextRoundIndex = jsonData.GetInt("nextRoundIdx", 0);
			this.DefaultPoint = jsonData.GetInt("defaultPt", 10);
			var nextJson = jsonData.GetJSONObject("nextRoundData");
			if (nextJson != null &&
				!nextJson.IsEmpty)
			{
				this.NextSchedule = new ChampionshipScheduleRecord(nextJson);
				if (this.NextSchedule.MatchInfoList != null && this.NextSchedule.MatchInfoList.Count > 0)
				{
					this.NextMatch = this.NextSchedule.MatchInfoList[0];
				}
			}
		}

		public int QualifyingTopCount { get; private set; }		// 予選Top8回数
		public int SemifinalTopCount { get; private set; }		// 準決勝Top4回数
		public int SemifinalWinCount { get; private set; }		// 準決勝Top2回数
		/// <summary>
		/// Monthly rounds report the semifinal win count through IRoundData.PremiseWinCount.
		/// </summary>
		public int PremiseWinCount { get { return this.SemifinalWinCount; } }
		public int SeedNum { get; private set; }				// シード権
		public int RemainNeedWinCount { get; private set; }		// 次の棋武侍大会参戦に必要な勝ち数
		public string NextDate { get; private set; }			// 次回開催日
		public int NextRoundIndex { get; private set; }			// 次回のラウンドIndex
		public ChampionshipScheduleRecord NextSchedule { get; set; }
		public ChampionshipMatchInfo NextMatch { get; set; }
		public int DefaultPoint { get; set; }					// 通常対戦の場合の予想連勝数
		/// <summary>
		/// Returns 35 whether or not NextSchedule is set, unlike the weekly lookup.
		/// </summary>
		public int SeedItemId { get { return 35; } }	// 月予選・月準決seedItemは固定
	}

	public class ChampionshipUserInfo
	{
		public ChampionshipUserInfo(JSONObject json)
		{
			if (json == null)
			{
				return;
			}

			// Prefers "userInfo" and reads "championshipData" only when "userInfo" is absent.
			var jsonData = json.GetJSONObject("userInfo");
			if(jsonData == null){
				jsonData = json.GetJSONObject("championshipData");
			}
			if (jsonData == null)
			{
				return;
			}

			this.TotalEntryCount = jsonData.GetInt("totalEntryCnt", 0);
			this.TotalBattleCount = jsonData.GetInt("totalBattleCnt", 0);
			this.TotalWinPoint = jsonData.GetInt("totalWinPt", 0);
			this.AverageBetCoinNum = jsonData.GetFloat("avgBetCoin", 0);
			this.AverageGetCoinNum = jsonData.GetFloat("avgGetCoin", 0);
			// Each round record reads its own child key; a missing key still gives a non-null
			// record whose counters are all zero.
			this.Qualifying = new ChampionshipRoundData(jsonData, "qualifying");
			this.Semifinal = new ChampionshipRoundData(jsonData, "semiFinal");
			this.Final = new ChampionshipRoundData(jsonData, "final");
		}

		public int TotalEntryCount { get; private set; }		// 総エントリー数
		public int TotalBattleCount { get; private set; }		// 総対戦数
		public int TotalWinPoint { get; private set; }			// 総獲得勝ち点
		public float AverageBetCoinNum { get; private set; }		// 平均掛け金
		public float AverageGetCoinNum { get; private set; }		// 平均獲得金
		public ChampionshipRoundData Qualifying { get; private set; }
		public ChampionshipRoundData Semifinal { get; private set; }
		public ChampionshipRoundData Final { get; private set; }

		/// <summary>
		/// Per-round statistics under the key passed in; a null parent or a missing key leaves
		/// every value at zero.
		/// </summary>
		public class ChampionshipRoundData
		{
			public ChampionshipRoundData(JSONObject json, string key)
			{
				if (json == null)
				{
					return;
				}

				var jsonData = json.GetJSONObject(key);
				if (jsonData == null)
				{
					return;
				}

				this.WinCount = jsonData.GetInt("winCnt", 0);
				this.EntryCount = jsonData.GetInt("entryCnt", 0);
				this.TopCount = jsonData.GetInt("topCnt", 0);
				this.Top2Count = jsonData.GetInt("top2Cnt", 0);
				this.BestRank = jsonData.GetInt("bestRank", 0);
				this.AverageRank = jsonData.GetFloat("avgRank", 0);
				this.BestPt = jsonData.GetInt("bestPt", 0);
			}

			public int WinCount { get; private set; }		// 勝利数
			public int EntryCount { get; private set; }		// エントリー数
			public int TopCount { get; private set; }		// Topに入った回数
			public int Top2Count { get; private set; }		// Top２に入った回数
			public int BestRank { get; private set; }		// 今までの最高順位
			public float AverageRank { get; private set; }	// 今までの平均順位
			public int BestPt { get; private set; }			// 今までの最高獲得Pt
		}
	}

	/// <summary>
	/// Snapshot of the last round from "lastRoundData"; if that object is absent, GroupId,
	/// RoundName and RoundTitle stay null rather than taking the defaults below.
	/// </summary>
	public class ChampionshipRecentData
	{
		public ChampionshipRecentData(JSONObject json)
		{
			if (json == null)
			{
				return;
			}

			var jsonData = json.GetJSONObject("lastRoundData");
			if (jsonData == null)
			{
				return;
			}

			// GroupId defaults to the string "0" here, while the history detail parser defaults
			// its group id to an empty string.
			this.GroupId = jsonData.GetString("groupId", "0");
			this.RoundType = jsonData.GetInt("roundType", 0);
			this.RoundId = jsonData.GetInt("roundId", 0);
			this.RoundValue = jsonData.GetInt("value", 0);
			this.RoundName = jsonData.GetString("roundName", string.Empty);
			this.RoundTitle = jsonData.GetString("roundTitle", string.Empty);
			this.Ranking = jsonData.GetInt("rank", 0);
			this.BattleCount = jsonData.GetInt("battleCnt", 0);
			this.WinPoint = jsonData.GetInt("winPt", 0);
			this.WinCount = jsonData.GetInt("winCnt", 0);
			this.LoseCount = jsonData.GetInt("loseCnt", 0);
			this.StartTime = jsonData.GetInt("startUxTime", 0);
			this.EndTime = jsonData.GetInt("endUxTime", 0);
			this.CrushNum = jsonData.GetInt("knockDownNum", 0);
		}

		public string GroupId { get; private set; }
		public int RoundType { get; private set; }
		public int RoundId { get; private set; }
		public int RoundValue { get; private set; }
		public string RoundName { get; private set; }
		public string RoundTitle { get; private set; }
		public int Ranking { get; private set; }
		public int BattleCount { get; private set; }
		public int WinPoint { get; private set; }
		public int WinCount { get; private set; }
		public int LoseCount { get; private set; }
		public int StartTime { get; private set; }
		public int EndTime { get; private set; }
		public int CrushNum { get; private set; }
	}

	/// <summary>
	/// Built only when the root has "otherUserInfo"; Score comes from that object's "value" key.
	/// </summary>
	public class ChampionshipResultOtherUserInfo
	{
		public ChampionshipResultOtherUserInfo(JSONObject json)
		{
			if (json == null)
			{
				return;
			}

			var jsonData = json.GetJSONObject("otherUserInfo");
			if (jsonData == null)
			{
				return;
			}

			this.UserId = jsonData.GetInt("userId", 0);
			this.Rank = jsonData.GetInt("rank", 0);
			this.NickName = jsonData.GetString("nickName", string.Empty);
			this.TitleId = jsonData.GetInt("titleId", 0);
			this.FrameId = jsonData.GetInt("frameId", 0);
			this.Score = jsonData.GetInt("value", 0);
			// Passes the "monsterIcon" sub-object as found, which may be null; monster is a public
			// field and can be written, unlike the properties.
			this.monster = new RankingUserMonsterDetail(jsonData.GetJSONObject("monsterIcon"));
		}

		public int UserId { get; private set; }
		public int Rank { get; private set; }
		public string NickName { get; private set; }
		public int TitleId { get; private set; }
		public int FrameId { get; private set; }
		public int Score { get; private set; }
		public RankingUserMonsterDetail monster;
	}

	/// <summary>
	/// League box state parsed from "leagueBoxInfo", plus a small state machine: WaitTime moves
	/// WAIT_TIME to WAIT_OPEN when the countdown runs out, and IsChangedStatus reports each change
	/// once.
	/// </summary>
	public class ChampionshipLeagueBoxInfo
	{
		public enum EBoxState
		{
			NONE = 0,
			WAIT_OPEN = 1,
			WAIT_TIME = 2,
		};
		private EBoxState m_BeforeBoxState;
		private bool m_CanDisplay;
		private bool m_isFinished;

		public ChampionshipLeagueBoxInfo(JSONObject json)
		{
			// CanDisplay turns true only at the end of a full parse, so a missing "leagueBoxInfo"
			// keeps the box hidden.
			m_CanDisplay = false;

			if (json == null)
			{
				return;
			}

			var jsonData = json.GetJSONObject("leagueBoxInfo");
			if (jsonData == null)
			{
				return;
			}

			// DevideFormat is set only when "leagueBoxInfo" exists; otherwise it stays null.
			this.DevideFormat = UIManager.LocalizeKey("DEVIDE_2_VALUES", null);
			m_isFinished = false;

			int iBoxState = jsonData.GetInt("state", 0);
			this.BoxState = EBoxState.NONE;
			// The previous state starts at NONE before mapping, so a box that arrives in WAIT_OPEN
			// or WAIT_TIME makes the first IsChangedStatus call return true.
			m_BeforeBoxState = this.BoxState;

			// Maps the raw int onto a declared enum value: 2 selects WAIT_TIME, while an unknown
			// code such as 5 leaves BoxState at NONE.
			foreach (EBoxState e in System.Enum.GetValues(typeof(EBoxState)))
			{
				if ((int)e == iBoxState)
				{
					this.BoxState = e;
				}
			}

			this.AlreadyInNum = jsonData.GetInt("alreadyNum", 0);
			this.NeedOpenNum = jsonData.GetInt("openBoxNum", 0);
			// Treated as an absolute time, because WaitTime subtracts the current UTC time from
			// it.
			this.NeedOpenSec = jsonData.GetDouble("openSec", 0);
			
			this.GetArtifactNum = jsonData.GetInt("getArtifactNum", 0);
			this.AddArtifactNumByClassUp = jsonData.GetInt("addArtifactClassUp", 0);

			m_CanDisplay = true;
		}

		public int AlreadyInNum { get; private set; }
		public int NeedOpenNum { get; private set; }
		public double NeedOpenSec { get; private set; }
		public EBoxState BoxState { get; private set; }
		public int GetArtifactNum { get; private set; }
		public int AddArtifactNumByClassUp { get; private set; }
		public bool CanDisplay
		{
			get { return m_CanDisplay; }
		}
		/// <summary>
		/// Reset to false on parse; nothing in this class sets it to true, so callers own this
		/// flag.
		/// </summary>
		public bool IsFinishedSetUp
		{
			get { return m_isFinished; }
			set { m_isFinished = value; }
		}
		public string DevideFormat { get; private set; }

		/// <summary>
		/// Remaining seconds until the box can open: 0 once WAIT_OPEN, otherwise NeedOpenSec minus
		/// now, which may be negative in the NONE state. Reading it can change BoxState.
		/// </summary>
		public double WaitTime
		{
			get
			{
				if (this.BoxState == EBoxState.WAIT_OPEN)
				{
					return 0;
				}

				double result = this.NeedOpenSec - UIUtil.UtcNowTimeDouble;

				// 開けられる状態に変更するタイミングで-になる
				if (this.BoxState == EBoxState.WAIT_TIME && result < 0)
				{
					// Records WAIT_TIME as the prior state before switching, so the next
					// IsChangedStatus returns true once. For example, NeedOpenSec 100 read at time
					// 105 returns 0 and flips the state.
					m_BeforeBoxState = this.BoxState;
					this.BoxState = EBoxState.WAIT_OPEN;

					result = 0;
				}

				return result;
			}
		}

		/// <summary>
		/// Returns true when BoxState differs from the last acknowledged state and then
		/// acknowledges it, so a second call with no new change returns false.
		/// </summary>
		public bool IsChangedStatus()
		{
			var result = (this.BoxState != m_BeforeBoxState);
			if (result)
			{
				m_BeforeBoxState = this.BoxState;
			}

			return result;
		}
	}
	/// <summary>
	/// Common read surface for ChampionshipWeekData and ChampionshipMonthData; NextMatch is its
	/// only settable member.
	/// </summary>
	public interface IRoundData
	{
		int PremiseWinCount { get; }
		int SeedNum { get; }
		int RemainNeedWinCount { get; }
		string NextDate { get; }
		int NextRoundIndex { get; }
		ChampionshipMatchInfo NextMatch { get; set; }
		int SeedItemId { get; }
		int DefaultPoint { get; }
	}
}
