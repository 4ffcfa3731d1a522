using System.Collections.Generic;

public class GuildEventInfo_Raid 
{
	/// <summary>
	/// Which Grade this object is in.
	/// </summary>
	public enum GuildRaidGrade
	{
		/// <summary>
		/// 0:デフォルト(意味無し).
		/// </summary>
		ZERO = 0,
		
		/// <summary>
		/// 低難易度.
		/// </summary>
		I = 1,
		
		/// <summary>
		/// 中難易度.
		/// </summary>
		II = 2,
		
		/// <summary>
		/// 高難易度.
		/// </summary>
		III = 3,
		
		/// <summary>
		/// 注意！「gClrCnt_totalで使われているので、勝手に順番を動かしてはいけません」.
		/// </summary>
		TOTAL,
		Invalid,
	}

	/// <summary>
	/// 挑戦の各Dayの管理が出来るようになる.
	/// </summary>
	/// <value>The daily info.</value>
	public List<RaidDailyInfo> DailyInfo { get; private set;}

	#region DailyAccess
	/// <summary>
	/// 開催中のデイリー情報.
	/// </summary>
	private RaidDailyInfo _openRaid;
	public RaidDailyInfo OpenRaid { get
		{
			if(DailyInfo == null)
				return null;
			// The first OPEN day found is cached until UpdateInfo clears _openRaid.
			if(_openRaid != null)
				return _openRaid;
			foreach(RaidDailyInfo daily in DailyInfo)
			{
				// Null entries are skipped here, but PreviousRaid iterates without that check.
				if(daily == null)
					continue;
				if(daily.Status == RaidDailyInfo.RaidStatus.OPEN)
				{
					_openRaid = daily;
					return daily;
				}
			}
			return null;
		}
	}
	
	/// <summary>
	/// 返す値が無い＝1日目確定や無施行ならnullで返してくれ.
	/// </summary>
	public RaidDailyInfo PreviousRaid { get {
			RaidDailyInfo open = OpenRaid;
			if(open == null)
				return null;
			// Day 1 has no previous day, so null is returned.
			int day = open.Day - 1;
			if(day <= 0)
				return null;
			foreach(RaidDailyInfo daily in DailyInfo)
			{
				if(daily.Day == day)
					return daily;
			}
			return null;
		}
	}

	/// <summary>
	/// 自貢献総集計値
	/// </summary>
	public int PersonalTotalDamage { get; private set; }
	/// <summary>
	/// 自討伐回数
	/// </summary>
	public int PersonalClearCount { get; private set; }
	/// <summary>
	/// ギルド討伐総数.
	/// </summary>
	public int GuildTotalClearCount { get; private set; }
	
	/// <summary>
	/// 討伐開始から終了までの長さ秒.
	/// </summary>
	public int RoundLength { get; private set; }

	/// <summary>
	/// 非開催だったらnullで返ってくるとする.
	/// </summary>
	public int? DailyResetTime { get; private set; }
		
	/// <summary>
	/// 1日の全ラウンドが終了してから、次のラウンドが開始するまでの時刻
	/// </summary> 
	public int? NextDailyStartTime { get; private set; }

	/// <summary>
	/// 開催中日付があるならそれまでの残り時間.
	/// </summary>
	public int RemainingDailyTime { get {
			// Returns 1 rather than 0 when there is no reset time, so DailyIsValid reads true in
			// that case.
			if(!DailyResetTime.HasValue)
				return 1;
			return DailyResetTime.Value - (int)masterDataManager.Instance.NowTime;
		}
	}

	/// <summary>
	/// 次のデイリー起動まで、の時間.
	/// </summary>
	public int TimeTillNextDailyStart { get {
			if(!NextDailyStartTime.HasValue)
				return 1;
			return NextDailyStartTime.Value - (int)masterDataManager.Instance.NowTime;
		}
	}
		
	/// <summary>
	/// RemainingTimeが数値的に計算できてるなら有効です
	/// </summary>
	public bool DailyIsValid { get { return RemainingDailyTime>0;}}

	public string RemainingDailyTimeFormatted
	{
		get {
			if(!DailyResetTime.HasValue)
				return string.Empty;
			
			// The remaining seconds are formatted as an epoch-based UTC date. The day count is
			// taken from the whole seconds, because the day-of-month starts at 1.
			System.DateTime date = UIUtil.ConvertUnixTimeToUtcDateTime(RemainingDailyTime);
			if(RemainingDailyTime >= 86400)
				return (RemainingDailyTime / 86400).ToString("00") + ":" + date.ToString("HH:mm:ss");
			else
				return date.ToString("HH:mm:ss");
		}
	}
	
	/// <summary>
	/// 次のデイリー起動までの時間、フォーマット済み版
	/// </summary>
	public string TimeTillNextDailyStartFormatted
	{
		get {
			if(!NextDailyStartTime.HasValue)
				return string.Empty;
			
			System.DateTime date = UIUtil.ConvertUnixTimeToUtcDateTime(TimeTillNextDailyStart);
			if(TimeTillNextDailyStart >= 86400)
				return (TimeTillNextDailyStart / 86400).ToString("00") + ":" + date.ToString("HH:mm:ss");
			else
				return date.ToString("HH:mm:ss");
		}
	}
	#endregion
	/// <summary>
	/// 個人順位までのポイントの差
	/// </summary>
	public int PersonalRankPointDifference { get; private set; }
	/// <summary>
	/// 個人ランク全体の順位
	/// </summary>
	public int PersonalRanking { get {
			RankingData relay = RankingManager.Instance.PersonalEventRankingData;
			// A rank of 0 or below means no ranking and is reported as -1.
			if(relay != null && relay.rank > 0)
				return relay.rank;
			return -1;
		}
	}
	/// <summary>
	/// 個人ランク、フォーマット済み版
	/// </summary>
	public string PersonalRankingFormatted
	{
		get
		{
			if(PersonalRanking > 0)
				return UIUtil.Format(UIManager.LocalizeKey("RANKING_UNIT"), PersonalRanking);
			else
				return UIManager.LocalizeKey("RANKING_OUT_OF_RANGE");
		}
	}
	
	#region 個人順位交換リスト
	/// <summary>
	/// 個人順位交換
	/// </summary>
	public EventCompletionRewardItem PersonalRankReward { get; private set; }
	/// <summary>
	/// 個人順位交換
	/// </summary>
	public EventCompletionRewardItem PersonalNextRankReward { get; private set; }
	/// <summary>
	/// 個人貢献度交換
	/// </summary>
	public EventCompletionRewardItem PersonalNextDamageReward { get; private set; }
	#endregion

	#region ...
	public GuildEventInfo_Raid(JSONObject json)
	{
		DailyInfo = new List<RaidDailyInfo>();
		// The cached OPEN day is dropped so OpenRaid rescans the new list.
		_openRaid = null; //!< コンテンツの運用中に設定変更があった場合に獲得している情報をクリアする.
		
		JSONObject eDailyInfo = json.GetJSONObject("dailyInfo");
		if(eDailyInfo != null && !eDailyInfo.IsEmpty)
		{
			for(int i=0; i<eDailyInfo.Count; ++i)
			{
				DailyInfo.Add(new RaidDailyInfo(eDailyInfo[i], this));
			}
		}

		// This runs after DailyInfo is filled. UpdateInfo clears _openRaid again and pushes the
		// personal ranking entry.
		UpdateInfo(json);
	}
	
	/// <summary>
	/// Daily情報のみを部分的に更新したいイベントがあったら、更新処理を行いますよ～.
	/// </summary>
	/// <param name="dailyJson">Daily info.</param>
	public void UpdateDailyInfo(JSONObject dailyJson)
	{
		UpdateInfo(dailyJson);

		JSONObject eDailyInfo = dailyJson.GetJSONObject("dailyInfo");
		if(eDailyInfo != null && !eDailyInfo.IsEmpty)
		{
			for(int i=0; i<eDailyInfo.Count; ++i)
			{
				if(eDailyInfo[i] == null)
					continue;
				RaidDailyInfo raid = new RaidDailyInfo(eDailyInfo[i], this);
				// Only days already in DailyInfo are replaced, matched by Day. New days are never
				// appended, and duplicates replace the first match only.
				for(int j=0; j<DailyInfo.Count; ++j)
				{
					if(raid.Day == DailyInfo[j].Day)
					{
						DailyInfo[j] = raid;
						break;
					}
				}
			}
        }
	}

	// actual info update
	private void UpdateInfo(JSONObject json)
	{
		_openRaid = null;
		
		PersonalTotalDamage		= json.GetInt("pDmgCnt", 0);
		PersonalClearCount		= json.GetInt("pClrCnt", 0);
		GuildTotalClearCount	= json.GetInt("gClrCnt", 0);
		
		// A missing "resetTime" means no day is open, and DailyResetTime becomes null instead of
		// 0.
		if(json.HasField("resetTime"))
			DailyResetTime	= json.GetInt("resetTime", 0);
		else
			DailyResetTime = null;
		
		if(json.HasField("nextStartTime"))
			NextDailyStartTime	= json.GetInt("nextStartTime", 0);
		else
			NextDailyStartTime = null;
		
		// A missing "roundLength" becomes 1800 seconds (30 minutes).
		RoundLength					= json.GetInt("roundLength", 1800); // default to 30 minutes, if something went wrong
		
		PersonalRankPointDifference	= json.GetInt("pRankingDiff", 0);
		
		int rank					= json.GetInt("pRanking", 0);
		//自分自身のランキング情報を更新する
		RankingData	pRankingData = new RankingData(rank, masterDataManager.Instance.userDataInfo.UserId
		                                                     ,masterDataManager.Instance.userDataInfo.FrameId
		                                                     ,masterDataManager.Instance.userDataInfo.TitleId
		                                                     ,this.PersonalTotalDamage
		                                                     ,masterDataManager.Instance.userDataInfo.ClassId
		                                                     ,null
		                                                     ,masterDataManager.Instance.userDataInfo.Name
		                                                     ,null
		                                                     ,null
		                                                     ,masterDataManager.Instance.userDataInfo.LeaderMonster);
		// Every update overwrites the shared personal ranking data, so PersonalRanking reflects
		// the latest "pRanking" sent.
		RankingManager.Instance.UpdatePersonalEventData(pRankingData);
		
		PersonalRankReward			= new EventCompletionRewardItem(1, json.GetJSONObject("pRankReward"), null);
		PersonalNextRankReward		= new EventCompletionRewardItem(2, json.GetJSONObject("pNextRankReward"), null);
		PersonalNextDamageReward	= new EventCompletionRewardItem(3, json.GetJSONObject("pPointReward"), null);
	}
	
	#region オプションを合成して実装できるあれこれ.
	/// <summary>
	/// オプション値から難易度を返す.
	/// </summary>
	/// <param name="option">Option.</param>
	public static GuildRaidGrade OptionToGrade(int option) {
		// The grade is bits 8–15. For example, option 0x0203 gives grade II and day 3.
		return (GuildRaidGrade)( (option & GuildEventInfo_Raid.GradeMask()) >> 8); // 上位バイト
	}

	/// <summary>
	/// オプション値から日付を返す.
	/// </summary>
	/// <param name="option">Option.</param>
	public static int OptionToDay(int option) {
		return (option & GuildEventInfo_Raid.DayMask());
	}

	/// <summary>
	/// 難易度と日付からオプション値を返す.
	/// </summary>
	/// <returns>The day option.</returns>
	/// <param name="grade">Grade.</param>
	/// <param name="day">Day.</param>
	public static int GradeDayToOption(GuildRaidGrade grade, int day)
	{
		// The day is masked to 8 bits, so day 256 becomes 0. The grade is not masked.
		return ConvertGrade (grade) | (day & GuildEventInfo_Raid.DayMask());
	}

	/// <summary>
	/// 難易度をオプション値に変換する.
	/// </summary>
	/// <returns>The to option.</returns>
	/// <param name="grade">Grade.</param>
	private static int ConvertGrade(GuildRaidGrade grade) {
		return ((int)grade << 8);
	}

	/// <summary>
	/// オプション値から難易度を抽出
	/// </summary>
	/// <returns>The mask.</returns>
	private static int GradeMask() {
		return 0xff00; //上位8bit
	}

	/// <summary>
	/// オプション値から日付を抽出
	/// </summary>
	/// <returns>The mask.</returns>
	private static int DayMask() {
		return 0x00ff; // 下位8bit
	}
	#endregion
	#endregion
}
