/*
 * Caches the client's world-map and event state for quests. It holds per-world stage records,
 * event dictionaries for the main world, the tower and the astral maps, treasure and seasonal
 * event data, and two countdowns. Insert, Set, Update and Add methods merge or replace incoming
 * data, and lookups read it back, returning null, 0 or a zero-filled default on a miss. Each
 * countdown stores DateTime.Now as its base and later subtracts the elapsed whole seconds. Some
 * queries also read the player level and other data from masterDataManager.Instance, or post
 * announcements through UIManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldQuestData
{
    /// <summary>
    /// World ids of the "worldId" parameter.
    /// </summary>
    public enum WORLD_ID
    {
        /// <summary>
        /// Aliases ASTRAL_WORLD_ID, so (int)WORLD_ID.ASTRAL is 3, the same value
        /// GetWorldIdByStageIdForEvent returns for astral events.
        /// </summary>
        ASTRAL = ASTRAL_WORLD_ID,
    }

    public const int STAR_PIECE_NUM_FOR_AREA_CLEAR = 5;
    /// <summary>
    /// InsertUserStageData and SetWorldStageReItemList raise any world id below MAIN_WORLD_ID to
    /// it, so data sent for world 0 or a negative world is filed under world 1.
    /// </summary>
    public const int MAIN_WORLD_ID = 1;
    public const int TOWER_WORLD_ID = 2;
    public const int ASTRAL_WORLD_ID = 3;
    public const int GUILD_WAR_WORLD_ID = 4;

    public const int SCHEDULE_LIST_VALID_TIME = 600;

    public enum EVENT_DIFFICULTY
    {
        EASY = 1,
        NORMAL = 2,
        HARD = 3,
    }

    public enum WORLD_AREA
    {
        TUTORIAL = 1,	//チュートリアル
        FIRE = 2,		//火
        WATER	= 3,	//水
        WOOD	= 4,	//木
        LIGHT	= 5,	//光
        DARK	= 6,	//闇
        EVENT	= 7,	//イベント
        BORG_ISLAND = 8,//ボルグ島
        SOLO_DECENT = 9,//ソロ降臨
        SOUL_GATE   = 10,//魂の扉
        TOWER_EVENT = 11,//超究極祭り（開催中はワールドに表示される。塔にずっとあるわけではない）
        SCORE_EVENT = 12,//獣神杯〜ポイント対戦〜
        TOWER_EVENT_COLLABO = 13,//超究極コラボ祭り（開催中はワールドに表示される。塔にずっとあるわけではない）
        REBIRTH 	= 14,	//転生クエスト
        //  以下、地底格納庫クエスト
        UNDERGROUND_FIRE = 15,
        UNDERGROUND_WATER = 16,
        UNDERGROUND_EARTH = 17,
        UNDERGROUND_LIGHT = 18,
        UNDERGROUND_DARK = 19,
        UNDERGROUND_EVENT = 20,
        GUILD_RAID = 22,// ギルドレイド判定用
        ENCOUNTER_EVENT = 23,//出会いイベント
     	ASTRAL_SPIRIT = 24,
     	ASTRAL_BEAST = 25,
     	ASTRAL_HUMAN = 26,
     	ASTRAL_MACHINE = 27,
     	ASTRAL_DRAGON = 28,
     	ASTRAL_DEVIL = 29,
     	ASTRAL_GOD = 30,
    }

    public enum WORLD_TIMEZONE
    {
    	/// <summary>
    	/// Only NONE has an explicit value, so DAY is numbered 0 and NIGHT 1.
    	/// </summary>
    	NONE = -1,
        DAY,
        NIGHT,
    }
    
    /// <summary>
    /// Reads m_currentWorld, which is initialised to MAIN_WORLD_ID where it is declared, so this
    /// returns 1 until SetCurrentWorld is called; the setter stores any value without checking it.
    /// </summary>
    public int GetCurrentWorld()
    {
        return m_currentWorld;
    }

    public void SetCurrentWorld(int i)
    {
        m_currentWorld = i;
    }
    
    public DungeonStartData dungeonStartData;
    public List<WorldStoryInfo> worldStoryInfo;
    public int worldStoryFlg;

    public DungeonResultData dungeonResultData;

    public SoloTowerScoreData soloTowerScoreData;
    
    public int activityLogMessageId;
    public string activityLogMessage = string.Empty;

    public List<SoloTowerInfo> soloTowerInfoList = new List<SoloTowerInfo>();

    public EventRankingScore eventRankingScore;
    
    public GuildRaidBattleResultData guildScoreData;
    
    public CollaboSpResultData CollaboSpScore;

    //イベントクエスト進捗
    public int eventTotalScore;
    public int eventRank;
    public int eventSubdueRank;
    public List<int> eventHighScoreList;
    public List<int> eventDungeonList; // 報酬を入手済みのダンジョン
    /// <summary>
    /// Private, and read and written through the IsClearSpecialBoss property below; the constructor
    /// resets it to false.
    /// </summary>
    bool isClearSpecialBoss;
    public int eventDungeonIdForOpenEffect;
    public AssetData[] eventBossSubdueRewards;
    public int eventBossSubdueNumber;
    public int eventBossSubdueNumberForGetNextReward;
    public AssetData[] eventBossSubdueNextRewards;
    bool isEventMaintenance;
    string maintenanceString;

    public int worldWeekDungeonReal;

    public List<TradeEventInfo> tradeEventInfo = new List<TradeEventInfo>();
    
    public Dictionary<int, WorldMapActionInfo> mapActionInfo;
    public Dictionary<int, int> mapDataInfo;
    public Dictionary<int, int> towerMapDataInfo;

    public Dictionary<int, Dictionary<int, int>> astralMapDataInfo;
    public Dictionary<int, AstralAreaInfo> astralAreaInfoDic;

    public Dictionary<int, WorldEventInfo> worldEventInfo;
    public Dictionary<int, WorldEventInfo> worldRecommendEventInfo;
    public WorldSingleEventInfoHeader worldSingleEventInfoHeader;
    public Dictionary<int, WorldSingleEventInfo> worldSingleEventInfo;
    public WorldSingleEventInfo forcePopupWorldSingleEvent;
    private Dictionary<int, WorldSingleEventInfoDetail> m_worldSingleEventDetail;
    /// <summary>
    /// The constructor does not create this dictionary or worldEventInfoInAstral.
    /// GetWorldIdByStageIdForEvent checks both for null, but GetWorldEventInfoByMapType returns
    /// them as they are, so callers can receive null for the tower and astral map types.
    /// </summary>
    public Dictionary<int, WorldEventInfo> worldEventInfoInTower;
    public Dictionary<int, WorldEventInfo> worldEventInfoInAstral;
    public WorldEventInfo m_borgIslandInfo;
    public WorldSeedEventInfoHeader m_worldSeedInfoHeader;
    public Dictionary<int, WorldSeedEventInfo> worldSeedEventInfo;

    public List<TreasureEventInfo> treasureEventInfo;

    public List<EventScheulePushInfo> worldEventSchedulePushInfo = new List<EventScheulePushInfo>();
    public List<EventSchedulePushResult> worldEventSchedulePushResult = new List<EventSchedulePushResult>();

    /// <summary>
    /// Stays at DateTime.MaxValue until SetScheduleBaseTime stamps the time at which the schedule
    /// was received. GetPastTimeFromSchedueGet and GetSchedulePushSecond both measure elapsed time
    /// from this value.
    /// </summary>
    public DateTime ScheduleBaseTime = DateTime.MaxValue;

    public WorldTowerEventInfo towerEventInfo;
    public WorldTowerMultipleStages towerMultipleStages;
    private Dictionary<int, WorldDesentEventInfo> m_worldDesentEventInfo;
    private bool m_isDescentEventOpened;

    public Dictionary<int, WorldEventInfo> worldEventScheduleInfo;
    public Dictionary<int, WorldSingleEventInfo> worldSingleEventScheduleInfo;
    public WorldTowerEventInfo towerScheduleEventInfo;
    public List<TreasureEventInfo> treasureScheduleEventInfo;
    public WorldSeedEventInfoHeader m_worldSeedScheduleHeader;
    public Dictionary<int, WorldSeedEventInfo> worldSeedScheduleEventInfo;
    public int EventScheulePushRegistNum;
    public int EventScheulePushRegistPvPNum;
    

    public WorldChampionshipEventInfo worldChampionshipEventInfo;
    public WorldChampionshipUserData worldChampionshipUserData;
    public WorldChampionshipScheduleData worldChampionshipScheduleData;
	public WorldDailyEventInfo m_worldDailyEventInfo;
    public List<WorldEventInfo> m_worldReservedEvent;
    public List<int> m_worldBannerOrder = new List<int>();

    public int recover;				//表示解除まであと何時間か

    public bool borgRibbonFlg;
    
    public Dictionary<string, object> popupNoEntryEtcParam;
    
    public bool m_isForceOpenGateFlg;

    public GuildRaidBattleDamageData GuildRaidDamageData;

    public RebirthStageStatus RebirthStageStatus;

    public WORLD_TIMEZONE TimeZone;
    /// <summary>
    /// Base for the time-zone countdown; SetTimeZoneRemainingSecond sets it together with
    /// m_timeZoneRemainingSecond, and GetTimeZoneSecond subtracts the time elapsed since then.
    /// </summary>
    public DateTime TimeZoneBaseTime = DateTime.MaxValue;
    private int m_timeZoneRemainingSecond;

    /// <summary>
    /// Creates most of the collections so that lookups can call ContainsKey and Count without null
    /// checks. Fields such as worldRecommendEventInfo, worldEventInfoInTower,
    /// worldEventInfoInAstral and the schedule dictionaries other than worldEventScheduleInfo are
    /// left null.
    /// </summary>
    public WorldQuestData()
    {
        dungeonStartData = new DungeonStartData();
        
        worldStoryInfo = new List<WorldStoryInfo>();
        worldStoryFlg = 0;
        
        dungeonResultData = new DungeonResultData();
        
        eventTotalScore = 0;
        eventRank = 0;
        eventHighScoreList = new List<int>();
        eventDungeonList = new List<int>();
        isClearSpecialBoss = false;
        isEventMaintenance = false;
        eventDungeonIdForOpenEffect = 0;
        maintenanceString = string.Empty;
        worldWeekDungeonReal = 0;
        
        mapActionInfo = new Dictionary<int, WorldMapActionInfo>();
        mapDataInfo = new Dictionary<int, int>();
        towerMapDataInfo = new Dictionary<int, int>();
        astralMapDataInfo = new Dictionary<int, Dictionary<int, int>>();
        astralAreaInfoDic = new Dictionary<int, AstralAreaInfo>();
        
        worldEventInfo = new Dictionary<int, WorldEventInfo>();
        worldSingleEventInfo = new Dictionary<int, WorldSingleEventInfo>();
        worldSeedEventInfo = new Dictionary<int, WorldSeedEventInfo>();

        treasureEventInfo = new List<TreasureEventInfo>();
        worldEventSchedulePushInfo = new List<EventScheulePushInfo>();
        worldEventSchedulePushResult = new List<EventSchedulePushResult>();
        
        m_worldDesentEventInfo = new Dictionary<int, WorldDesentEventInfo>();
        worldEventScheduleInfo = new Dictionary<int, WorldEventInfo>();
		m_worldDailyEventInfo = new WorldDailyEventInfo();
        
        m_worldSingleEventDetail = new Dictionary<int, WorldSingleEventInfoDetail>();
        recover = 0;
        
        // Field initializers run before the constructor body, so this replaces the dictionary
        // created at the field's declaration with another empty one.
        m_worldStageReItemList = new Dictionary<int, Dictionary<int, List<WorldStageRequirementItem>>>();
        
        m_worldSeedInfoHeader = new WorldSeedEventInfoHeader();
        m_worldSeedScheduleHeader = new WorldSeedEventInfoHeader();
        
        m_worldReservedEvent = new List<WorldEventInfo>();
    }

    /// <summary>
    /// UserStageデータの格納
    /// </summary>
    public Dictionary<int, Dictionary<int, UserStageData>> userStageDataList = new Dictionary<int, Dictionary<int, UserStageData>>();
    /// <summary>
    /// UserStageStatusデータの格納
    /// </summary>
    public Dictionary<int, Dictionary<int, int[]>> userStageStatusData = new Dictionary<int, Dictionary<int, int[]>>();
    /// <summary>
    /// Default current world; see GetCurrentWorld.
    /// </summary>
    private int m_currentWorld = MAIN_WORLD_ID;

    /// <summary>
    /// UserStageデータの格納
    /// </summary>
    public void InsertUserStageData(int world, Dictionary<int, UserStageData> dropdata, Dictionary<int, int[]> stageStatus)
    {
        // Raises world ids below 1 to MAIN_WORLD_ID, so world 0 and world 1 share one bucket.
        if (world < MAIN_WORLD_ID)
        {
            world = MAIN_WORLD_ID;
        }
        // Merges rather than replaces: each incoming stage key overwrites its old entry, and
        // stages that are not sent stay as they were. The inner dictionary is created only inside
        // the loop, so an empty dropdata or stageStatus adds no key for that world.
        foreach (var i in dropdata)
        {
            if (!userStageDataList.ContainsKey(world))
            {
                userStageDataList[world] = new Dictionary<int, UserStageData>();
            }
            userStageDataList[world][i.Key] = i.Value;
        }

        foreach (var i in stageStatus)
        {
            if (!userStageStatusData.ContainsKey(world))
            {
                userStageStatusData[world] = new Dictionary<int, int[]>();
            }
            userStageStatusData[world][i.Key] = i.Value;
        }
    }
    
    /// <summary>
    /// 指定のステージのUserStageStatusを返す
    /// </summary>
    public int[] FindUserStageStatus(int stageId)
    {
        // Searches every world's status map in dictionary enumeration order and stops at the first
        // world that holds stageId. If the same stage id appears in two worlds, the result depends
        // on that order.
        int[] retV = null;

        foreach (var i in userStageStatusData)
        {
            if (i.Value.ContainsKey(stageId))
            {
                // Returns the cached array itself, so a caller that writes into it changes the
                // stored status.
                retV = i.Value[stageId];
                break;
            }
        }

        // A stage that is missing, or stored with an empty array, gets a new zero-filled array of
        // three elements instead of null. That array is not stored, so a write to it is lost.
        if (retV == null || retV.Length == 0)
        {
            retV = new int[3];  //stock/score/clear
        }
        return retV;
    }
    
    public bool IsClearSpecialBoss
    {
        get
        {
            return isClearSpecialBoss;
        }
        set
        {
            isClearSpecialBoss = value;
        }
    }

    public bool IsEventMaintenance
    {
        get
        {
            return isEventMaintenance;
        }
        set
        {
            isEventMaintenance = value;
        }
    }

    public string MaintenanceString
    {
        get
        {
            return maintenanceString;
        }
        set
        {
            maintenanceString = value;
        }
    }

    public bool IsUseSoloTowerTopBanner()
    {
        if (soloTowerInfoList == null)
        {
            return false;
        }

        // Level of the current user, compared against each solo tower entry's RequiredRank below.
        int userRank = masterDataManager.Instance.userDataInfo.Lv;

        // 超究極ソロの開催中リストを見て判別
        for (int i = 0; i < soloTowerInfoList.Count; i++)
        {
            // Returns true at the first entry that is valid, flagged for the top banner and
            // reachable at the player's level. For example, at Lv 50 an entry with RequiredRank 60
            // is skipped, while one with RequiredRank 50 matches.
            if (soloTowerInfoList[i].IsValid && 
            	soloTowerInfoList[i].isUseTopBanner && 
            	userRank >= soloTowerInfoList[i].RequiredRank)
            {
                return true;
            }
        }

        return false;
    }

    //Event Stage
    public Dictionary<int, WorldEventInfo> GetWorldEventInfoByMapType(WorldMap.MapType mapType = WorldMap.MapType.WORLD)
    {
        // Any map type other than TOWER or ASTRAL, including the default WORLD, falls through to
        // the main worldEventInfo dictionary.
        if(mapType == WorldMap.MapType.TOWER)
        {
            return worldEventInfoInTower;
        }
        else if(mapType == WorldMap.MapType.ASTRAL)
        {
            return worldEventInfoInAstral;
        }
        else
        {
            return worldEventInfo;
        }
    }
    
    /// <summary>
    /// ステージIDが塔イベント扱いならワールドID2、アストライアの試練イベント扱いならワールドID3(他の値はワールドID1
    /// </summary>
    /// <returns>The world identifier stage identifier for event.</returns>
    /// <param name="worldStageId">World stage identifier.</param>
    public int GetWorldIdByStageIdForEvent(int worldStageId)
    {
        // 塔イベント
        if(worldEventInfoInTower != null)
        {
            // Tower events are searched before astral ones, so a stage id found in both
            // collections resolves to TOWER_WORLD_ID. A stage matches if it is an event's own
            // WorldStageId or one of its difficulty stages.
            foreach(KeyValuePair<int, WorldEventInfo> info in worldEventInfoInTower)
            {
                if(info.Value.WorldStageId == worldStageId)
                {
                    return TOWER_WORLD_ID;
                }
                else if(info.Value.GetDifficultyInfoByStageId(worldStageId) != null)
                {
                    return TOWER_WORLD_ID;
                }
            }
        }
        // アストライアの試練イベント
        if(worldEventInfoInAstral != null)
        {
            foreach(KeyValuePair<int, WorldEventInfo> info in worldEventInfoInAstral)
            {
                if(info.Value.WorldStageId == worldStageId)
                {
                    return ASTRAL_WORLD_ID;
                }
                else if(info.Value.GetDifficultyInfoByStageId(worldStageId) != null)
                {
                    return ASTRAL_WORLD_ID;
                }
            }
        }
        
        // Stage ids found in neither event collection, or any id when both collections are null,
        // are treated as main-world stages.
        return MAIN_WORLD_ID;
    }

    // 降臨 

    public bool IsDescentEventOpened
    {
        get
        {
            // Once the flag is false, the getter returns it without checking the time; only the
            // setter can turn it back on.
            if (!m_isDescentEventOpened)
            {
                return m_isDescentEventOpened;
            }

            // A true flag is checked against the current time on every read.
            // GetOpenedDesentEventInfo already clears m_isDescentEventOpened when no event is in
            // its window, so an ended event reads as false from then on.
            if (GetOpenedDesentEventInfo() == null)
            {
                m_isDescentEventOpened = false;
            }

            return m_isDescentEventOpened;
        }

        set
        {
            m_isDescentEventOpened = value;
        }
    }

    // 特殊アイテム開催
    private Dictionary<int, int[][]> _SeasonalItemDic = new Dictionary<int, int[][]>();

    /// <summary>
    /// Exposes the same dictionary instance with no setter, so loaders fill it in place. Key 0
    /// holds rows that apply to every area; other keys are area ids. Each row starts with an asset
    /// category and a value, where a value of 0 matches any value (see IsSeasonalItem).
    /// </summary>
    public Dictionary<int, int[][]> SeasonalItemDic
    {
        get{return _SeasonalItemDic;}
    }

    // ギルドイベント
    public Dictionary<EventData.EVENT_TYPE, GuildEventInfo> GuildEvents = new Dictionary<EventData.EVENT_TYPE, GuildEventInfo>();

    public Dictionary<EventData.EVENT_TYPE, List<IRewardItem>> EventRewardLists = new Dictionary<EventData.EVENT_TYPE, List<IRewardItem>>();
    public Dictionary<EventData.EVENT_TYPE, Dictionary<int, List<IRewardItem>>> EventPersonalRankRewardLists = new Dictionary<EventData.EVENT_TYPE, Dictionary<int, List<IRewardItem>>>();
    public Dictionary<EventData.EVENT_TYPE, Dictionary<int, List<IRewardItem>>> EventGuildRankRewardLists = new Dictionary<EventData.EVENT_TYPE, Dictionary<int, List<IRewardItem>>>();

    public EventData.EVENT_TYPE OpenGuildEventType
    {
        get
        {
            if (GuildEvents == null)
            {
                return EventData.EVENT_TYPE.NONE;
            }
            // Returns the EventType of the first valid entry in key enumeration order, taken from
            // the entry itself rather than from its dictionary key. Returns NONE when no entry is
            // valid or the dictionary is null.
            foreach (EventData.EVENT_TYPE type in GuildEvents.Keys)
            {
                if (GuildEvents[type].IsValid)
                {
                    return GuildEvents[type].EventType;
                }
            }
            return EventData.EVENT_TYPE.NONE;
        }
    }

    public void DumpLogForWorld()
    {
    }

    public void FixForAreaClearScreen()
    {
        if (!CheckAreaClearScreenNeed())
        {
            return;
        }
    }

    public bool CheckAreaClearScreenNeed()
    {
        // The constructor always creates dungeonResultData, so this returns false only after the
        // field has been set to null elsewhere.
        if( dungeonResultData == null )
        {
            return false;
        }
        
        return true;
    }

    public void FixForTutorialClearScreen()
    {
    }

    public void SetScheduleBaseTime()
    {
        // Local clock, not UTC. Both schedule helpers below use DateTime.Now as well, so they
        // measure against the same clock.
        ScheduleBaseTime = DateTime.Now;
    }
    
    public int GetPastTimeFromSchedueGet()
    {
        TimeSpan span = DateTime.Now - ScheduleBaseTime;
        // Whole seconds, truncated. Any result of 0 or less returns int.MaxValue instead. For
        // example, a call 0.4 s after SetScheduleBaseTime gives (int)0.4 = 0 and so returns
        // int.MaxValue, while 30.9 s gives 30.
        if((int)span.TotalSeconds > 0)
        {
            return (int)span.TotalSeconds;
        }
        else
        {
            return int.MaxValue;
        }
    }

    public int GetSchedulePushSecond(int _remainingSecond)
    {
        TimeSpan span = DateTime.Now - ScheduleBaseTime;
        // Counts a server-given remaining time down by the seconds elapsed since ScheduleBaseTime,
        // floored at 0. For example, 600 s remaining with 250 s elapsed gives 350, and 700 s
        // elapsed gives 0.
        int remainingSec = _remainingSecond - (int)span.TotalSeconds;
        if(remainingSec < 0)
        {
            remainingSec = 0;
        }
        return remainingSec;
    }

    public void SetReservedEventAnnouncement()
    {
        // Nothing is posted and the list is left untouched when it is empty.
        if(m_worldReservedEvent.Count == 0)
        {
            return;
        }
        List<int> iconArray = new List<int>();
        for(int i = 0; i < m_worldReservedEvent.Count; i++)
        {
            // Only valid reserved events with a positive MonsterId1 add an icon; the others count
            // toward m_worldReservedEvent.Count but show no icon.
            if(m_worldReservedEvent[i].IsValid && m_worldReservedEvent[i].MonsterId1 > 0)
            {
                iconArray.Add(m_worldReservedEvent[i].MonsterId1);
                Debug.LogWarning("SET ICON RESERVED GLOBALANNOUNCE" + m_worldReservedEvent[i].MonsterId1);
            }
        }
        string keyName = UIManager.LocalizeKey("RESERVED_ANNOUNCE_EVENT", null);
        int pos = 0;
        // The challenge text and a map position are used only when there is exactly one reserved
        // event and it is valid with a positive WorldPositionId. With two or more events the
        // generic key is kept and pos stays 0.
        if(m_worldReservedEvent.Count == 1 && m_worldReservedEvent[0].IsValid && m_worldReservedEvent[0].WorldPositionId > 0)
        {
            pos = m_worldReservedEvent[0].WorldPositionId;
            keyName = UIManager.LocalizeKey("RESERVED_ANNOUNCE_CHALLENGE", null);
        }
        // One announcement carries all collected icons; if none qualified, no announcement is
        // posted.
        if(iconArray.Count > 0)
        {
            int[] iconArray2 = iconArray.ToArray();
            UIGlobalAnnouncement eventMsg = new UIGlobalAnnouncement(-1, string.Empty, masterDataManager.Instance.RESERVED_ANNOUNCE_DURATION, masterDataManager.Instance.RESERVED_ANNOUNCE_REMAINING_START, masterDataManager.Instance.RESERVED_ANNOUNCE_REMAINING_END, UIGlobalAnnouncement.AnnouncementType.ORDEAL_RESERVED, 1, pos, keyName, 0, iconArray2);
            UIManager.AddGlobalAnnouncement(eventMsg);
        }
        // Runs even when nothing was posted, so each batch of reserved events is handled once and
        // dropped.
        m_worldReservedEvent.Clear();
    }

    public int GetNewOrdealMonsterIconId()
    {
        int iconId = 0;
        // Checks this instance's main-world dictionary for null but then iterates the one reached
        // through masterDataManager.Instance.worldQuestData.
        if(GetWorldEventInfoByMapType() != null)
        {
            int hitPriority = -1;
            foreach(KeyValuePair<int, WorldEventInfo> info in masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType())
            {
                // Keeps the NEW-status event with the highest BannerIconPriority. The strict
                // comparison means the first of equal priorities wins and priorities of -1 or less
                // are never picked. For example, priorities 2, 5, 5 yield the first 5's
                // MonsterId1, and no match yields 0.
                if(info.Value.getEventClearStatus() == WorldEventInfo.CLEAR_STATUS.NEW && hitPriority < info.Value.BannerIconPriority)
                {
                    iconId = info.Value.MonsterId1;
                    hitPriority = info.Value.BannerIconPriority;
                }
            }
        }
        return iconId;
    }
    
    public TreasureEventInfo GetTreasureEventInfo(int _eventId)
    {
        // Linear scan that returns the first entry whose eventId matches, or null when there is
        // none.
        for(int i = 0; i < treasureEventInfo.Count; i++)
        {
            if(treasureEventInfo[i].eventId == _eventId)
            {
                return treasureEventInfo[i];
            }
        }
        return null;
    }

    public TreasureEventInfo GetTreasureEvent()
    {
        if(treasureEventInfo == null)
        {
            return null;
        }
        
        if(treasureEventInfo.Count <= 0)
        {
            return null;
        }

        // Only the first list entry is considered; if it is null or closed the result is null,
        // even when later entries are open.
        if(treasureEventInfo[0] != null && !treasureEventInfo[0].IsClosed)
        {
            return treasureEventInfo[0];
        }
        return null;
    }

    public TreasureEventInfo GetTreasureEventByType(EventData.EVENT_TYPE type)
    {
        if(treasureEventInfo == null)
        {
            return null;
        }
        
        if(treasureEventInfo.Count <= 0)
        {
            return null;
        }

        // Compares the stored int eventType with the enum's value and returns the first match that
        // is not closed, in list order.
        foreach (TreasureEventInfo info in treasureEventInfo) {
          if (info.eventType == (int) type && !info.IsClosed) { return info; }
        }
        return null;
    }

    public int GetRibonEventId()
    {
        for (int i = 0; i < treasureEventInfo.Count; i++)
        {
            // Only SKILL_EVENT entries are considered. The first one with a current term supplies
            // the id, and 0 means none is active.
            switch ((EventData.EVENT_TYPE)treasureEventInfo[i].eventType)
            {
                    case EventData.EVENT_TYPE.SKILL_EVENT:
                        TreasureEventTermInfo term = treasureEventInfo[i].GetCurrentEventTermInfo();
                        if(term != null)
                        {
                            return treasureEventInfo[i].eventId;
                        }
                        break;
            }
        }
        return 0;
    }
    
    public List<int> GetEventMonsterList(int eventId = 0)
    {
        List<int> monsterList = new List<int>();
        for (int i = 0; i < treasureEventInfo.Count; i++)
        {
            // An eventId of 0 or less collects monsters from every SKILL_EVENT entry; a positive
            // id restricts the scan to entries with that id.
            if(eventId > 0 && treasureEventInfo[i].eventId != eventId)
            {
                continue;
            }
            switch ((EventData.EVENT_TYPE)treasureEventInfo[i].eventType)
            {
                    case EventData.EVENT_TYPE.SKILL_EVENT:
                        TreasureEventTermInfo term = treasureEventInfo[i].GetCurrentEventTermInfo();
                        if(term != null)
                        {
                            for (int j = 0; j < term.SkillPatternDataList.Count; j++)
                            {
                                List<int> monsterListBySkillPattern = MonsterManager.Instance.GetMonsterListBySkillPattern(term.SkillPatternDataList[j]);
                                for (int k = 0; k < monsterListBySkillPattern.Count; k++)
                                {
                                    // Added without a duplicate check, so a monster matched by
                                    // several skill patterns appears once per pattern.
                                    monsterList.Add(monsterListBySkillPattern[k]);
                                }
                            }
                        }
                        break;
            }
        }
        return monsterList;
    }

    public void RemarkEventMonster()
    {
        // Runs only when GetRibonEventId finds an active skill event; the monster list for that
        // event is passed on to the user-monster data.
        int eventId = GetRibonEventId();
        if(eventId > 0)
        {
            List<int> monsterList = GetEventMonsterList(eventId);
            masterDataManager.Instance.userMonster.RemarkEventMonster(monsterList);
        }
    }
    
    public bool IsTreasureOpened()
    {
        // Only the first treasure entry decides the result; later valid entries are ignored.
        if(treasureEventInfo == null || treasureEventInfo.Count == 0 || treasureEventInfo[0] == null || !treasureEventInfo[0].IsValid)
        {
            return false;
        }
        return true;
    }
    
    public bool HasFeverTime()
    {
        // Depends on GetFeverIndex returning -1 when no entry is in fever.
        return (GetFeverIndex() >= 0);
    }
    
    public int GetFeverIndex()
    {
        int index = -1;
        if(treasureEventInfo != null)
        {
            // Returns the index of the first entry in fever, or -1 when the list is null or no
            // entry is in fever.
            for(int i = 0; i < treasureEventInfo.Count; i++)
            {
                if(treasureEventInfo[i].IsFeverValid)
                {
                    index = i;
                    break;
                }
            }
        }
        return index;
    }

    public bool IsSingleEventValid
    {
        get
        {
            bool valid = false;
            // True as soon as one single-event entry reports IsValid; false for a null or empty
            // dictionary.
            if(worldSingleEventInfo != null)
            {
                foreach(KeyValuePair<int, WorldSingleEventInfo> item in worldSingleEventInfo)
                {
                    if(item.Value.IsValid)
                    {
                        valid = true;
                        break;
                    }
                }
            }
            return valid;
        }
    }
    public bool IsSeedEventValid
    {
        get
        {
            bool valid = false;
            // Same rule as IsSingleEventValid, applied to seed events.
            if(worldSeedEventInfo != null)
            {
                foreach(KeyValuePair<int, WorldSeedEventInfo> item in worldSeedEventInfo)
                {
                    if(item.Value.IsValid)
                    {
                        valid = true;
                        break;
                    }
                }
            }
            return valid;
        }
    }

    public Dictionary<int, WorldSingleEventInfo> GetWorldSingleEventInfo()
    {
        // Builds a new dictionary holding only the valid entries, so adding or removing keys in
        // the result leaves the cache unchanged.
        Dictionary<int, WorldSingleEventInfo> dic = new Dictionary<int, WorldSingleEventInfo>();
        foreach (var item in worldSingleEventInfo.Keys)
        {
            if (!worldSingleEventInfo[item].IsValid)
            {
                continue;
            }
            dic.Add(item, worldSingleEventInfo[item]);
        }

        return dic;
    }

    public void UpdateWorldSingleEventInfo(Dictionary<int, WorldSingleEventInfo> dic)
    {
        // Replaces the reference wholesale; the passed dictionary becomes the cache, and later
        // changes to it show up here.
        worldSingleEventInfo = dic;
    }

    public void UpdateWorldSingleEventDetail(WorldSingleEventInfoDetail detail)
    {
        // Upsert keyed by the detail's WorldStageId: a later detail for the same stage replaces
        // the earlier one.
        if (!m_worldSingleEventDetail.ContainsKey(detail.WorldStageId))
        {
            m_worldSingleEventDetail.Add(detail.WorldStageId, detail);
        }
        else
        {
            m_worldSingleEventDetail[detail.WorldStageId] = detail;
        }
    }

    public WorldSingleEventInfoDetail GetWorldSingleEventDetail(int stageId)
    {
        if (m_worldSingleEventDetail.ContainsKey(stageId))
        {
            return m_worldSingleEventDetail[stageId];
        }

        return null;
    }

    public Dictionary<int,WorldSingleEventInfoDetail> GetWorldSingleEventDetailAll()
    {
        // Returns the internal dictionary itself, not a copy, so changes made through it alter the
        // cache.
        return m_worldSingleEventDetail;
    }
    
    public void AddDesentEventInfo(WorldDesentEventInfo info)
    {
        // Upsert keyed by EventThemeId: a later info for the same theme replaces the earlier one.
        if(!m_worldDesentEventInfo.ContainsKey(info.EventThemeId))
        {
            m_worldDesentEventInfo.Add(info.EventThemeId, info);
        }
        else
        {
            m_worldDesentEventInfo[info.EventThemeId] = info;
        }
    }

    public WorldDesentEventInfo GetDesentEventInfo(int eventThemeId)
    {
        if (m_worldDesentEventInfo.ContainsKey(eventThemeId))
        {
            return m_worldDesentEventInfo[eventThemeId];
        }

        return null;
    }
    
    public WorldDesentEventInfo GetOpenedDesentEventInfo()
    {
        // UIUtil.UtcNowTime is compared directly with each event's EventStartTime and
        // EventEndTime, so all three must use the same time units.
        int time = UIUtil.UtcNowTime;
        
        foreach (var pair in m_worldDesentEventInfo)
        {
            // The start is inclusive and the end exclusive. For example, with start 100 and end
            // 200, a time of 100 is open and a time of 200 is not. If several windows overlap, the
            // first in dictionary order is returned.
            if (time >= pair.Value.EventStartTime && time < pair.Value.EventEndTime)
            {
                return pair.Value;
            }
        }

        // Side effect: with no event in its window, the open flag read by IsDescentEventOpened is
        // cleared.
        m_isDescentEventOpened = false;
        return null;
    }

    private Dictionary<int, Dictionary<int, List<WorldStageRequirementItem>>> m_worldStageReItemList = new Dictionary<int, Dictionary<int, List<WorldStageRequirementItem>>>();
    
	public void SetWorldStageReItemList(int world, Dictionary<int, List<WorldStageRequirementItem>> data)
    {
        // Same world clamping and per-stage merge as InsertUserStageData; an empty data dictionary
        // adds no world key.
        if (world < MAIN_WORLD_ID)
        {
            world = MAIN_WORLD_ID;
        }
        foreach (var i in data)
        {
            if (!m_worldStageReItemList.ContainsKey(world))
            {
                m_worldStageReItemList[world] = new Dictionary<int, List<WorldStageRequirementItem>>();
            }
            m_worldStageReItemList[world][i.Key] = i.Value;
        }
    }

    public List<WorldStageRequirementItem> GetWorldStageRequirementItemList(int worldId, int stageId)
    {
        // Returns null when the world or stage is unknown. A known stage whose items all have
        // other Type values returns an empty list instead.
        if (m_worldStageReItemList == null || !m_worldStageReItemList.ContainsKey(worldId) ||
            !m_worldStageReItemList[worldId].ContainsKey(stageId))
        {
            return null;
        }

        List<WorldStageRequirementItem> itemList = new List<WorldStageRequirementItem>();
        foreach (var item in m_worldStageReItemList[worldId][stageId])
        {
            // Only items with Type 1 are returned, in their stored order.
            if (item.Type == 1)
            {
                itemList.Add(item);
            }
        }

        return itemList;
    }

    public WorldStageRequirementItem GetWorldStageRequirementItem(int worldId, int stageId, int index = 0)
    {
        // The index counts among the Type-1 items only. For example, index 0 is the first Type-1
        // item, even when other items come before it in storage.
        List<WorldStageRequirementItem> itemList = GetWorldStageRequirementItemList(worldId,stageId);
        if (itemList == null || index >= itemList.Count)
        {
            return null;
        }

        return itemList[index];
    }
    
    /// <summary>
    ///  特別需要かどうか
    ///  このエリアで、この属性の特別需要か
    /// </summary>
    /// <returns>The seasonal item.</returns>
    /// <param name="areaId">Area identifier.</param>
    /// <param name="targetType">Target type.</param>
    /// <param name="val">Value.</param>
    public bool IsSeasonalItem(int areaId , int assetCategoryId , int val)
    {
         //特別需要:全部
        if(SeasonalItemDic.ContainsKey(0))
        {
            int[][] arr = SeasonalItemDic[0];
            foreach(int[] areaArr in arr)
            {
                // Rows with fewer than two elements are skipped rather than indexed.
                if(areaArr.Length < 2) continue;
                //このエリアの特別需要
                if(areaArr[0] == assetCategoryId)
                {
                    //すべての値が対象
                    if(areaArr[1] == 0)
                    {
                        return true;
                    }
                    //特定の値が対象
                    if(areaArr[1] == val)
                    {
                        return true;
                    }
                }
            }
        }
        
        //特別需要:エリア
        if(SeasonalItemDic.ContainsKey(areaId))
        {
            int[][] arr = SeasonalItemDic[areaId];
            foreach(int[] areaArr in arr)
            {
                if(areaArr.Length < 2) continue;
                //このエリアの特別需要
                if(areaArr[0] == assetCategoryId)
                {
                    //すべての値が対象
                    if(areaArr[1] == 0)
                    {
                        return true;
                    }
                    //特定の値が対象
                    if(areaArr[1] == val)
                    {
                        return true;
                    }
                }
            }
        }
        
        return false;
    }

    public void SetTimeZoneRemainingSecond(int _remainingSecond)
    {
        // Records the local time together with the remaining seconds so that GetTimeZoneSecond can
        // count down from them.
        TimeZoneBaseTime = DateTime.Now;
        m_timeZoneRemainingSecond = _remainingSecond;
    }
    
    public int GetTimeZoneSecond()
    {
        TimeSpan span = DateTime.Now - TimeZoneBaseTime;
        // Remaining time-zone seconds minus whole seconds elapsed, floored at 0. For example, 3600
        // s remaining with 100.7 s elapsed gives 3500.
        int remainingSec = m_timeZoneRemainingSecond - (int)span.TotalSeconds;
        if(remainingSec < 0)
        {
            remainingSec = 0;
        }
        return remainingSec;
    }
    
    public AstralAreaInfo GetAstralAreaInfo(AstralMapDataManager.ASTRAL_TYPE type)
    {
        // The enum's integer value is the key into astralAreaInfoDic; types with no stored area
        // return null.
        int key = (int)type;

        if (astralAreaInfoDic.ContainsKey(key))
        {
            return astralAreaInfoDic[key];
        }

        return null;
    }
    
    public IStageInfo GetStageInfo( int stageId)
    {
        // Returns null for stage ids not loaded into StageDic.
        if (StageDic.ContainsKey(stageId))
        {
            return StageDic[stageId];
        }
        return null;
    }
    public Dictionary<int, IStageInfo> StageDic = new Dictionary<int, IStageInfo>();

    public Dictionary<int, UndergroundGateInfo> UndergroundGateDic = new Dictionary<int, UndergroundGateInfo>();

    public Dictionary<int, Dictionary<int, UndergroundLayerInfo>> UndergroundLayerDic =
        new Dictionary<int, Dictionary<int, UndergroundLayerInfo>>();

    public Dictionary<int, Dictionary<int, List<UndergroundStageInfo>>> UndergroundStageDic =
        new Dictionary<int, Dictionary<int, List<UndergroundStageInfo>>>();

    public Dictionary<int, CollaboGateInfo> CollaboGateDic = new Dictionary<int, CollaboGateInfo>();

    public Dictionary<int, Dictionary<int, CollaboLayerInfo>> CollaboLayerDic =
        new Dictionary<int, Dictionary<int, CollaboLayerInfo>>();

    public Dictionary<int, Dictionary<int, List<CollaboStageInfo>>> CollaboStageDic =
        new Dictionary<int, Dictionary<int, List<CollaboStageInfo>>>();
}
