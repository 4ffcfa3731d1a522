/*
 * Holds one world event's schedule, display, push and recommendation data, with a table of
 * per-difficulty stage information keyed by difficulty number. Derived values, such as the boss
 * monster, drop flags, clear status and rebirth candidates, are computed on demand from master
 * data and user data through the manager singletons. Most queries walk the difficulty table, so
 * AddDifficultyInfo must be called before getEventClearStatus, getEventDropStatus or
 * SetRocommendPriority give useful results. Validity and remaining time are measured from the
 * moment the object was constructed, while IsOpenTime uses the absolute open and close Unix
 * timestamps. The rebirth list is cached after its first build.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//ワールド特殊イベント管理用クラス
public class WorldEventInfo
{
	/// <summary>
	/// Enemy difficulty, with the numbers of WorldEventDifficultyInfo.DIFFICULTY.
	/// </summary>
	public enum eENEMY_DIFFICULTY
	{
		EASY = (int)WorldEventDifficultyInfo.DIFFICULTY.EASY,
		NORMAL = (int)WorldEventDifficultyInfo.DIFFICULTY.NORMAL,
		HARD = (int)WorldEventDifficultyInfo.DIFFICULTY.HARD,
	}

	/// <summary>
	/// 2 * 365 = 730 days; IsInfinityPeriod turns this into 730 * 24 * 60 * 60 = 63,072,000 seconds
	/// and treats any period at least that long as unlimited.
	/// </summary>
	private const int INFINITY_BORDER_DAYS = 2 * 365;	// 無限判定の境界日数

    //レベルクリアステータス
    public enum CLEAR_STATUS
    {
        NOT_CLEAR   = 0,
        CLEAR       = 1,
        NEW         = 2,
        COMPLETE    = 3,
        RESERVED    = 4,
    }

    //ドロップ確認事項
    public enum DROP_STATUS
    {
        /// <summary>
        /// Each member is a separate bit, so getEventDropStatus can OR several of them into one int
        /// and callers can test each with a mask.
        /// </summary>
        DROP_MONSTER        = 1 << 0,
        DROP_MONSTER_CHUNK  = 1 << 1,
        DROP_MATERIAL       = 1 << 2,
        DROP_MATERIAL_CHUNK = 1 << 3,
        DROP_SOUL_SEED      = 1 << 4,
        HAS_EVOLVE_MONSTER  = 1 << 5, //対応したモンスターがあるか
        DROP_CRYSTAL        = 1 << 6,
    }

    //レコメンド対象の優先度
    public enum RECOMMEND_PRIORITY
    {
        /// <summary>
        /// The numbers match the weights that SetRocommendPriority adds to RecommendPriority: 16,
        /// 8, 1, 4 and 2 for their own cases, 32 for a NEW clear status, 64 for a received push,
        /// and 128 times SpecialPriority for the server-forced case.
        /// </summary>
        TYPE_NONE                       =  0, //該当なし
        TYPE_EVOVLE_MONSTER             = 16,
        TYPE_NOT_CLEAR_CRYSTAL_STAR4    = 8,
        TYPE_NOT_CLEAR_CRYSTAL_STAR5    = 1,
        TYPE_NOT_COMP_MATERIAL          = 4,
        TYPE_GLOW_SOUL                  = 2,
        TYPE_ONLY_SERVER_WORD           = 128,//EventScheduleMasterDataのspecial_priority値による強制表示
        TYPE_NEW_MONSTER                = 32,
        TYPE_RESERVED_MONSTER           = 64,
    }

    //スケジュールのタイプ
    public enum SCHEDULE_TYPE
    {
        SCHEDULE_TYPE_EVENT         = 10,       //通常クエストバナー判定用
        SCHEDULE_TYPE_NOT_EVENT     = 11,       //通常クエストのバナー判定対象となるか
        SCHEDULE_TYPE_SINGLE_EVENT  = 20,       //一時クエストバナー判定用
        SCHEDULE_TYPE_DAILY_EVENT   = 30,       //デイリークエストバナー判定用
        SCHEDULE_TYPE_TREASURE_EVENT   = 40,    //おたからクエスト判定用
        SCHEDULE_TYPE_TOWER_EVENT   = 50,       //昇天の塔クエスト判定用
        SCHEDULE_TYPE_CHAMPIONSHIP  = 70,       //冬の昇天の塔クエストバナー判定用
    }

    /// <summary>
    /// These are bit values tested against ViewFlgs by IsSetting; for example, ViewFlgs = 3 has
    /// both flags set.
    /// </summary>
    public enum VIEW_FLAG_TYPE
    {
        IS_NO_MAP = 1,          // マップを表示しない 肥大化している場合は0
        IS_NO_MAP_LARGE = 2,    //　マップを表示しない 特大の場合のみ0
    }

    //クエスト背景サイズ定義
    public enum MAP_SIZE
    {
        NORMAL,//肥大化なし(1440)
        LARGE,//肥大化あり(2796)
    }

    //チームトライアル機能追加で、イベント用のテーマを追加（イベントの種別）
    public enum EVENT_THEME_TYPE
    {
        NONE = 0,//なし
        TYPE_DESCENT = 1,//降臨祭（協力クエスト）
    }

    private int m_worldEventId;     // ワールドイベントマスターID
    private int m_worldStageId;     // ワールドマスターID
    private int m_worldStageType;    // ワールドのステージ属性
    private int m_eventType;//イベントの種類（通常　2なら、ツアールート的な）
    private int m_worldPositionId;   // ワールド位置マスターID
    private int m_openTime;         // 開催時間
    private string m_closeTime;     // 終了時間
    private int m_remainingSecond;   // 残存時間
    private bool m_oneTimeFlag;     // ワンタイムフラグ
    private int m_need_Stamina;      // スタミナ⇒予めランダム的なもの
    private int m_guerrillaMonsterId;//ゲリラモンスター
    private string m_monsterName;   // モンスター名
    private int m_attribute;         // 属性
    private int m_exType;            // 特殊クエスト種別
    private int m_exValue;           // 特殊クエスト値
    private bool m_hasPositionBonus; // 特殊クエストの位置ボーナスが存在するか
    private bool m_isForceGPS;      // GPS起動時にイベント確認ダイアログを必ず表示するか
    private string m_message;       // メッセージ本文
    private int m_pushId;           // プッシュ情報ID
    private int m_bonusId;          // ボーナスID
    private int m_pushBaseSecond;   // 任意のプッシュ通知起点
    private string m_pushMessage;   // プッシュで使用するメッセージ
    private int requiredRank;       // 開放に必要な下限プレイヤーランク
    /// <summary>
    /// Accumulated by SetRocommendPriority with +=, so it keeps growing if that method runs more
    /// than once on the same object.
    /// </summary>
    private int m_RecommendPriority = 0; //おすすめ度 数値が高いほうがおすすめ
    /// <summary>
    /// Overwritten by each matching branch of SetRocommendPriority, so it ends up as the last case
    /// that matched, not the largest weight.
    /// </summary>
    private RECOMMEND_PRIORITY m_RecommendType = RECOMMEND_PRIORITY.TYPE_NONE; //おすすめ度が最も高いタイプ
    private int m_SpecialPriority = 0; //EventScheduleMasterDataのspecial_priorityの値。この値があったら、この情報で更新
    /// <summary>
    /// Starts at 2 rather than 0, so an event has this banner priority unless a caller assigns
    /// another value.
    /// </summary>
    private int m_bannerIconPriority = 2; //バナーにつけるイベント種類アイコンの表示優先度。数値が高いほうが優先される。
    private string m_SpecialPriorityMsg = ""; //レコメンドバナー用のメッセージ
    private int m_worldEventThemeId;//チームトライアル特有のイベント機能。
    private int m_EventThemeType;//EVENT_THEME_TYPE参照。派生先でしか利用しないと思うが、保存先
    private string m_EventThemeName;//EVENT_THEME_TYPE参照。派生先で詳細を記入しても良いかもしれない。
    private string m_EventThemeShortName;//EVENT_THEME_TYPE参照。派生先で詳細を記入しても良いかもしれない。
    /// <summary>
    /// Seconds since 1970-01-01, taken from the local DateTime.Now in the constructor; IsValid and
    /// TimeTillClose measure elapsed time from this value.
    /// </summary>
    private int m_creationTimeStamp = 0;
    public string m_imageSaveId;    // 背景画像ID
    private string m_filePath;      // 背景画像ファイルパス
    private string m_bannerFilePath;// バナー画像ファイルパス
    private string m_imageDownloadUrl;  // 背景画像ダウンロードURL
    private MAP_SIZE m_mapSize = MAP_SIZE.NORMAL;//画像サイズ
    public bool m_isBannerOnly = false;//登場人物バナーだけ
    private bool m_forceOpen = false;//強制的に解放するフラグ
    private int m_forceExpireTime = 0;//強制的に解放する期限
    /// <summary>
    /// Keyed by WorldEventDifficultyInfo.Difficulty. AddDifficultyInfo keeps at most one entry per
    /// key.
    /// </summary>
    private Dictionary<int, WorldEventDifficultyInfo> m_difficultyInfo = new Dictionary<int, WorldEventDifficultyInfo>();//難易度ごとの情報（新デフォルト的な）
    /// <summary>
    /// Null means not yet built. The RebirthData getter builds the list on first access; an empty
    /// list counts as built and is not rebuilt.
    /// </summary>
    private List<MonsterRebirthRelationTable.MonsterRebirthRelationData> m_rebirthData = null;
    private bool m_forceOpenRepaymentFlg;//強制的に開放する返済期間取得
    public int SingleDifficultyFlg = 0;
    public int ViewFlgs = 0;
    public int KeyItemId = 0;
    public bool HasKey = false;
    public bool isguerrillaBoss = false;
    public int keyInfoDispType;
    public int ExchangeNum;


    //レジストしたモンスターによる追加属性
    public int ExtraWorldPositionId { get; set; }

    public bool ActionFlag { get; set; }

    private int[] m_KillerMonsters;		// 降臨モンスター候補
    public int[] KillerMonsters
    {
        // プロパティで動的に取得
        get
        {
            // A null backing field means no list was assigned. The list is then fetched from
            // MonsterManager for the current WorldStageId on every read and is not stored.
            if(m_KillerMonsters == null)
            {
                return Singleton<MonsterManager>.Instance.GetSeasonalExMonsterList(WorldStageId, SeasonalExInfo.TYPE.KILLER);
            }
            return m_KillerMonsters;
        }
        set { m_KillerMonsters = value; }
    }
    /// <summary>
    /// 降臨モンスターが1体以上いるかどうかを取得
    /// </summary>
    /// <returns>降臨モンスターが1体以上いるならtrue、それ以外はfalseを返す</returns>
    public bool HasKillerMonster
    {
        get
        {
            // Read once into a local, so the MonsterManager lookup runs at most once for this
            // check.
            int[] killerIds = KillerMonsters;
            
            if (killerIds == null || killerIds.Length == 0)
            {
                return false;
            }
            bool hasMonster = false;
            // Stops at the first id for which getMonsterByCategory returns a user monster. An
            // empty or null list gives false without any lookup.
            for (int i = 0; i < killerIds.Length; ++i)
            {
                userMonsterData monster = masterDataManager.Instance.userMonster.getMonsterByCategory(killerIds[i]);
                if (monster != null)
                {
                    hasMonster = true;
                    break;
                }
            }
            return hasMonster;
        }
    }

    private int[] m_EpisodeMonsters;	// 出現モンスター候補
    public int[] EpisodeMonsters
    {
        // プロパティで動的に取得
        get 
        {
            if (m_EpisodeMonsters == null)
            {
                // Like KillerMonsters, this is queried again on each read while the backing field
                // is null, so it follows changes to WorldStageId.
                return Singleton<MonsterManager>.Instance.GetSeasonalExMonsterList(WorldStageId, SeasonalExInfo.TYPE.EPISODE);
            }
            return m_EpisodeMonsters;
        }
        set { m_EpisodeMonsters = value; }
    }
    /// <summary>
    /// 出現モンスターが1体以上いるかどうかを取得
    /// </summary>
    /// <returns>出現モンスターが1体以上いるならtrue、それ以外はfalseを返す</returns>
    public bool HasEpisodeMonster
    {
        get
        {
            int[] episodeIds = EpisodeMonsters;
            
            if (episodeIds == null || episodeIds.Length == 0)
            {
                return false;
            }
            bool hasMonster = false;
            // Returns true as soon as one episode category id resolves to a user monster.
            for (int i = 0; i < episodeIds.Length; ++i)
            {
                userMonsterData monster = masterDataManager.Instance.userMonster.getMonsterByCategory(episodeIds[i]);
                if (monster != null)
                {
                    hasMonster = true;
                    break;
                }
            }
            return hasMonster;
        }
    }

    public int MonsterId1 { get
        {
            // The boss monster id comes from the stage master data, not from a stored field. It is
            // 0 when the stage id has no master entry.
            WorldStageMasterData stageData = masterDataManager.Instance.getWorldStageMasterData(WorldStageId);
            if(stageData != null)
            {
                return stageData.bossMonsterID;
            }
            return 0;
        }
    }

    public string MonsterName
    {
        get
        {
            // Looks up the boss from MonsterId1 each time. The setter stores into m_monsterName,
            // which this getter does not read, so assigned names are not returned.
            monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(MonsterId1);
            if (monsterData != null)
            {
                return monsterData.MonsterName;
            }
            return string.Empty;
        }
        set { m_monsterName = value; }
    }

    public int Attribute
    {
        get
        {
            return m_attribute;
        }
        set
        {
            // Zero and negative values are ignored and the previous attribute is kept. The
            // constructor's default is 1.
            if (value > 0)
            {
                m_attribute = value;
            }
        }
    }

    public int ExType
    {
        get
        {
            return m_exType;
        }
        set { m_exType = value; }
    }

    public int ExValue
    {
        get
        {
            return m_exValue;
        }
        set { m_exValue = value; }
    }

    public bool HasPositionBonus
    {
        get
        {
            return m_hasPositionBonus;
        }
        set { m_hasPositionBonus = value; }
    }

    public bool IsForceGPS
    {
        get
        {
            return m_isForceGPS;
        }
        set
        {
            m_isForceGPS = value;
        }
    }

    public string Message
    {
        get
        {
            return m_message;
        }
        set { m_message = value; }
    }

    public string FilePath
    {
        get
        {
            return m_filePath;
        }
        set { m_filePath = value; }
    }

    public int PushId
    {
        get
        {
            return m_pushId;
        }
        set { m_pushId = value; }
    }

    public int BonusId
    {
        get
        {
            return m_bonusId;
        }
        set { m_bonusId = value; }
    }

    public int PushBaseSecond
    {
        get
        {
            return m_pushBaseSecond;
        }
        set { m_pushBaseSecond = value; }
    }

    public string PushMessage
    {
        get
        {
            return m_pushMessage;
        }
        set { m_pushMessage = value; }
    }

    public string ImageDownLoadUrl
    {
        get { return m_imageDownloadUrl; }
        set { m_imageDownloadUrl = value; }
    }

    // 画像サイズ
    public MAP_SIZE MapSize
    {
        get { return m_mapSize; }
        set { m_mapSize = value; }
    }

    public string BannerFilePath
    {
        get
        {
            return m_bannerFilePath;
        }
        set { m_bannerFilePath = value; }
    }

    public int RequiredRank
    {
        get
        {
            return this.requiredRank;
        }
        set
        {
            this.requiredRank = value;
        }
    }

    //おすすめ度
    public int RecommendPriority
    {
        get
        {
            return m_RecommendPriority;
        }
        set
        {
            m_RecommendPriority = value;
        }
    }

    //おすすめ度が最も高いタイプ
    public RECOMMEND_PRIORITY RecommendType
    {
        get
        {
            return m_RecommendType;
        }
        set
        {
            m_RecommendType = value;
        }
    }

    //優先度の入れ込み
    public int SpecialPriority
    {
        get
        {
            return m_SpecialPriority;
        }
        set
        {
            m_SpecialPriority = value;
        }
    }

    //優先度の入れ込みメッセージ
    public string SpecialPriorityMsg
    {
        get
        {
            return m_SpecialPriorityMsg;
        }
        set
        {
            m_SpecialPriorityMsg = value;
        }
    }

    //イベントテーマID
    public int WorldEventThemeId
    {
        get
        {
            return m_worldEventThemeId;
        }
        set
        {
            m_worldEventThemeId = value;
        }
    }

    public int EventThemeType
    {
        get
        {
            return m_EventThemeType;
        }
        set
        {
            m_EventThemeType = value;
        }
    }

    public string EventThemeName
    {
        get
        {
            return m_EventThemeName;
        }
        set
        {
            m_EventThemeName = value;
        }
    }

    public string EventThemeShortName
    {
        get
        {
            return m_EventThemeShortName;
        }
        set
        {
            m_EventThemeShortName = value;
        }
    }

    //強制バナー優先度 
    public int BannerIconPriority
    {
        get
        {
            return m_bannerIconPriority;
        }
        set
        {
            m_bannerIconPriority = value;
        }
    }
    //　強制開放フラグ
    public bool IsForceOpend
    {
        get
        {
            return this.m_forceOpen;
        }
        set
        {
            this.m_forceOpen = value;
        }
    }

    //　強制開放期限（アンダーデイ用）
    public int ForceExpireTime
    {
        get
        {
            return this.m_forceExpireTime;
        }
        set
        {
            this.m_forceExpireTime = value;
        }
    }

    public List<MonsterRebirthRelationTable.MonsterRebirthRelationData> RebirthData
    {
        get
        {
            if(m_rebirthData == null)
            {
                // Lazy build: the first read with a null cache runs GenerateRebirthData, which
                // queries drop and rebirth master data.
                GenerateRebirthData();
            }
            return m_rebirthData;
        }
    }

    //強制的に開放する返済期間取得
    public bool ForceOpenRepaymentFlg
    {
        get
        {

            return this.m_forceOpenRepaymentFlg;
        }
        set
        {

            this.m_forceOpenRepaymentFlg = value;
        }
    }

    public bool PushRecivedFlg
    {
        get;set;
    }

	/// <summary>
	/// Position id and required rank start at -1 and attribute at 1. All other numbers start at 0
	/// and all strings at empty.
	/// </summary>
	public WorldEventInfo()
    {
        this.m_difficultyInfo = new Dictionary<int, WorldEventDifficultyInfo>();
        this.m_worldEventId = 0;
        this.m_worldStageId = 0;
        this.m_worldPositionId = -1;
        this.m_openTime = 0;
        this.m_closeTime = string.Empty;
        this.m_remainingSecond = 0;
        this.m_need_Stamina = 0;
        this.m_guerrillaMonsterId = 0;
        this.m_monsterName = string.Empty;
        this.m_attribute = 1;
        this.m_filePath = string.Empty;
        this.m_bannerFilePath = string.Empty;
		this.ImageSaveId	= string.Empty;
        this.ActionFlag = false;
        this.m_isForceGPS = false;
        this.m_message = string.Empty;
        this.m_eventType = 0;
        this.m_exType = 0;
        this.m_pushId = 0;
        this.m_pushBaseSecond = 0;;
        this.m_pushMessage = string.Empty;
        this.requiredRank = -1;
        this.KeyItemId = 0;
        this.HasKey = false;
        this.isguerrillaBoss = false;

        //check用のデータ
        TimeSpan span = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        // The cast to int keeps whole seconds. This timestamp anchors RemainingSecond, so a
        // RemainingSecond value must be counted from construction time.
        m_creationTimeStamp = (int)span.TotalSeconds;
    }

    // DL画像保存ID
    public string ImageSaveId { get { return this.m_imageSaveId; } set { this.m_imageSaveId = value; } }

    // ワールドイベントID(SerialID)
    public int WorldEventId { get { return this.m_worldEventId; } set { this.m_worldEventId = value; } }

    // ワールドステージID
    public int WorldStageId { get { return this.m_worldStageId; } set { this.m_worldStageId = value; } }
    public int WorldStageType { get { return this.m_worldStageType; } set { this.m_worldStageType = value; } }

    // ゲリライベントのモンスターID
    public int GuerrillaMonsterId { get { return this.m_guerrillaMonsterId; } set { this.m_guerrillaMonsterId = value; } }

    //イベントの種類（通常　2なら、ツアールート的な）
    public int EventType { get { return this.m_eventType; } set { this.m_eventType = value; } }

    // ワールド位置ID
    public int WorldPositionId { get 
        {
            //レジストしたモンスターによる追加属性
            if(ExtraWorldPositionId > 0)
            {
                // A positive extra position id always wins over the stored one; 0 or a negative
                // value falls back to m_worldPositionId.
                return ExtraWorldPositionId;
            }
            return this.m_worldPositionId; 
        } 
        set { this.m_worldPositionId = value; } }
	
	// オープン時間
    public int OpenTime { get { return this.m_openTime; } set { this.m_openTime = value; } }
	
    // クローズ時間
    public string CloseTime { get { return this.m_closeTime; } set { this.m_closeTime = value; } }

    // 残存時間
    public int RemainingSecond { get { return this.m_remainingSecond; } set { this.m_remainingSecond = value; } }

    // ワンタイムフラグ
    public bool OneTimeFlag { get { return this.m_oneTimeFlag; } set { this.m_oneTimeFlag = value; } }

    // 消費スタミナ
    public int NeedStamina { get { return this.m_need_Stamina; } set { this.m_need_Stamina = value; } }
	
	/// 有効性チェック
    public bool IsValid
   {
        get
        {
            // Uses the same epoch and local clock as the constructor, so only the difference
            // between the two readings matters.
            TimeSpan span = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            int spanTime = (int)span.TotalSeconds;
            int time = spanTime - m_creationTimeStamp;
            // Strict comparison. With RemainingSecond = 3600, the event is valid for elapsed times
            // 0 through 3599 seconds after construction and invalid from 3600 on.
            if (time < RemainingSecond)
            {
                return true;
            }
            return false;
        }
    }

    /// 終了までの残り秒数
    public int TimeTillClose
    {
        get
        {
            TimeSpan span = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            int spanTime = (int)span.TotalSeconds;
            int time = spanTime - m_creationTimeStamp;
            // Can go negative after expiry. For example, RemainingSecond 3600 and 100 seconds
            // elapsed gives 3500.
            return RemainingSecond - time;
        }
    }

	/// 難易度情報
	public Dictionary<int, WorldEventDifficultyInfo> GetDifficultyInfo()
    {
        // Returns the live dictionary, so changes made by the caller affect this event directly.
        return this.m_difficultyInfo;
    }

    // 難易度情報を追加
    public void AddDifficultyInfo(WorldEventDifficultyInfo info)
    {
        // Adds a new difficulty or replaces the entry already stored for the same difficulty, so
        // the last info added per difficulty wins.
        if (!this.m_difficultyInfo.ContainsKey(info.Difficulty))
        {
            this.m_difficultyInfo.Add(info.Difficulty, info);
        }
        else
        {
            this.m_difficultyInfo[info.Difficulty] = info;
        }
    }
    public int GetDifficultyCount()
    {
        return this.m_difficultyInfo.Count;
    }


    public int GetDifficulty()
    {
        // The NORMAL difficulty is preferred whenever it is present.
        int easy = (int)eENEMY_DIFFICULTY.NORMAL;
        if (this.m_difficultyInfo != null && this.m_difficultyInfo.ContainsKey(easy))
        {
            return easy;
        }

        if (this.m_difficultyInfo != null)
        {
            // Otherwise returns the first key in the dictionary's enumeration order. -1 means the
            // table is empty.
            foreach (int key in this.m_difficultyInfo.Keys)
            {
                return key;
            }
        }

        return -1;
    }

    public WorldEventDifficultyInfo GetDifficultyInfo(int difficulty)
    {
        // Returns null for a difficulty that was never added.
        if (this.m_difficultyInfo.ContainsKey(difficulty))
        {
            return this.m_difficultyInfo[difficulty];
        }
        return null;
    }

    //ステージIDから難易度情報を取得する
    public WorldEventDifficultyInfo GetDifficultyInfoByStageId(int stageId)
    {
        // Linear scan. If two difficulties share a stage id, the first one in enumeration order is
        // returned.
        foreach (var item in m_difficultyInfo)
        {
            if (item.Value.WorldStageId == stageId)
            {
                return m_difficultyInfo[item.Key];
            }
        }
        return null; ;
    }

    public CLEAR_STATUS getEventClearStatus()
    {
        if (this.m_difficultyInfo == null)
        {
            return CLEAR_STATUS.NOT_CLEAR;
        }

        // The flags start true and are ANDed over every difficulty. An empty table therefore
        // leaves all three true and yields COMPLETE.
        bool isNew      = true;
        bool isClear    = true;
        bool isComplete = true;
        foreach (int key in this.m_difficultyInfo.Keys)
        {
            isNew       &= this.m_difficultyInfo[key].IsNew;
            isClear     &= this.m_difficultyInfo[key].IsClear;
            isComplete  &= this.m_difficultyInfo[key].IsComplete;
        }

        // The order sets precedence: cleared-and-complete beats cleared, cleared beats new, and
        // NEW needs every difficulty to be new. For example, EASY cleared and HARD not cleared
        // gives neither COMPLETE nor CLEAR.
        if (isClear && isComplete)
        {
            return CLEAR_STATUS.COMPLETE;
        }
        else if (isClear)
        {
            return CLEAR_STATUS.CLEAR;
        }
        else if (isNew)
        {
            return CLEAR_STATUS.NEW;
        }
        
        return CLEAR_STATUS.NOT_CLEAR;
    }

    //全難易度を通して、ひとつでもマテリアルを落とさないもの
    public bool HasAllMaterials()
    {
        if (this.m_difficultyInfo == null)
        {
            return false;
        }

        // True only if every difficulty reports IsComplete. An empty table gives true, and a null
        // table gives false.
        bool isCompMaterial  = true;
        foreach (int key in this.m_difficultyInfo.Keys)
        {
            isCompMaterial &= this.m_difficultyInfo[key].IsComplete;
        }
        return isCompMaterial;
    }

    public int GetAllMaterialNum()
    {
        List<int> list = GetAllMaterialIDs();
        return list.Count;
    }

    public List<int> GetAllMaterialIDs()
    {
        if (this.m_difficultyInfo == null)
        {
            return new List<int>();
        }

        // Created lazily, so the lookups run only for difficulties that are not complete.
        List<int> list = null;
        foreach (int key in this.m_difficultyInfo.Keys)
        {
            if (this.m_difficultyInfo[key].IsComplete)
            {
                continue;
            }

            if (list == null)
            {
                list = new List<int>();
            }
            // Each incomplete difficulty's stage drop list is merged in. Icon ids are kept in
            // order of first appearance, without duplicates.
            var dropList = QuestManager.Instance.GetMaterialDropList(this.m_difficultyInfo[key].WorldStageId, 0, false, false);
            if (list != null)
            {
                for (int i = 0; i < dropList.Count; ++i)
                {
                    if (list.Contains(dropList[i].IconID) == false)
                    {
                        list.Add(dropList[i].IconID);
                    }
                }
            }
        }

        // Every difficulty was complete, or none exist, so an empty list is returned instead of
        // null.
        if (list == null)
        {
            return new List<int>();
        }

        return list;
    }

    // 未挑戦があるか
    public bool IsNotChallenged(bool _isEasy = true, bool _isNormal = true, bool _isHard = true)
    {
        if (this.m_difficultyInfo == null)
        {
            return false;
        }

        //クリア報酬がある場合は即時出現にしたいので、Easyを強制置換
        if (BonusId > 0)
        {
            // Any bonus id above 0 makes the EASY difficulty count even when the caller passed
            // false for it.
            _isEasy = true;
        }

        foreach (int key in this.m_difficultyInfo.Keys)
        {
            // Only the three known difficulty keys are considered, each gated by its flag. Any
            // other key is skipped by the default branch.
            switch (key)
            {
                case (int)eENEMY_DIFFICULTY.EASY:
                    if (!_isEasy)
                        continue;
                    break;
                case (int)eENEMY_DIFFICULTY.NORMAL:
                    if (!_isNormal)
                        continue;
                    break;
                case (int)eENEMY_DIFFICULTY.HARD:
                    if (!_isHard)
                        continue;
                    break;
                default:
                    continue;
            }
            // A difficulty counts as not challenged if either its multi-player or its
            // single-player flag is false. The first such difficulty ends the search.
            if (!this.m_difficultyInfo[key].HasMultiChallenged)
            {
                return true;
            }
            if (!this.m_difficultyInfo[key].HasSingleChallenged)
            {
                return true;
            }
        }

        return false;
    }

    //ステージのドロップステータスを取得する(三難易度 on/off で算出)
    /// ドロップ情報を取得　DROP_STATUS
    public int getEventDropStatus(bool _isEasy = true, bool _isNormal = true, bool _isHard = true)
    {
        //戻り値
        int flag = 0;

        if (this.m_difficultyInfo == null)
        {
            return flag;
        }

        foreach (int key in this.m_difficultyInfo.Keys)
        {
            //難易度別で分けるが、従来同様にtrueで共有する
            switch (key)
            {
                case (int)eENEMY_DIFFICULTY.EASY:
                    if (!_isEasy)
                        continue;
                    break;
                case (int)eENEMY_DIFFICULTY.NORMAL:
                    if (!_isNormal)
                        continue;
                    break;
                case (int)eENEMY_DIFFICULTY.HARD:
                    if (!_isHard)
                        continue;
                    break;
                default:
                    continue;
            }

            // Drop data comes from the user's stage data for that difficulty's stage. Stages
            // without data or without a drop list add no flags.
            int stageId = this.m_difficultyInfo[key].WorldStageId;
            UserStageData stageInfo = DataAgent.Instance.GetUserStageData(stageId);
            if (stageInfo != null && stageInfo.m_dropItemList != null)
            {
                List<DropItem> list = stageInfo.m_dropItemList;

                //ドロップ情報からフィルタ用のフラグ作成（対応したモンスターもいれておく）
                for (int i = 0; i < list.Count; i++)
                {

                    if (list[i].AssetCategory == AssetData.CATEGORY.MONSTER)
                    {
                        flag |= (int)DROP_STATUS.DROP_MONSTER;
                    }
                    else if (list[i].AssetCategory == AssetData.CATEGORY.MATERIAL)
                    {
                        // 所持モンスターのマテリアルが対象ならスルー
                        if (masterDataManager.Instance.userMonster.hasMaterial(list[i].IconID))
                        {
                            continue;
                        }
                        flag |= (int)DROP_STATUS.DROP_MATERIAL;

                        //進化先モンスター獲得可能性のチェック
                        if ((flag & (int)DROP_STATUS.HAS_EVOLVE_MONSTER) == 0)
                        {
                            monsterMasterData data = masterDataManager.Instance.getMaterialMonsterMasterData(list[i].IconID);
                            // The bit needs both a monster mapped to the material and a UI monster
                            // entry for that monster id.
                            if (data != null && MonsterManager.GetMonsterDataByMonsterID(data.MonsterId) != null)
                            {
                                flag |= (int)DROP_STATUS.HAS_EVOLVE_MONSTER;
                            }
                        }
                    }
                    else if (list[i].AssetCategory == AssetData.CATEGORY.STAR_PIECE)
                    {
                        //クリスタル
                        flag |= (int)DROP_STATUS.DROP_CRYSTAL;
                    }
                }
            }
        }

        return flag;
    }

    //ドロップするモンスターのカテゴリリストを取得
    public List<int> GetDropMonsterCategories()
    {
        List<int> result = new List<int>();
        // Stage drops are gathered per difficulty. The event's own WorldStageId is used only when
        // there is no difficulty info.
        if (m_difficultyInfo != null && m_difficultyInfo.Count > 0)
        {
            //各難易度のステージからドロップモンスターを取ってくる
            foreach (var difficulty in m_difficultyInfo.Keys)
            {
                int stageId = m_difficultyInfo[difficulty].WorldStageId;
                AddStageDropMonsters(result, stageId);
            }
        }
        else
        {
            //難易度情報が無い場合はイベントのステージから取得
            int stageId = this.WorldStageId;
            AddStageDropMonsters(result, stageId);
        }

        return result;
    }

    //ドロップ情報から、ドロップモンスターをリストに加える
    private void AddStageDropMonsters(List<int> resultList, int stageId)
    {
        UserStageData stageInfo = DataAgent.Instance.GetUserStageData(stageId);
        if (stageInfo != null && stageInfo.m_dropItemList != null)
        {
            List<DropItem> list = stageInfo.m_dropItemList;

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].AssetCategory == AssetData.CATEGORY.MONSTER)
                {
                    monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(list[i].IconID);

                    //ドロップモンスターのカテゴリーを入れ込む
                    if (monsterData != null && !resultList.Contains(monsterData.MonsterCategoryId))
                    {
                        resultList.Add(monsterData.MonsterCategoryId);
                    }
                }
            }
        }
    }

    //復活モンスターのキャッシュ解除
    public void ClearRebirthData()
    {
        // Turns a null cache into an empty list. Afterwards the RebirthData getter no longer
        // triggers a rebuild until the field is null again.
        if (m_rebirthData == null) m_rebirthData = new List<MonsterRebirthRelationTable.MonsterRebirthRelationData>();
        m_rebirthData.Clear();
    }

    //復活モンスターデータを追加
    public void AddRebirthData(MonsterRebirthRelationTable.MonsterRebirthRelationData data)
    {
        // Appends without checking for duplicates, creating the list if needed.
        if (m_rebirthData == null) m_rebirthData = new List<MonsterRebirthRelationTable.MonsterRebirthRelationData>();
        m_rebirthData.Add(data);
    }

    //復活モンスターデータの生成
    private void GenerateRebirthData()
    {
        //キャッシュのリセット
        ClearRebirthData();
        //このクエストでドロップするモンスターを取得し
        List<int> dropMonsters = GetDropMonsterCategories();

        // For each dropped monster category, all rebirth relations that need that category are
        // appended. A relation reached from two categories appears twice.
        for (int i = 0; i < dropMonsters.Count; i++)
        {
            //そのドロップモンスターから影響を受ける復活モンスターを取得
            List<MonsterRebirthRelationTable.MonsterRebirthRelationData> list = MasterDataAssets.GetMonsterRebirthDataListByNeedMonster(dropMonsters[i]);
            foreach (MonsterRebirthRelationTable.MonsterRebirthRelationData data in list)
            {
                //「ドロップモンスター→復活モンスター」
                m_rebirthData.Add(data);
            }
        }
    }

    //クエスト報酬で進化可能になるモンスターのアイコンIDのランダム取得(２つ取れた時もここから一つだけ)
    public int GetRecommendRebirthIconId()
    {
        // Reading RebirthData here may trigger the lazy build.
        if (RebirthData == null || RebirthData.Count == 0)
            return 0;

        List<userMonsterData> rebirthPossibleMonsters = new List<userMonsterData>();

        for (int i = 0; i < RebirthData.Count; i++)
        {
            //報酬モンスターによって復活する方では無い
            if(RebirthData[i].NeedType != 1)
                continue;
            //復活する方のモンスターデータ（所持確認）
            userMonsterData baseMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(RebirthData[i].BaseMonsterCategoryId);
            
            if (baseMonster == null)
                continue;

            //拘束されているかの確認
            if (baseMonster.RebirthState != UserMonster.REBIRTH_STATE.NEED_REQUIREMENTS)
                continue;

            //現在の魂の数
            userMonsterData needMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(RebirthData[i].NeedMonsterCategoryId);
            //魂の数は足りているか
            if (needMonster != null && needMonster.Souls >= RebirthData[i].NeedValue)
                continue;

            rebirthPossibleMonsters.Add(baseMonster);
        }

        //復活対象モンスターをランダムで選ぶ
        if (rebirthPossibleMonsters.Count > 0)
        {
            // Range(int, int) excludes the upper bound, so every candidate index from 0 to Count -
            // 1 can be picked.
            int rand = UnityEngine.Random.Range(0, rebirthPossibleMonsters.Count);
            // Returns the chosen base monster's MonsterId, or 0 below when there is no candidate.
            return rebirthPossibleMonsters[rand].MonsterId;
        }

        return 0;
    }

    /// <summary>
    /// Adds weighted points to RecommendPriority and overwrites RecommendType at each matching
    /// rule, so the type ends up as the last rule that matched. For example, an unfinished material
    /// set (4) plus an evolve drop (16) on a NEW event (32) adds 52, and the type becomes
    /// TYPE_EVOVLE_MONSTER.
    /// </summary>
    public void SetRocommendPriority()
    {
        // Drop flags are computed from the EASY and NORMAL stages only; HARD is excluded from the
        // recommendation.
        int cond = this.getEventDropStatus(true, true, false);

        //開いているワールドでResultに合致するもの
        CLEAR_STATUS status = this.getEventClearStatus();

        //WorldStageMaterDataから取り出す
        WorldStageMasterData wsmaster = masterDataManager.Instance.getWorldStageMasterData(this.WorldStageId);
        // The soul rule applies only if hasMonsterByMonsterID succeeds for the stage boss.
        if (
            wsmaster != null &&
            MonsterManager.hasMonsterByMonsterID(wsmaster.bossMonsterID, true)
            )
        {
            //魂が上限に達していないものをおすすめ
            UIMonsterData uidata  = MonsterManager.GetMonsterDataByMonsterID(wsmaster.bossMonsterID, true);
            if(
                uidata != null &&
                uidata.data.Souls < masterDataManager.Instance.getSoulLimit( uidata.data.MonsterId ))
            {
                this.RecommendType = RECOMMEND_PRIORITY.TYPE_GLOW_SOUL;
                this.RecommendPriority += 2;
            }
        } 

        //クリスタル、マテリアル、進化先魂を取る
        //bit時点でFALSEだと、RecommendType＝０なので、成果が出ていない
        if (status == CLEAR_STATUS.NEW || status == CLEAR_STATUS.NOT_CLEAR)
        {
            // Stage type 5 with a crystal drop, on a stage not yet cleared, adds only 1.
            if ((cond & (int)DROP_STATUS.DROP_CRYSTAL) > 0 && WorldStageType == 5)
            {
                this.RecommendType = RECOMMEND_PRIORITY.TYPE_NOT_CLEAR_CRYSTAL_STAR5;
                this.RecommendPriority += 1;
            }
        }

        // Uses HasAllMaterials, which needs every difficulty complete. Any incomplete difficulty
        // adds 4.
        if (!HasAllMaterials())
        {
            this.RecommendType = RECOMMEND_PRIORITY.TYPE_NOT_COMP_MATERIAL;
            this.RecommendPriority += 4;
        }

        if (status == CLEAR_STATUS.NEW || status == CLEAR_STATUS.NOT_CLEAR)
        {
            // Stage type 4 with a crystal drop adds 8, more than the type 5 case above.
            if ((cond & (int)DROP_STATUS.DROP_CRYSTAL) > 0 && WorldStageType == 4)
            {
                this.RecommendType = RECOMMEND_PRIORITY.TYPE_NOT_CLEAR_CRYSTAL_STAR4;
                this.RecommendPriority += 8;
            }
        }

        if ((cond & (int)DROP_STATUS.HAS_EVOLVE_MONSTER) > 0)
        {
            this.RecommendType = RECOMMEND_PRIORITY.TYPE_EVOVLE_MONSTER;
            this.RecommendPriority += 16;
        }

        //優先度が設定されていたら、それを採用
        if (this.m_SpecialPriority > 0)
        {
            
            this.RecommendType = RECOMMEND_PRIORITY.TYPE_ONLY_SERVER_WORD;
            // Scaled by 128 so that a SpecialPriority of 1 outweighs the sum of all the other
            // weights (1+2+4+8+16+32+64 = 127).
            this.RecommendPriority += (this.m_SpecialPriority * 128);
        }

        //プッシュ通知関係
        if (this.PushRecivedFlg)
        {
            // A received push adds 64 but leaves RecommendType unchanged.
            this.RecommendPriority += 64;
        }

        if(status == CLEAR_STATUS.NEW )
        {
            // A NEW clear status adds 32, again without changing RecommendType.
            this.RecommendPriority += 32;
        }
    }

    //バナーの背景画像ＤＬ
	public void DownLoadBannerImage( string imagePath, string accessURL, int slotIndex )
	{
        // The save id is the file name without its extension, with the slot index appended. For
        // example, "img/banner_01.png" with slot 3 gives "banner_013".
        string saveId = Path.GetFileNameWithoutExtension(imagePath) + slotIndex;
        // ImageSaveId is stored before the download starts, so it is set even if the download
        // fails.
        this.ImageSaveId = saveId;

        // 画像ダウンロード
        DownloadManager.Instance.StartDownloadRawImage(imagePath, accessURL, saveId);
    }

    /// <summary>
    /// 無限期間判定
    /// </summary>
    /// <param name="periodSec">開催期間(秒)</param>
    public static bool IsInfinityPeriod(int periodSec)
    {
        // Periods of 63,072,000 seconds or more count as unlimited. The multiplication is in int
        // and fits well within its range.
        if (
            INFINITY_BORDER_DAYS * 24 * 60 * 60 <= periodSec
        ){
            return true;
        }
        return false;
    }


    //現在が開催時間内
    //（終了時間が判定に使われる。）
    public bool IsOpenTime()
    {
        // A forced open that has not expired bypasses the open and close times. An expired force
        // falls through to the normal check.
        if (IsForceOpend )
        {
            if(IsForceOpenExpireTime())
            {
                return true;
            }
        }

        if ( string.IsNullOrEmpty(OpenTime.ToString()) )
        {
            return false;
        }
        if ( string.IsNullOrEmpty(CloseTime) )
        {
            return false;
        }

        // OpenTime and CloseTime are parsed as Unix timestamps. A CloseTime that is not a whole
        // number makes Int64.Parse throw a FormatException.
        var start = GlobalTime.GetLocalDateFromUnixTimestamp(Int64.Parse(OpenTime.ToString()));
        var end = GlobalTime.GetLocalDateFromUnixTimestamp(Int64.Parse(CloseTime));
        // Both ends are inclusive, and the comparison uses the local clock.
        if (start <= System.DateTime.Now && System.DateTime.Now <= end)
        {
            return true;
        }
        return false;
    }


    //強制開放期限内判定
    public bool IsForceOpenExpireTime()
    {
        // ForceExpireTime is a Unix timestamp. A value of 0 or any past time yields false.
        var expireDate = GlobalTime.GetLocalDateFromUnixTimestamp(Int64.Parse(ForceExpireTime.ToString()));
        TimeSpan remainingTime = expireDate - System.DateTime.Now;
        int remainingSec = (int)remainingTime.TotalSeconds;
        // Truncated to whole seconds, so less than one second left already counts as expired.
        if (remainingSec <= 0)
        {
            return false;
        }
        return true;
    }

    public WorldEventInfo GetAnotherEvent()
    {
        // Looks first at world-map events. The first different event with the same stage, a
        // positive OpenTime and an open window is returned, in dictionary enumeration order.
        var events = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD);
        foreach (var item in events)
        {
            if (item.Value.m_worldEventId == this.m_worldEventId)
            {
                continue;
            }
            if (this.m_worldStageId == item.Value.WorldStageId)
            {
                if (item.Value.OpenTime > 0 && item.Value.IsOpenTime())
                {
                    return item.Value;
                }
            }
        }

        // Tower-map events are searched only when no world-map event matched. The method returns
        // null when neither search finds one.
        events = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.TOWER);
        if (events != null && events.Count > 0)
        {
            foreach (var item in events)
            {
                if (item.Value.m_worldEventId == this.m_worldEventId)
                {
                    continue;
                }
                if (this.m_worldStageId == item.Value.WorldStageId)
                {
                    if (item.Value.OpenTime > 0 && item.Value.IsOpenTime())
                    {
                        return item.Value;
                    }
                }
            }
        }
        return null;
    }

    //ビューを表示しない処理がある時に利用
    public bool IsSetting(VIEW_FLAG_TYPE type)
    {
        // True when any bit of the given flag is set in ViewFlgs.
        return ((ViewFlgs & (int)type) > 0);
    }
}
