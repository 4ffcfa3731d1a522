using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドレイド日付情報
/// </summary>
public class RaidDailyInfo {
	/// <summary>
	/// Ids of the raid reward items.
	/// </summary>
	public enum EVENT_COMPLETION_REWARD_ITEM_TYPE
	{
		RANKING,
		DAMAGE,
		CLEAR,
	}

	
	/// <summary>
	/// raidstatus
	/// </summary>
	public enum RaidStatus {
		CLOSED	= 0,	//前日まで
		OPEN	= 1		//当日
	}

	/// <summary>
	/// Difficulty
	/// </summary>
	public enum Difficulty {
		EASY 	= 0,
		NORMAL 	= 1
	}
	
	/// <summary>
	/// ギルドレイド情報
	/// </summary>
	/// <value>The raid info.</value>
	public GuildEventInfo_Raid RaidInfo {
		get;
		private set;
	}
	
	/// <summary>
	/// 状態
	/// </summary>
	private RaidStatus _status;
	/// <summary>
	/// 状態
	/// </summary>
	public RaidStatus Status {
		get { return _status; }
		set { _status = value; }
	}
	
	#region マスターボス

	/// <summary>
	/// ギルドレイドボスの情報
	/// </summary>
	/// <value>The master boss data.</value>
	public List<RaidBossInfo> MasterBossData {
		get;
		private set;
	}
		
	/// <summary>
	/// ギルドレイドボスの情報取得
	/// </summary>
	/// <returns>ギルドレイドボスの情報</returns>
	/// <param name="diff">難易度</param>
	public RaidBossInfo GetMasterBossInfo(Difficulty diff) {
		// The enum value doubles as the index into MasterBossData, so EASY is the first stage in
		// the server's stageList and NORMAL the second.
		int index = (int)diff;
		if (MasterBossData != null &&
			index >= 0 && index < MasterBossData.Count) {
			return MasterBossData[index];
		}
		return null;
	}
	
	/// <summary>
	/// ギルドレイドボスの情報取得
	/// </summary>
	/// <returns>ギルドレイドボスの情報</returns>
	/// <param name="stageId">ステージID</param>
	public RaidBossInfo GetMasterBossInfo(int stageId) {
		if (MasterBossData == null) return null;
		for (int i=0; i<MasterBossData.Count; i++) {
			if (MasterBossData[i].StageId == stageId) return MasterBossData[i];
		}
		return null;
	}

	/// <summary>
	/// 現在の難易度を取得する
	/// </summary>
	/// <returns>難易度</returns>
	public Difficulty? GetActiveDifficulty() {
		// MasterBossData is always non-null after construction, so only the active boss needs a
		// null check.
		if (ActiveBossData == null) return null;
		// The list position found here is cast back to Difficulty, which relies on stageList being
		// ordered EASY then NORMAL.
		for (int i=0; i<MasterBossData.Count; i++) {
			if (MasterBossData[i].StageId == ActiveBossData.StageId) return (Difficulty)i;
		}
		return null;
	}

	#endregion

	#region 動的ボス
	
	/// <summary>
	/// ギルドレイドボスの動的情報
	/// </summary>
	/// <value>The active boss data.</value>
	public RaidBossInfo ActiveBossData {
		get;
		private set;
	}
	
	#endregion
	
	#region 日付情報
	
	/// <summary>
	/// 何日目か取得
	/// </summary>
	/// <value>The day.</value>
	public int Day {
		get;
		private set;
	}
	
	/// <summary>
	/// 開始時刻取得
	/// </summary>
	/// <value>The start time.</value>
	public int StartTime {
		get;
		private set;
	}
	
	/// <summary>
	/// 終了時刻取得
	/// </summary>
	/// <value>The finish time.</value>
	public int FinishTime {
		get;
		private set;
	}
	
	/// <summary>
	/// ランキング発表予定時刻取得
	/// </summary>
	/// <value>The announce time.</value>
	public int AnnounceTime {
		get {
			// Without a GUILD_RAID entry in the master data, the announcement falls at the finish
			// time itself.
			if (masterDataManager.Instance.worldQuestData.GuildEvents.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID)) {
				return FinishTime + masterDataManager.Instance.worldQuestData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID].AnnounceOffset;
			} else {
				return FinishTime;
			}
		}
	}
	
	#endregion
	
	#region 個人情報

	/// <summary>
	/// 個人挑戦回数を取得
	/// </summary>
	/// <value>The personal challenge count.</value>
	public int PersonalChallengeCount {
		get;
		private set;
	}
	
	/// <summary>
	/// 個人討伐数
	/// </summary>
	/// <value>The personal clear count.</value>
	public int PersonalClearCount {
		get;
		private set;
	}

	/// <summary>
	/// 個人総ダメージを取得
	/// </summary>
	/// <value>The personal total damage.</value>
	public int PersonalTotalDamage {
		get;
		private set;
	}

	#endregion

	#region ギルド情報

	/// <summary>
	/// MVPランキングリスト
	/// </summary>
	/// <value>The MVP ranking list.</value>
	public List<RankingData> GuildMvpList {
		get;
		private set;
	}

	/// <summary>
	/// 最速タイムとギルドランキング
	/// </summary>
	/// <value>The guild rank time difference.</value>
	public double GuildRankTimeDifference {
		get;
		private set;
	}

	/// <summary>
	/// ギルドのランキング取得（ない場合は -1）
	/// </summary>
	/// <value>The guild ranking.</value>
	public int GuildRanking {
		get {
			RankingData rd = GuildRankingData;
			// A rank of zero or less, including the dummy's rank when the server sent no gRanking,
			// counts as unranked and reads as -1.
			return rd != null && rd.rank > 0 ? rd.rank : -1;
		}
	}

	/// <summary>
	/// フォーマットされた順位
	/// </summary>
	/// <value>The guild ranking formatted.</value>
	public string GuildRankingFormatted {
		get {
			if (GuildRanking > 0) {
				return UIUtil.Format(UIManager.LocalizeKey("RANKING_UNIT"), GuildRanking);
			} else {
				return UIManager.LocalizeKey("RANKING_OUT_OF_RANGE");
			}
		}
	}
	
	/// <summary>
	/// ダミーランキングデータ
	/// </summary>
	private RankingData DummyRankingData;

	/// <summary>
	/// ギルドのランキング取得（ない場合はダミーを返却）
	/// </summary>
	/// <value>The guild ranking data.</value>
	public RankingData GuildRankingData {
		get { 
			// The lookup key combines grade and day, so each grade/day pair has its own self-rank
			// entry.
			RankingInfo info = RankingManager.Instance.GetGuildRankinginfo(GuildEventInfo_Raid.GradeDayToOption(GuildGrade, Day), RankingManager.ViewType.SELFRANK);
			// When the ranking manager has nothing for this key, the data built in the constructor
			// from the daily JSON is returned instead.
			if (info == null) return DummyRankingData;
			RankingData rd = info.GetSelfRankingData();
			return rd == null ? DummyRankingData : rd;
		}
	}
	
	/// <summary>
	/// ギルドのベストタイムの時間表現
	/// </summary>
	/// <value>The guild best time formatted.</value>
	public string GuildBestTimeFormatted {
		get {
			RankingData rd = GuildRankingData;
			if (rd != null && rd.rank > 0) {
				return rd.GetScore();
			} else {
				return UIManager.LocalizeKey("RAID_DEFAULT_TIME", "--:--.--");
			}
		}
	}
	
	/// <summary>
	/// ギルド討伐数
	/// </summary>
	/// <value>The guild clear count.</value>
	public int GuildClearCount {
		get;
		private set;
	}
	
	/// <summary>
	/// ギルドトータルダメージ
	/// </summary>
	/// <value>The guild total damage.</value>
	public int GuildTotalDamage {
		get;
		private set;
	}
	
	/// <summary>
	/// ギルドランク取得
	/// </summary>
	/// <value>The guild grade.</value>
	public GuildEventInfo_Raid.GuildRaidGrade GuildGrade {
		get;
		private set;
	}
	
	/// <summary>
	/// ボスのモンスターのID
	/// </summary>
	public int BossMonsterId {
		get {
			// Prefers the boss currently being fought, then the NORMAL stage, then EASY, so a boss
			// still shows before any round starts.
			RaidBossInfo info = ActiveBossData != null ? ActiveBossData : GetMasterBossInfo(Difficulty.NORMAL) != null ? GetMasterBossInfo(Difficulty.NORMAL) : GetMasterBossInfo(Difficulty.EASY);
			if (info != null) {
				WorldStageMasterData wmd = masterDataManager.Instance.getWorldStageMasterData(info.StageId);
				if (wmd != null) return wmd.bossMonsterID;
			}
			// Zero means no boss could be resolved from the stage list or the master data.
			return 0;
		}
	}

	/// <summary>
	/// ボスの依頼主のID
	/// </summary>
	public string BossUniqueId {
		get;
		private set;
	}

	#endregion

	#region 残り時間
	
	/// <summary>
	/// レイドの残り時間
	/// </summary>
	/// <value>The remaining daily time.</value>
	public double RemainingDailyTime {
		get {
			// Goes negative once the day has finished; callers clamp it where needed.
			double time = FinishTime - masterDataManager.Instance.NowTime;
			return time;
		}
	}
	
	/// <summary>
	/// ランキング発表までの残り時間
	/// </summary>
	/// <value>The remaining time till announce.</value>
	public double RemainingTimeTillAnnounce {
		get {
			double time = AnnounceTime - masterDataManager.Instance.NowTime;
			return time;
		}
	}
	
	/// <summary>
	/// 挑戦状態の残り時間を取得
	/// </summary>
	/// <value>The remaining active time.</value>
	public double RemainingActiveTime {
		get {
			if (ActiveBossData != null) {
				double time = ActiveBossData.RoundFinishTime - masterDataManager.Instance.NowTime;
				// Caps the figure at one round length, so a round finish time set further ahead
				// never shows more than a full round.
				if (time > RaidInfo.RoundLength) {
					time = RaidInfo.RoundLength;
				}
				return time;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// 挑戦状態の残り時間の時間表現取得
	/// </summary>
	/// <value>The remaining active time formatted.</value>
	public string RemainingActiveTimeFormatted {
		get {
			double time = RemainingActiveTime;
			// With no active round, shows a full round, or whatever is left of the day if that is
			// shorter.
			if (ActiveBossData == null) time = Mathf.Min(RaidInfo.RoundLength, RaidInfo.RemainingDailyTime);
			if (time <= 0) time = 0;
			DateTime dtm2 = UIUtil.ConvertUnixTimeToUtcDateTime(time);
			// Times of one hour or more get an hour field; e.g. 3725.5 s shows as 01:02:05.50 and
			// 125.5 s as 02:05.50.
			if (time >= 3600) {
				// "hh" is the 12-hour field, so a time of 12 hours or more wraps.
				return dtm2.ToString("hh:mm:ss.ff");
			} else {
				return dtm2.ToString("mm:ss.ff");
			}
		}
	}

	/// <summary>
	/// 挑戦状態の経過時間を取得
	/// </summary>
	/// <value>The active time.</value>
	public double ActiveTime {
		get {
			if (ActiveBossData != null) {
				double time = masterDataManager.Instance.NowTime - ActiveBossData.RoundStartTime;
				return time;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// 挑戦状態の経過時間の時間表現取得
	/// </summary>
	/// <value>The active time formatted.</value>
	public string ActiveTimeFormatted {
		get {
			double time = ActiveTime;
			// Clamps elapsed time to the round length; e.g. a round from 1000 to 1300 never shows
			// more than 05:00.00.
			int totalTime = ActiveBossData != null ? ActiveBossData.RoundFinishTime - ActiveBossData.RoundStartTime : 0;
			if (time > totalTime) time = totalTime;
			DateTime dtm2 = UIUtil.ConvertUnixTimeToUtcDateTime(time);
			if (time >= 3600) {
				return dtm2.ToString("hh:mm:ss.ff");
			} else {
				return dtm2.ToString("mm:ss.ff");
			}
		}
	}
	#endregion
	
	#region 報酬情報

	/// <summary>
	/// ランキング報酬取得
	/// </summary>
	/// <value>The ranking reward.</value>
	public EventCompletionRewardItem RankingRewardData {
		get;
		private set;
	}
	
	/// <summary>
	/// ダメージ報酬取得
	/// </summary>
	/// <value>The damage reward data.</value>
	public EventCompletionRewardItem DamageRewardData {
		get;
		private set;
	}
	
	/// <summary>
	/// 討伐報酬取得
	/// </summary>
	/// <value>The clear reward data.</value>
	public EventCompletionRewardItem ClearRewardData {
		get;
		private set;
	}
	
	/// <summary>
	/// ギルド順位報酬取得
	/// </summary>
	/// <value>The guild ranking reward.</value>
	public EventCompletionRewardItem GuildRankReward {
		get;
		private set;
	}
	
	/// <summary>
	/// ギルド次回順位報酬取得
	/// </summary>
	/// <value>The guild next ranking reward.</value>
	public EventCompletionRewardItem GuildNextRankReward {
		get;
		private set;
	}
	#endregion
	
	#region コンストラクタ
	
	public RaidDailyInfo(JSONObject json, GuildEventInfo_Raid raidInfo) {
		RaidInfo = raidInfo;

		Day = json.GetInt("day", 0);
		StartTime = json.GetInt("startTime", 0);
		FinishTime = json.GetInt("finishTime", 0);
		BossUniqueId = json.GetString("bossUniqueId", string.Empty);
		double gBestTime = json.GetDouble("gBestTime", 0);
		int gRanking = json.GetInt("gRanking", 0);
		GuildRankTimeDifference = json.GetDouble("gRankingDiff", 0);
		// A missing gClass defaults to grade value 1, not 0.
		GuildGrade = (GuildEventInfo_Raid.GuildRaidGrade)json.GetInt("gClass", 1);
		
		string timeF = null;
		// A best time of zero or less means no clear yet and shows the placeholder text.
		if (gBestTime <= 0) {
			timeF = UIManager.LocalizeKey("RAID_DEFAULT_TIME", "--:--.--");
		} else {
			DateTime dtm2 = UIUtil.ConvertUnixTimeToUtcDateTime(gBestTime);
			if (gBestTime >= 3600) {
				timeF = dtm2.ToString("hh:mm:ss.ff");
			} else {
				timeF = dtm2.ToString("mm:ss.ff");
			}
		}
		// Requires GetMyGuild() to return a guild; the player's own guild fills the placeholder
		// ranking row.
		GuildRankingData gRankingData = new GuildRankingData(gRanking, Singleton<GuildManager>.Instance.GetMyGuild().GuildId, Singleton<GuildManager>.Instance.GetMyGuild().GuildName, string.Empty, true, timeF, Day, Singleton<GuildManager>.Instance.GetMyGuild().LeaderMonster);
		DummyRankingData = gRankingData;
		
		GuildRankingInfo gNewRankInfo = new GuildRankingInfo();
		gNewRankInfo.viewType = RankingManager.ViewType.SELFRANK;
		gNewRankInfo.option = GuildEventInfo_Raid.GradeDayToOption(GuildGrade, Day);
		gNewRankInfo.RankingDataList.Add(gRankingData);
		// Seeds the ranking manager with this self-rank entry so GuildRankingData finds it before
		// any ranking fetch.
		RankingManager.Instance.AddGuildRankingInfo(gNewRankInfo);

		GuildClearCount = json.GetInt("gClrCnt", 0);
		GuildTotalDamage = json.GetInt("gDmgCnt", 0);
		PersonalClearCount = json.GetInt("pClrCnt", 0);
		PersonalTotalDamage = json.GetInt("pDmgCnt", 0);
		PersonalChallengeCount = json.GetInt("pChallengeCnt", 0);

		Status = (RaidStatus)json.GetInt("status", 0);
		
		JSONObject stageList = json.GetJSONObject("stageList");
		MasterBossData = new List<RaidBossInfo>();
		if (stageList != null && !stageList.IsNull) {
			for (int i=0; i<stageList.Count; i++) {
				RaidBossInfo info = new RaidBossInfo();
				// A fresh master boss starts at full HP, so both current and max come from
				// maxBossHp.
				info.CurrentHp = stageList[i].GetInt("maxBossHp", 0);
				info.MaxHp = stageList[i].GetInt("maxBossHp", 0);
				info.StageId = stageList[i].GetInt("stageId", 0);
				// -1 marks a life cost the server did not send.
				info.LifeCost = stageList[i].GetInt("life", -1);
				MasterBossData.Add(info);
			}
		}
		
		JSONObject bossInfo = json.GetJSONObject("gBossInfo");
		ActiveBossData = null;
		if (bossInfo != null && !bossInfo.IsNull) {
			ActiveBossData = new RaidBossInfo();
			ActiveBossData.StageId = bossInfo.GetInt("stageId", 0);
			ActiveBossData.CurrentHp = bossInfo.GetInt("bossHp", 0);
			ActiveBossData.RoundStartTime = bossInfo.GetInt("currentRndStart", 0);
			ActiveBossData.RoundFinishTime = bossInfo.GetInt("currentRndFinish", 0);
			// At least one challenger is always recorded, even if joinNum is 0 or negative.
			ActiveBossData.ChallengerCount = Mathf.Max(1, bossInfo.GetInt("joinNum", 1));
			// Must run after MasterBossData is filled, since max HP and life cost are copied from
			// the matching master stage.
			RaidBossInfo mInfo = GetMasterBossInfo(ActiveBossData.StageId);
			if (mInfo != null) {
				ActiveBossData.MaxHp = mInfo.MaxHp;
				ActiveBossData.LifeCost = mInfo.LifeCost;
			} else {
				// With no matching master stage, current HP stands in as max HP, so the boss
				// displays as full.
				ActiveBossData.MaxHp = ActiveBossData.CurrentHp;
				ActiveBossData.LifeCost = -1;
			}
		}
		
		GuildMvpList = new List<RankingData>();
		JSONObject teamRanking = json.GetJSONObject("teamRanking");
		// Here an empty object is skipped, unlike the IsNull checks used for the other lists.
		if (teamRanking != null && !teamRanking.IsEmpty) {
			for (int i=0; i<teamRanking.Count; i++) {
				GuildMvpList.Add(new RankingData(teamRanking[i]));
			}
		}

		RankingRewardData = new EventCompletionRewardItem((int)EVENT_COMPLETION_REWARD_ITEM_TYPE.RANKING, json.GetJSONObject("rankReward"));
		DamageRewardData = new EventCompletionRewardItem((int)EVENT_COMPLETION_REWARD_ITEM_TYPE.DAMAGE, json.GetJSONObject("dmgReward"));
		ClearRewardData = new EventCompletionRewardItem((int)EVENT_COMPLETION_REWARD_ITEM_TYPE.CLEAR, json.GetJSONObject("clrReward"));
		
		GuildRankReward = new EventCompletionRewardItem((int)EVENT_COMPLETION_REWARD_ITEM_TYPE.RANKING, json.GetJSONObject("gRankReward"));
		// The next-rank reward is built with the RANKING type, as for GuildRankReward.
		GuildNextRankReward = new EventCompletionRewardItem((int)EVENT_COMPLETION_REWARD_ITEM_TYPE.RANKING, json.GetJSONObject("gNextRankReward"));
	}
	#endregion
}
