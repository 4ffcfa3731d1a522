using System;
using UnityEngine;

public class GuildEventInfo
{
	/// <summary>
	/// ステータス.
	/// </summary>
	private enum EventStatus
	{
		/// <summary>
		/// 開催前マップ演出表示待ち.
		/// </summary>
		MapReleaseAnimation = 1<<0,
	}

	/// <summary>
	/// マップ全体表示するときの layout の違い.
	/// </summary>
	public enum ViewType
	{
		/// <summary>
		/// 一般向け（メガリスと一緒に表示する）.
		/// </summary>
		Normal = 1,

		/// <summary>
		/// 特殊な開催タイプで、メガリスとは別の満遍なく映る風景表示.
		/// </summary>
		Special = 2,
	}

	/// <summary>
	/// 開催内容と自分の解放状態を GuildEventState から見やすく整備したやつ.
	/// </summary>
	public GuildEventInfo(EventData.EVENT_TYPE eType, JSONObject json)
	{
		// With null JSON, every field keeps its default, EventType included, and no banner
		// download starts.
		if(json == null)
			return;
		
		EventType = eType;
		Status = json.GetInt("status", 0);
		CloseTime = json.GetInt("closeTime", 0);
		EndTime = json.GetInt("endTime", 0);
		StartTime = json.GetInt("startTime", 0);
		// AnnounceOffset defaults to DEFAULT_WAIT_TIME, 4 hours (14400 seconds) after EndTime.
		AnnounceOffset = json.GetInt("announceOffset", DEFAULT_WAIT_TIME);
		GuildEventKillerMonsters = json.GetIntArray("geKillerList");
		MapViewType = (ViewType)json.GetInt("mapViewType", (int)ViewType.Normal);
		// This runs last because the banner path and URL are looked up through EventType, which
		// must already be set.
		DownLoadBannerImage();
	}
	
	/// <summary>
	/// 4 h × 60 min × 60 s = 14400 seconds.
	/// </summary>
	const int DEFAULT_WAIT_TIME = 4 * 60 * 60;
	
	/// <summary>
	/// The type of the event
	/// </summary>
	public EventData.EVENT_TYPE EventType { get; private set; }

	/// <summary>
	/// New更新されたばかりか？.
	/// </summary>
	public bool IsNew { get { return (Status & (int)EventStatus.MapReleaseAnimation) > 0; } }

	/// <summary>
	/// New判定は無くしてやる.
	/// </summary>
	public void RemoveNew() { Status &= ~(int)EventStatus.MapReleaseAnimation; }

	/// <summary>
	/// 今、挑戦受付中か.
	/// </summary>
	public bool IsValid
	{
		get
		{
			// NowTime is truncated to int, so all times here are Unix seconds that fit in 32 bits.
			int unixTime = (int)masterDataManager.Instance.NowTime;
			// Entries are accepted strictly before CloseTime. IsFinished uses EndTime instead, a
			// separate field.
			return unixTime < this.CloseTime;
		}
	}
	
	/// <summary>
	/// 挑戦受付が終了したか.
	/// </summary>
	public bool IsFinished
	{
		get
		{
			int unixTime = (int)masterDataManager.Instance.NowTime;
			return unixTime >= EndTime;
		}
	}
	
	/// <summary>
	/// 挑戦受付が開始したか.
	/// </summary>
	public bool HasStarted
	{
		get
		{
			int unixTime = (int)masterDataManager.Instance.NowTime;
			return unixTime >= this.StartTime;
		}
	}

	/// <summary>
	/// Is th event result ready to show? Ends + some Time.
	/// </summary>
	public bool IsAnnouncement
	{
		get
		{
			int unixTime = (int)masterDataManager.Instance.NowTime;
            return unixTime >= FinishAnnounceTime;
        }
    }

	/// <summary>
	/// Retuns the UNIXTime of when the result of an event is shown.
	/// </summary>
	public int FinishAnnounceTime
	{
		get
		{
			// For example, EndTime 1000 with the default offset gives 1000 + 14400 = 15400.
			return this.EndTime + this.AnnounceOffset;
		}
	}

	/// <summary>
	/// Formatted version of the start time (from UnixTime)
	/// </summary>
	public string StartTimeFormatted
	{
		get
		{
			DateTime start = UIUtil.ConvertUnixTimeToLocalDateTime(StartTime);
			return UIUtil.Format(UIManager.LocalizeKey("GUILD_RAID_PRE_OPEN"), start, start);
		}
	}

	/// <summary>
	/// 更に各イベント内容に関する細かい情報.
	/// </summary>
	public T GetTopInfo<T>() { return topInfo is T ? (T)topInfo : default(T); }
	
	/// <summary>
	/// 保持したのだ 
	/// </summary>
	public void SetTopInfo<T>(T info) { topInfo=info; }
	
	object topInfo; // 保持したいクラスはここへ 

	
	/// <summary>
	/// ギルドレイドで参加するために必要な最低ランク
	/// </summary>
	public int RequiredRank
	{
		get
		{
			// The following getters re-read the event settings on every access. A missing event
			// item or a non-integer setting gives -1.
			EventListItem eventItem = masterDataManager.Instance.userEtcData.GetEventItemFromEventType(this.EventType);
			
			int requiredRank;
			if (eventItem != null && Int32.TryParse(eventItem.GetSetting("playableUserLevel", "-1"), out requiredRank))
				return requiredRank;
			else
				return -1;
		}
	}

	/// <summary>
	/// Exchangeは整数で帰ってくる。どのタイプなのかコードみないとわからん.
	/// </summary>
	public int ExchangeType
	{
		get
		{
			EventListItem eventItem = masterDataManager.Instance.userEtcData.GetEventItemFromEventType(this.EventType);
			
			int exchangeType;
			if (eventItem != null && Int32.TryParse(eventItem.GetSetting("exchangeType", "-1"), out exchangeType))
				return exchangeType;
			else
				return -1;
		}
	}
	
	/// <summary>
	/// もしイベントインフォの Id をチェックするやり方だったらこれで比較する.
	/// -1は「不明」です。
	/// </summary>
	public int InfoId
	{
		get
		{
			EventListItem eventItem = masterDataManager.Instance.userEtcData.GetEventItemFromEventType(this.EventType);
			
			int infoId;
			if (eventItem != null && Int32.TryParse(eventItem.GetSetting("infoId", "-1"), out infoId))
				return infoId;
			else
				return -1;
		}
	}
	
	/// <summary>
	/// 復活する場所を特定化するために使うかもしれない.
	/// </summary>
	public int WorldPositionId
	{
		get
		{
			EventListItem eventItem = masterDataManager.Instance.userEtcData.GetEventItemFromEventType(this.EventType);
			
			int worldPositionId;
			if (eventItem != null && Int32.TryParse(eventItem.GetSetting("worldPositionId", "-1"), out worldPositionId))
				return worldPositionId;
			else
				return -1;
		}
	}
	
	/// <summary>
	/// Name for the event to visualize in the UI
	/// </summary>
	public string EventName
	{
		get
		{
			EventListItem eventItem = masterDataManager.Instance.userEtcData.GetEventItemFromEventType(this.EventType);
			
			// A null return means no event item matches EventType.
			if (eventItem != null)
				return eventItem.GetSetting("eventName");
			else
				return null;
		}
	}

	/// バナー素材未定なら使ってくれるな
	public string BannerImagePath
	{
		get
		{
			EventListItem eventItem = masterDataManager.Instance.userEtcData.GetEventItemFromEventType(this.EventType);
			
			if (eventItem != null)
				return eventItem.GetSetting("bannerPath");
			else
				return null;
		}
	}
	/// バナー素材のダウンロード先
	public string BannerAccessURL
	{
		get
		{
			EventListItem eventItem = masterDataManager.Instance.userEtcData.GetEventItemFromEventType(this.EventType);
			
			if (eventItem != null)
				return eventItem.GetSetting("bannerUrl");
			else
				return null;
		}
	}
	/// <summary>
	/// バナーのダウンロードが完了したか.
	/// </summary>
	public bool BannerDownloadFinished {get; set;}
	
	#region private
	/// <summary>
	/// フラグで、拡張の余地を残す.
	/// </summary>
	int Status { get; set; }

	/// <summary>
	/// 挑戦受付終了.
	/// </summary>
	public int CloseTime{ get; private set; }
	
	/// <summary>
	/// 挑戦終了.
	/// </summary>
	public int EndTime{ get; private set; }

	/// <summary>
	/// 挑戦終了Date 正式は必須ではないのだ.
	/// </summary>
	public DateTime EndTimeDate{
		get{
			DateTime endtime = UIUtil.ConvertUnixTimeToUtcDateTime(this.EndTime);
			return endtime;
		}
	}
	
	/// <summary>
	/// 挑戦開始.
	/// </summary>
	public int StartTime{ get; private set; }

	/// <summary>
	/// 最終的な結果発表の時刻のオフセット.
	/// </summary>
	public int AnnounceOffset{ get; private set; }
	#endregion

	public void DownLoadBannerImage()
	{
		// Both the banner path and URL are required. Otherwise BannerDownloadFinished is left at
		// its prior value.
		if(string.IsNullOrEmpty(BannerImagePath) || string.IsNullOrEmpty(BannerAccessURL))
			return;
		
		// The flag is reset before starting, so a repeated call reports unfinished until the new
		// download's callback fires.
		BannerDownloadFinished = false;
		
		//拡張子を外して、末尾から開催タイプを付けくわえたunique名称とする リソースサーバの過去の配信物は資源をいじれないので
		string filename = System.IO.Path.GetFileNameWithoutExtension(this.BannerImagePath) + (int)this.EventType;
		// download and set image
		DownloadManager.Instance.StartDownloadRawImage (this.BannerImagePath, this.BannerAccessURL, filename
		                                                ,()=>{
			// This is set only from the completion callback, so it stays false if that callback
			// never runs.
			BannerDownloadFinished = true;
		});
	}
	
	
	/// <summary>
	/// Returns array of monsters that can aid killing guild raid monsters
	/// </summary>
	public int[] GuildEventKillerMonsters { get; private set; }
	
	/// <summary>
	/// Determines if user has any of the guild event killer monsters
	/// </summary>
	/// <value><c>true</c> if user has at least one of the guild event killer monsters; otherwise, <c>false</c>.</value>
	public bool HasGuildEventKillerMonster
	{
		get
		{
			if (this.GuildEventKillerMonsters == null)
				return false;
			
			bool result = false;
			
			for (int k=0; k < this.GuildEventKillerMonsters.Length; ++k)
			{
				// getMonsterByCategory is queried with each entry of geKillerList. The first match
				// ends the search.
				userMonsterData monster = masterDataManager.Instance.userMonster.getMonsterByCategory(this.GuildEventKillerMonsters[k]);
				if (monster != null)
				{
					result = true;
					break;
				}
			}
			
			return result;
		}
	}
	
	public ViewType MapViewType { get; private set; }
}
