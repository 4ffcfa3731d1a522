/*
 * Represents one treasure event built from server JSON: schedule, score and rank, push settings,
 * fever timing, banner images, and the event items available per dungeon and area. Construction
 * records a local Unix-seconds timestamp, and the remaining-time, validity and fever getters
 * measure elapsed time from it. IsClosed instead compares the server clock with eventCloseTime.
 * Server status bits drive the new-map, boss and priority flags, which RemoveNew and
 * RemoveBossAnimation clear locally. Banner downloads start during construction, and static
 * helpers load event item and mission icons from bundled resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class TreasureEventInfo
{
    /// <summary>
    /// Bit flags combined in StatusFlg; for example, a status of 0x05 sets IsNew and
    /// IsBossAnimation but not CanChallengeBoss.
    /// </summary>
    private enum EventStatus
    {
        MapReleaseAnimation = 0x01,     // マップ解放アニメーション
        CanChallengeBoss = 0x02,        // ボス挑戦可能
        BossReleaseAnimation = 0x04,    // ボス解放アニメーション
        EventListHighPriority = 0x08,   // イベント一覧画面で「New」表示＆画面先頭に表示のため、マップ解放演出時のイベント一覧画面の並びが他のイベントより優先されることになる。
    };

    /// <summary>
    /// Local Unix seconds at construction, used as the zero point for every elapsed-time
    /// calculation below.
    /// </summary>
    int creationTimeStamp;
	/// <summary>
	/// Selects which banner _SetBannerTexture applies; NONE and QUEST_CONFIRM apply nothing.
	/// </summary>
	public enum IMAGE_CATEGORY
	{
		NONE = 0,
		EVENT_TOP,
		QUEST_CONFIRM,
		WORLD_TOP,
	};

	/// <summary>
	/// スマートフォンのAssetからアイテム用イベントアイコンをロードする際のPath.
	/// </summary>
	private const string EVENT_ASSET_PATH = "Images/EventResources/";
	
	public TreasureEventInfo()
	{
        eventId = 0;
        eventType = 0;
        totalScore = 0;
        // Assigning rank builds a RankingData from masterDataManager's current user data, so even
        // this constructor reads that manager.
        rank = 0;
        eventTitle = string.Empty;
        description = string.Empty;
        eventStartTime = string.Empty;
        eventEndTime = string.Empty;
        feverRemainingSecond = 0;
        RemainingSecond = 0;
        informationId = 0;
        eventAreaId = 0;
        monsterId = 0;
        dropItemName = string.Empty;
        IsFever = false;
        PushId = 0;
        PushMessage = string.Empty;
        PushBaseSecond = 0;
        PushRecivedFlg = false;

        EventDungeonIds = new Dictionary<int, int[]>();
        EventAreaIds = new Dictionary<int, int[]>();
        EventTermInfoList = new List<TreasureEventTermInfo>();

        // Seconds since 1970-01-01 counted from local time rather than UTC; only differences
        // between two such values are used, so the offset cancels out.
        TimeSpan epochSpan = DateTime.Now - new DateTime(1970, 1, 1);
        creationTimeStamp = (int)epochSpan.TotalSeconds;
	}
	
	public TreasureEventInfo(JSONObject json)
	{
        eventId = 0;
        eventType = 0;
        totalScore = 0;
        rank = 0;
        eventTitle = string.Empty;
        description = string.Empty;
        eventStartTime = string.Empty;
        eventEndTime = string.Empty;
        feverRemainingSecond = 0;
        RemainingSecond = 0;
        informationId = 0;
        eventAreaId = 0;
        monsterId = 0;
        dropItemName = string.Empty;
        IsFever = false;
        PushId = 0;
        PushMessage = string.Empty;
        PushBaseSecond = 0;
        PushRecivedFlg = false;

        EventDungeonIds = new Dictionary<int, int[]>();
        EventAreaIds = new Dictionary<int, int[]>();
        EventTermInfoList = new List<TreasureEventTermInfo>();

        if (json != null)
        {
            eventId = json.GetInt("eventId", 0);
            StatusFlg = json.GetInt("status", 0);
			MapEffectLevel = json.GetInt("mapEffectLevel", 0);
			MapBannerText = json.GetString("mapBannerText", string.Empty);
            eventType = json.GetInt("eventType", 0);
            totalScore = json.GetInt("totalScore", 0);
            // totalScore is assigned first because the rank setter copies totalScore into the
            // cached RankingData.
            rank = json.GetInt("rank", 0);
            eventTitle = json.GetString("eventTitle", string.Empty);
            description = json.GetString("description", string.Empty);
            eventStartTime = json.GetString("eventStartTime", string.Empty);
            eventEndTime = json.GetString("eventEndTime", string.Empty);
            eventCloseTime = json.GetInt("eventCloseTime", 0);
            feverRemainingSecond = json.GetInt("feverRemainingSecond", 0);
            // Fever is on whenever the server sends a non-zero remaining fever time, including a
            // negative one.
            IsFever = feverRemainingSecond != 0 ? true : false;

            RemainingSecond = json.GetInt("remainingSecond", 0);
            informationId = json.GetInt("informationId", 0);
            eventAreaId = json.GetInt("areaId", 0);
            monsterId = json.GetInt("monsterId", 0);
            dropItemName = json.GetString("itemName", string.Empty);
            PushId = json.GetInt("pushId", 0);
            PushBaseSecond = json.GetInt("basePushSecond", 0);
            PushMessage = json.GetString("pushMessage", string.Empty);
            PushRecivedFlg = json.GetInt("pushRecivedFlg", 0) > 0;

            WorldPositionId = json.GetInt("worldPositionId", 0);
            RequiredRank = json.GetInt("playableUserLv", 0);
            ConfirmBannerId = json.GetInt("useConfirmBanner", 0);
            KeyItemId = json.GetInt("keyItemId", 0);
			MainMonsterCategory = json.GetInt("mMonsterCat", 0);
            UnitFormat = json.GetString("unit", string.Empty);

            // トップページにあるバナー画像.
            JSONObject assetbundleJson = json.GetJSONObject("assetbundle");
			// Each array entry overwrites both banner fields, so the last entry's data is kept,
			// although a download is started for every entry.
			if (assetbundleJson != null && assetbundleJson.IsProperArray("assetbundlePath"))
			{
                for (int i = 0; i < assetbundleJson.Count; i++)
                {

                    // 一覧
                    {
                        string path = assetbundleJson[i].GetString("assetbundlePath", string.Empty);
                        string access = assetbundleJson[i].GetString("accessPath", string.Empty);
                        int slot = assetbundleJson[i].GetInt("slotIndex", 0);
                        m_EventListBannerData = new DownloadImageData(path, access, slot);
                        DownLoadBannerImage(path, access, slot, m_EventListBannerData);
                    }

                    // 世界
                    {
                        string path = assetbundleJson[i].GetString("assetbundlePathInner", string.Empty);
                        string access = assetbundleJson[i].GetString("accessPathInner", string.Empty);
                        int slot = assetbundleJson[i].GetInt("slotIndex", 0);
                        m_WorldTopBannerData = new DownloadImageData(path, access, slot);
                        DownLoadBannerImage(path, access, slot, m_WorldTopBannerData);
                    }
				}
			}


            EventItemList = json.GetIntArray("eventItemIds");
            int[] eventDungeonIds = json.GetIntArray("eventDungeonIds");
            int[] eventAreaIds = json.GetIntArray("eventAreaIds");
            // Every dungeon and area id maps to the same EventItemList array instance; an id
            // repeated within either array makes Dictionary.Add throw.
            foreach (int i in eventDungeonIds)
            {
                EventDungeonIds.Add(i, EventItemList);
            }
            foreach (int i in eventAreaIds)
            {
                EventAreaIds.Add(i, EventItemList);
            }

            // イベントクエスト本期間情報
            JSONObject eventTermInfoJson = json.GetJSONObject("eventTermInfo");
            // Term entries keep their JSON order, which GetCurrentEventTermInfo relies on when it
            // picks the first valid term.
            if (eventTermInfoJson != null && eventTermInfoJson.IsProperArray("description"))
            {
                for (int i = 0; i < eventTermInfoJson.Count; i++)
                {
                    EventTermInfoList.Add(new TreasureEventTermInfo(eventTermInfoJson[i]));
                }
            }

            // The timestamp is taken only when json is non-null, so with null input it stays 0.
            TimeSpan epochSpan = DateTime.Now - new DateTime(1970, 1, 1);
            creationTimeStamp = (int)epochSpan.TotalSeconds;
        }
        else
        {
            Debug.LogError("invalid error");
        }
	}
	
	public int eventId { get; private set; }
	public int eventType { get; private set; }
	public int totalScore { get; private set; }
	public int WorldPositionId { get; private set; }
	public int StatusFlg { get; private set; }
	public int MapEffectLevel { get; private set; }		// イベントマップの装飾の度合い
	public int RequiredRank { get; private set; }
	public int ConfirmBannerId { get; private set; }		
    public int KeyItemId { get; private set; }				// スライダーで使用するアイテムアイコンID
	public string MapBannerText { get; private set; }		// イベントマップに付けるテキスト
	public string eventTitle { get; private set; }
    public string description { get; private set; }
    public string eventStartTime { get; private set; }
    public string eventEndTime { get; private set; }
	public int eventCloseTime { get; private set; }
	public int MainMonsterCategory { get; private set;	}
    public int feverRemainingSecond { get; private set; }
    public int RemainingSecond { get; private set; }
    public int informationId { get; private set; }
    public int eventAreaId { get; private set; }
    public int monsterId { get; private set; }
    public string dropItemName { get; private set; }
    public bool IsFever { get; private set; }
    public int PushId { get; private set; }
    public int PushBaseSecond { get; private set; }
    public string PushMessage { get; private set; }
    public bool PushRecivedFlg { get; private set; }

    public Dictionary<int, int[]> EventDungeonIds { get; private set; }
    public Dictionary<int, int[]> EventAreaIds { get; private set; }
    public List<TreasureEventTermInfo> EventTermInfoList { get; private set; }
    public int[] EventItemList { get; private set; }
    public string UnitFormat { get; private set; }

    /// <summary>
    /// Fishing mode is inferred purely from a non-empty unit string.
    /// </summary>
    public bool IsFishing { get { return !string.IsNullOrEmpty(UnitFormat); } }
	
	/// <summary>
	/// 自分のランキングKeyをキャッシュ
	/// </summary>
	private RankingData _rankingCache = null;
	
	/// <summary>
	/// イベントのランキング(キャッシュ)
	/// </summary>
	public int rank
	{
		get
		{
			// Returns 0 when no ranking cache exists; both constructors set one through the
			// setter, but SetSelfRankingCache(null) removes it.
			return _rankingCache !=null ? _rankingCache.rank : 0;
		}
        private set
        {
            // The cache captures rank and the current totalScore together with the user's profile
            // fields; fields not known here are left null or 0.
            _rankingCache = new RankingData(
                rank: value,
                userId: masterDataManager.Instance.userDataInfo.UserId,
                frameId: masterDataManager.Instance.userDataInfo.FrameId,
                titleId: masterDataManager.Instance.userDataInfo.TitleId,
                count: totalScore,
                classId: masterDataManager.Instance.userDataInfo.ClassId,
                setClassIDs: null,
                name: masterDataManager.Instance.userDataInfo.Name,
                comment: null,
                teamMonsters: null,
                cardMissionId: masterDataManager.Instance.userDataInfo.LeaderMonster,
                stampId: 0, 
                petalIds:null,
                arousals:null);
        }
	}
	
	// ステータスをビット演算で取得する処理
	public bool IsNew { get { return (StatusFlg & (int)EventStatus.MapReleaseAnimation) > 0; } }
	/// <summary>
	/// Each flag getter tests one bit of StatusFlg, and any non-zero result means that bit is set.
	/// </summary>
	public bool CanChallengeBoss { get { return (StatusFlg & (int)EventStatus.CanChallengeBoss) > 0; } }
	public bool IsBossAnimation { get { return (StatusFlg & (int)EventStatus.BossReleaseAnimation) > 0; } }
	public bool IsEventListHighPriority { get { return (StatusFlg & (int)EventStatus.EventListHighPriority) > 0; } }

	public void RemoveNew()
	{
        // Clears only the map-release bit and keeps the others; for example, 0x05 becomes 0x04.
        StatusFlg &= ~(int)EventStatus.MapReleaseAnimation;
    }
	public void RemoveBossAnimation()
	{
        StatusFlg &= ~(int)EventStatus.BossReleaseAnimation;
    }


	/// <summary>
	/// bannerData
	/// </summary>
	private DownloadImageData m_EventListBannerData = null;
	public DownloadImageData EventListBannerData
	{
		get 
		{ 
			// When no banner was parsed, a new empty DownloadImageData is returned on each call
			// and never stored, so changes made to it are lost.
			if (m_EventListBannerData == null)
			{
				return new DownloadImageData(); 
			}
			return m_EventListBannerData; 
		}
	}


	/// <summary>
	/// bannerData
	/// </summary>
	private DownloadImageData m_WorldTopBannerData = null;
	public DownloadImageData WorldTopBannerData
	{
		get 
		{ 
			if (m_WorldTopBannerData == null)
			{
				return new DownloadImageData(); 
			}
			return m_WorldTopBannerData; 
		}
	}

	/// <summary>
	/// マップ上のバナーに表示するテキストを返します。
	/// </summary>
	public string MapBannerSubText
	{
		// Server text wins. Otherwise a fever countdown is shown only when the world quest's fever
		// index is 0 and fever time is still running; null is returned in every other case.
		get
		{
			// サーバーで指定している場合はそちらのテキストを返す
			if(!string.IsNullOrEmpty(MapBannerText))
				return MapBannerText;

			int index = masterDataManager.Instance.worldQuestData.GetFeverIndex();
			if(index == 0 && IsFeverValid)
			{
				// The clamped remaining fever seconds are formatted into the localized
				// EVENT_FEVER_TIME pattern.
				string timeText = UIUtil.ConvertRemainingSecToStringShort(FeverRemainingAmount);

				return string.Format(UIManager.LocalizeKey("EVENT_FEVER_TIME"), timeText);
			}

			return null;
		}
	}

    public bool IsFeverTimeFinish
    {
        // Uses the raw server value, unlike IsFeverValid, so it ignores the time elapsed since
        // construction.
        get { return feverRemainingSecond <= 0; }
    }

    public TreasureEventTermInfo GetCurrentEventTermInfo()
    {
        // Returns the first term in list order whose IsValid is true, or null when none is valid
        // or the list is empty.
        for (int i = 0; i < EventTermInfoList.Count; i++)
        {
            if (EventTermInfoList[i].IsValid)
            {
                return EventTermInfoList[i];
            }
        }
        return null;
    }

    #region キャッシュ系の情報
    /// <summary>
    /// 画面フローが変わっても、生きていていい部分のキャッシュ（＝雀の涙ほどの量のキャッシュ）
    /// </summary>
    object _topInfo;
    public T GetTopInfo<T>()
    {
        // A stored value of another type, or nothing stored at all, gives default(T); for example,
        // after SetTopInfo("x"), GetTopInfo<int>() returns 0.
        if (_topInfo is T)
        {
            return (T)_topInfo;
        }
        else
        {
            return default(T);
        }
    }
    public void SetTopInfo<T>(T info)
    {
        _topInfo = info;
    }
    /// <summary>
    /// Exposes the same object the rank property reads, so replacing it through SetSelfRankingCache
    /// also changes rank.
    /// </summary>
    public RankingData SelfRankingCache { get { return _rankingCache; } }
    public void UpdateScore(int score)
    {
        // Only totalScore changes; the count inside the ranking cache keeps the value captured
        // when rank was set.
        totalScore = score;
    }
    public void SetSelfRankingCache(RankingData d)
    {
        _rankingCache = d;
    }
    #endregion
	public List<int> GetItemListForMainArea()
	{
		return GetItemListByAreaId(eventAreaId);
	}

    public List<int> GetItemListByAreaId(int areaId)
    {
        List<int> list = new List<int>();

        // Returns a new list copied from the shared item array, so callers can change it without
        // affecting other ids; an unknown area yields an empty list.
        if (EventAreaIds != null && EventAreaIds.Count > 0 && EventAreaIds.ContainsKey(areaId))
        {
            foreach (int i in EventAreaIds[areaId])
            {
                list.Add(i);
            }
        }
        return list;
	}

	/// <summary>
	/// バナーのテクスチャを設定
	/// </summary>
	public void SetMainBannerTexture(UITexture tex)
	{
		_SetBannerTexture(tex, IMAGE_CATEGORY.EVENT_TOP);
	}

	/// <summary>
	/// バナー画像があるか
	/// </summary>
	public bool IsBannerTextureExists()
	{
		return AssetManager.IsImageExists( EventListBannerData.filePath );
	}

	/// <summary>
	/// バナーのテクスチャを設定
	/// </summary>
	private void _SetBannerTexture(UITexture tex, IMAGE_CATEGORY category)
	{
		// A null texture is mapped to NONE so that no case dereferences it; within this class the
		// method is reached only through SetMainBannerTexture with EVENT_TOP.
		if (tex == null)
		{
			category = IMAGE_CATEGORY.NONE;
		}
		switch (category)
		{
		case IMAGE_CATEGORY.NONE:
			break;
		case IMAGE_CATEGORY.EVENT_TOP:
            // An empty path, including the placeholder instance's path, leaves the texture
            // unchanged.
            if (!string.IsNullOrEmpty(EventListBannerData.filePath))
            {
                tex.mainTexture = AssetManager.LoadTexture(EventListBannerData.filePath);
			}               
            break;
		case IMAGE_CATEGORY.QUEST_CONFIRM:
			break;
		case IMAGE_CATEGORY.WORLD_TOP:
			if (!string.IsNullOrEmpty(WorldTopBannerData.filePath))
			{
				tex.mainTexture = AssetManager.LoadTexture(WorldTopBannerData.filePath);
			}           
			break;
		}
	}

    /// <summary>
    /// scriptから指定してイベントアイコンをセットする
    /// 
    /// NOTE ut に イベント用アイテムIDのテクスチャを設定
    /// </summary>
    /// <param name="eventItemId"></param>
    /// <param name="ut"></param>
	public static void SetEventMissionItemTexture(int eventItemId, UITexture ut)
	{
		UnityEngine.Texture tex = null;
		// The id is zero-padded to four digits, so item 7 loads
		// "Images/EventResources/EventMissionIcon_0007".
		string fileName = "EventMissionIcon_" + eventItemId.ToString("D4");

		tex = AssetManager.LoadGameObject(EVENT_ASSET_PATH + fileName, fileName, typeof(UnityEngine.Texture)) as UnityEngine.Texture;
		// On a failed load the texture is left as it was and only a warning is logged.
		if (tex != null)
		{
			ut.mainTexture = tex;
		}
		else
		{
			Debug.LogWarning("No Event Mission Texture");
		}
	}

    public static void SetEventItemTexture(int eventItemId, UITexture ut)
    {
        UnityEngine.Texture tex = null;
        tex = GetEventItemTexture(eventItemId);
        if (tex != null)
        {
            ut.mainTexture = tex;
        }
        else
        {
            Debug.LogWarning("No Event Icon Texture");
        }
    }
    public static UnityEngine.Texture GetEventItemTexture(int eventItemId)
    {
        UnityEngine.Texture tex = null;
        // Same naming scheme as the mission icons: item 42 resolves to
        // "Images/EventResources/EventItem_0042", and null is returned when nothing loads.
        string fileName = "EventItem_" + eventItemId.ToString("D4");
        tex = AssetManager.LoadGameObject(EVENT_ASSET_PATH + fileName, fileName, typeof(UnityEngine.Texture)) as UnityEngine.Texture;
        return tex;
    }



    void DownLoadBannerImage(string imagePath, string accessURL, int slotIndex, DownloadImageData imageData)
    {
        // The flag is reset before the download starts so callers can wait for the callback below
        // to set it. The file name is the image name without its extension plus the slot, so
        // "top.png" in slot 1 becomes "top1".
        imageData.DownloadFinished = false;
        string fileName = System.IO.Path.GetFileNameWithoutExtension(imagePath) + slotIndex;
        DownloadManager.Instance.StartDownloadRawImage(imagePath, accessURL, fileName, () =>
        {
            imageData.DownloadFinished = true;
        });
    }

    /// <summary>
    /// fever残り秒数が表示可能かどうか
    /// </summary>
    public bool IsFeverValid
    {
        get
        {
            if (!IsFever)
            {
                return false;
            }

            TimeSpan epochSpan = DateTime.Now - new DateTime(1970, 1, 1);
            int totalSeconds = (int)epochSpan.TotalSeconds;
            // Fever counts as running while the seconds elapsed since construction are below the
            // server's remaining fever seconds. For example, with 600 fever seconds, 100 elapsed
            // gives true and 600 elapsed gives false.
            int elapsedTime = totalSeconds - creationTimeStamp;

            if (elapsedTime < feverRemainingSecond)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
    /// <summary>
    /// fever残り秒数
    /// </summary>
    public int FeverRemainingAmount
    {
        get
        {
            if (IsFeverValid)
            {
                TimeSpan epochSpan = DateTime.Now - new DateTime(1970, 1, 1);
                int totalSeconds = (int)epochSpan.TotalSeconds;
                int elapsedTime = totalSeconds - creationTimeStamp;
                // Clamped at 0; with 600 fever seconds and 100 elapsed this returns 500.
                int remainingSecond = feverRemainingSecond - elapsedTime;
                remainingSecond = Mathf.Max(remainingSecond, 0);
                return remainingSecond;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// イベントが有効かどうか
    /// </summary>
    public bool IsValid
    {
        get
        {
            TimeSpan epochSpan = DateTime.Now - new DateTime(1970, 1, 1);
            int totalSeconds = (int)epochSpan.TotalSeconds;
            int elapsedTime = totalSeconds - creationTimeStamp;

            // Applies the same elapsed-time rule to RemainingSecond; with RemainingSecond 0 the
            // result is false unless the local clock has moved backwards.
            if (elapsedTime < RemainingSecond)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

	/// <summary>
	/// このゲームのイベントが終了しているかどうか
	/// </summary>
	public bool IsClosed
	{
		get
		{
			// Compares server time rather than the local clock, and counts the event as closed
			// from the exact close second onward.
			int nowTime = (int)masterDataManager.Instance.NowTime;	// サーバーから取得した時間→UNIX時間
			if (nowTime >= eventCloseTime)
			{
				// 終了時刻に到達していた
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// イベント終了時刻
	/// </summary>
	public DateTime EndTimeDate
	{
		get
		{
			// サーバーから返ってくる日時はGMT
			DateTime gmt = UIUtil.ConvertUnixTimeToUtcDateTime(eventCloseTime);
			return gmt;
		}
	}

    /// <summary>
    /// イベントの残り秒数
    /// </summary>
    public int RemainingTime
    {
        get
        {
            TimeSpan epochSpan = DateTime.Now - new DateTime(1970, 1, 1);
            int totalSeconds = (int)epochSpan.TotalSeconds;
            int elapsedTime = totalSeconds - creationTimeStamp;

            // For example, RemainingSecond 3600 with 100 seconds elapsed gives 3500; once the time
            // runs out the result is clamped at 0.
            int retval = RemainingSecond - elapsedTime;
            retval = Mathf.Max(retval, 0);
            return retval;
        }
    }
}
