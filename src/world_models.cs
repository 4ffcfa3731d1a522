/*
 * Turns server JSON for world events into the client's event models. Each event is parsed once
 * into a response_WORLD_GET_EVENTN_DATA, then CreateWorldEventData builds a WorldEventInfo from
 * it, adding banner data from master data, difficulty rows and the asset bundle path.
 * response_WORLD_GET_SCHEDULE_INFO reads the schedule lists and keeps them until its Create
 * methods are called. response_WORLD_MAP_ACTION_INFO reads per-map action counters and map values,
 * and its constructor also stores them on masterDataManager.Instance.worldQuestData.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Holds the raw fields of one world event as read from JSON. CreateWorldEventData turns them into
/// a WorldEventInfo.
/// </summary>
public class response_WORLD_GET_EVENTN_DATA
{
    public int worldEventId;
    public int worldStageId;
    public int worldStageType;
    public int eventType;
    public int worldPositionId;
    public int extraWorldPositionId;
    /// <summary>
    /// Keeps -1 when the constructor returns early. Otherwise it is read from "playableUserLevel"
    /// with -1 as the default argument.
    /// </summary>
    public int requiredRank = -1;
    public int difficulity;
    public int openTime;
    public string closeTime;
    public int remainingSecond;
    public int oneTimeFlg;
    public int needStamina;
    public int attribute;
    public int actionFlg;
    public int ExchangeNum;
    public int pushRecivedFlg;
    public int totalScore;
    public int rank;
    public int pushId;
    public int pushBaseSecond;
    public int bonusId;
    public string pushMessage;
    public JSONObject difficultyJsonData;
    public JSONObject bannerInfo;
    public string bannerPath;
    public string message;
    public bool positionBonusFlg;
    public bool forceGPSFlg;
    public int SpecialPriorityValue;
    public string SpecialPriorityMsg;
    public int WorldEventThemeId;
    public int EventThemeType;
    public string EventThemeName;
    public string EventThemeShortName;
    public int BannerIconPriority;
    public int KeyItemId;
    public bool HasKeyFlg;
    public int keyInfoDispType;
    public WorldEventInfo.MAP_SIZE mapSize;
    public bool IsForceOpen = false;
    public bool ForceOpenRepaymentFlg = false;
    public int ForceExpireTime = 0;

   public int SingleDifficultyFlg = 0;
   public int ViewFlgs = 0;

    /// <summary>
    /// Filled from "killerList" and "episodeList". CreateWorldEventData hands these array
    /// references on to the WorldEventInfo without copying them.
    /// </summary>
    private int[] m_KillerMonsters;
    private int[] m_EpisodeMonsters;

    public response_GET_ASSET_BUNDLE_INFO_ITEM assetBundleInfo;

    public response_WORLD_GET_EVENTN_DATA(JSONObject json)
    {
        // A null object, or one without "worldEventId", leaves every field at its initializer:
        // zero, null or false, with requiredRank at -1.
        if (json == null || !json.HasField("worldEventId"))
            return;
        worldEventId = json.GetInt("worldEventId");
        // "expireTime" is read only for the event id equal to
        // ForceStageInfo.FORCE_OPENED_EVENT_ID. Every other event keeps ForceExpireTime at 0 and
        // IsForceOpen false.
        if (worldEventId == ForceStageInfo.FORCE_OPENED_EVENT_ID)
        {
            IsForceOpen = true;
            ForceExpireTime = json.GetInt("expireTime");
        }
        worldStageId = json.GetInt("worldStageId");
        // Unlike most fields here, eventType passes 7 as the default argument to GetInt.
        eventType = json.GetInt("eventType", 7);
        worldStageType = json.GetInt("worldStageType");
        worldPositionId = json.GetInt("worldPositionId");
        extraWorldPositionId = json.GetInt("exWorldPositionId");
        bonusId = json.GetInt("bonusId");
        openTime = json.GetInt("openTime");
        closeTime = json.GetString("closeTime");
        remainingSecond = json.GetInt("remainingSecond");
        oneTimeFlg = json.GetInt("firstTimeOnlyFlg");
        needStamina = json.GetInt("needStamina");
        attribute = json.GetInt("attribute");
        actionFlg = json.GetInt("actionFlg");
        pushRecivedFlg = json.GetInt("pushRecivedFlg");
        totalScore = json.GetInt("totalScore");
        rank = json.GetInt("rank");
        // Any nonzero value counts as true here and for positionBonusFlg. HasKeyFlg and
        // ForceOpenRepaymentFlg instead need a value above zero, so -1 gives true for forceGPS but
        // false for hasKey.
        forceGPSFlg = (0 == json.GetInt("forceGPS")) ? false : true;
        message = json.GetString("ballonText");
        requiredRank = json.GetInt("playableUserLevel",-1);
        SpecialPriorityValue = json.GetInt("recommendPriority", 0);
        SpecialPriorityMsg = json.GetString("infoMessage");
        WorldEventThemeId = json.GetInt("worldEventThemeId", 0);
        EventThemeType = json.GetInt("worldEventThemeType", 0);
        EventThemeName = json.GetString("worldEventThemeName");
        EventThemeShortName = json.GetString("worldEventThemeShortName");
        BannerIconPriority = json.GetInt("bannerIconPriority");
        KeyItemId = json.GetInt("keyItemId", 0);
        ExchangeNum = json.GetInt("exchangeNum");
        HasKeyFlg = 0 < json.GetInt("hasKeyFlg");
        keyInfoDispType = json.GetInt("keyInfoDispType");
        ForceOpenRepaymentFlg = 0 < json.GetInt("repaymentFlg");
        // The cast from int is not checked, so a value that matches no MAP_SIZE member is still
        // stored.
        mapSize = (WorldEventInfo.MAP_SIZE)json.GetInt("mapSize");
        m_KillerMonsters = json.GetIntArray("killerList");
        m_EpisodeMonsters = json.GetIntArray("episodeList");

        pushId = json.GetInt("pushId");
        pushBaseSecond = json.GetInt("basePushSecond");
        // The localized PUSH_MESSAGE_TEXT string is passed as the default argument, used in place
        // of a server value for "pushMessage".
        pushMessage = json.GetString("pushMessage", UIManager.LocalizeKey("PUSH_MESSAGE_TEXT"));
        positionBonusFlg = (0 == json.GetInt("positionBonusFlg")) ? false : true;

        difficultyJsonData = json.GetJSONObject("difficultyRelatedData");
        
        // The asset bundle item is built only when the "assetbundle" object is present. Otherwise
        // assetBundleInfo stays null and CreateWorldEventData leaves FilePath unset.
        JSONObject assetInfo = json.GetJSONObject("assetbundle");
        if (assetInfo != null)
        {
            assetBundleInfo = new response_GET_ASSET_BUNDLE_INFO_ITEM(assetInfo);
        }

        bannerInfo = json.GetJSONObject("bannerAssetbundle");

        SingleDifficultyFlg = json.GetInt("singleDifficultyFlg", 0);
        ViewFlgs = json.GetInt("viewFlgs");
    }

    /// <summary>
    /// _index selects the downloaded banner slot. The default of -1 skips the download branch, and
    /// CreateWorldEventScheduleInfo uses that default.
    /// </summary>
    public WorldEventInfo CreateWorldEventData(int _index = -1)
    {
        WorldEventInfo eInfo = new WorldEventInfo();
        eInfo.WorldEventId = worldEventId;
        eInfo.WorldStageId = worldStageId;
        eInfo.WorldStageType = worldStageType;
        eInfo.EventType = eventType;
        eInfo.WorldPositionId = worldPositionId;
        eInfo.ExtraWorldPositionId = extraWorldPositionId;
        eInfo.RequiredRank = requiredRank;
        eInfo.MapSize = mapSize;
        eInfo.BonusId = bonusId;
        eInfo.OpenTime = openTime;
        eInfo.CloseTime = closeTime;
        eInfo.RemainingSecond = remainingSecond;
        // Only exactly 1 gives true here and for ActionFlag and PushRecivedFlg. A value of 2 gives
        // false, unlike the nonzero tests used in the constructor.
        eInfo.OneTimeFlag = oneTimeFlg == 1?true:false;
        eInfo.NeedStamina = needStamina;
        eInfo.Attribute = attribute;
        eInfo.ActionFlag = actionFlg == 1;
        eInfo.PushRecivedFlg = pushRecivedFlg == 1;
        eInfo.HasPositionBonus = positionBonusFlg;
        eInfo.IsForceGPS = forceGPSFlg;
        eInfo.Message = message;
        eInfo.PushId = pushId;
        eInfo.PushBaseSecond = pushBaseSecond;
        eInfo.PushMessage = pushMessage;
        // Set to -1 first. SetRocommendPriority runs at the end of this method, after every field
        // and difficulty entry has been set.
        eInfo.RecommendPriority = -1;
        eInfo.SpecialPriority = SpecialPriorityValue;
        eInfo.SpecialPriorityMsg = SpecialPriorityMsg;
        eInfo.WorldEventThemeId = WorldEventThemeId;
        eInfo.EventThemeType = EventThemeType;
        eInfo.EventThemeName = EventThemeName;
        eInfo.EventThemeShortName = EventThemeShortName;
        eInfo.BannerIconPriority = BannerIconPriority;
        eInfo.IsForceOpend = IsForceOpen;
        eInfo.ForceExpireTime = ForceExpireTime;
       eInfo.SingleDifficultyFlg = SingleDifficultyFlg;
       eInfo.ViewFlgs = ViewFlgs;
        eInfo.KeyItemId = KeyItemId;
        eInfo.HasKey = HasKeyFlg;
        eInfo.keyInfoDispType = keyInfoDispType;
        eInfo.ForceOpenRepaymentFlg = ForceOpenRepaymentFlg;
        eInfo.ExchangeNum = ExchangeNum;

        eInfo.KillerMonsters = m_KillerMonsters;
        eInfo.EpisodeMonsters = m_EpisodeMonsters;
        
        // A banner path from master data for this stage takes precedence. The server's
        // bannerAssetbundle object is used only when master data returns null.
        WorldEventInfo masterData = masterDataManager.Instance.getWorldEventInfoForBanner(worldStageId);
        if ( masterData != null )
        {
            eInfo.BannerFilePath = masterData.BannerFilePath;
        }
        else if ( bannerInfo != null )
        {
            if ( _index >= 0 )
            {
                eInfo.BannerFilePath = masterDataManager.Instance.shirenBannerFilePath;
                string bannerFilename = masterDataManager.Instance.shirenBannerAccessPath;

                int ver = bannerInfo.GetInt("version", 0);

                // Nothing is formatted or downloaded when either master path template is null or
                // empty. In that case BannerFilePath keeps the unformatted master value.
                if (!string.IsNullOrEmpty(eInfo.BannerFilePath) && !string.IsNullOrEmpty(bannerFilename))
                {
                    eInfo.BannerFilePath = UIUtil.Format(eInfo.BannerFilePath, _index);
                    // "D4" pads the id to four digits, so 12 becomes "0012". This text and the
                    // bundle "version" (0 when absent) fill the access path template.
                    string monsterId = eInfo.MonsterId1.ToString("D4");
                    bannerFilename = UIUtil.Format(bannerFilename, monsterId, ver);
                    eInfo.DownLoadBannerImage(eInfo.BannerFilePath, bannerFilename, _index);
                }
            }
        }

        // The check asks IsProperArray with the "difficulty" key, and the loop then reads each
        // element of difficultyJsonData. Each element becomes one WorldEventDifficultyInfo, added
        // in array order.
        if (difficultyJsonData != null && difficultyJsonData.IsProperArray("difficulty"))
        {
            for (int i = 0; i < difficultyJsonData.Count; ++i)
            {
                WorldEventDifficultyInfo info = new WorldEventDifficultyInfo();
                info.WorldStageId = difficultyJsonData[i].GetInt("worldStageId");
                info.AbsoluteDifficulty = difficultyJsonData[i].GetInt("difficultyLevel");
                info.Difficulty = difficultyJsonData[i].GetInt("difficulty");
                info.NeedStamina = difficultyJsonData[i].GetInt("needStamina");
                info.Rank = difficultyJsonData[i].GetInt("rank");
                info.TotalScore = difficultyJsonData[i].GetInt("totalScore");
                info.HasSingleChallenged = 0 != difficultyJsonData[i].GetInt("singleChallengedFlg");
                info.HasMultiChallenged = 0 != difficultyJsonData[i].GetInt("multiChallengedFlg");
                info.IsClear = 0 != difficultyJsonData[i].GetInt("clearFlg");
                info.IsNew = 0 != difficultyJsonData[i].GetInt("newFlg");
                info.IsComplete = 0 != difficultyJsonData[i].GetInt("completeFlg");

                // "averageClearInfo" is optional. When it is missing, the three average fields are
                // not assigned here.
                JSONObject averageClilearInfo = difficultyJsonData[i].GetJSONObject("averageClearInfo");
                if (averageClilearInfo != null)
                {
                    info.AverageRank = averageClilearInfo.GetInt("rank");
                    info.AverageMonsterLevel = averageClilearInfo.GetInt("level");
                    info.AverageSouls = averageClilearInfo.GetInt("souls");
                }

                info.BossHp = difficultyJsonData[i].GetInt("hp");
                info.BossAtk = difficultyJsonData[i].GetInt("attack");
                info.DropConfirmMonsterNum = difficultyJsonData[i].GetInt("dropConfirmMonsterNum");

                // The child objects are passed as returned, even if null. How null is handled is
                // left to GaugePrize.CreateByJson and StageStatus.CreateByJson.
                info.GaugePrize = GaugePrize.CreateByJson( difficultyJsonData[i].GetJSONObject("gaugePrize") );
                info.StageStatusList = StageStatus.CreateByJson(difficultyJsonData[i].GetJSONObject("stageStatus"));

                eInfo.AddDifficultyInfo(info);
            }
        }

        if (assetBundleInfo != null)
        {
            AssetBundleVersionInfo assetInfo = assetBundleInfo.CreateAssetBundleVersionInfo();
            if (assetInfo != null)
            {
                string path = assetInfo.FileName;
                // Strips the extension but keeps the folder. For example, "events/stage01.bundle"
                // becomes "events/stage01". The separator is always a forward slash.
                eInfo.FilePath = System.IO.Path.GetDirectoryName(path) + "/" + System.IO.Path.GetFileNameWithoutExtension(path);
            }
        }

        eInfo.SetRocommendPriority();
        return eInfo;
    }

}

/// <summary>
/// Parses one schedule response into lists of world, seed (daily dungeon), treasure and tower
/// events. The Create methods then hand these to callers.
/// </summary>
public class response_WORLD_GET_SCHEDULE_INFO : responseBase
{
    private List<response_WORLD_GET_EVENTN_DATA> worldEventList = new List<response_WORLD_GET_EVENTN_DATA>();
    private Dictionary<int, WorldSeedEventInfo> worldSeedEventList = new Dictionary<int, WorldSeedEventInfo>();
    private List<TreasureEventInfo> treasureEventList = new List<TreasureEventInfo>();
    private response_WORLD_TOWER_EVENT_DATA towerEventData;
    public bool borgRibbonFlg
    {
        get;
        private set;
    }

    /// <summary>
    /// Set true only when dailyDungeonInfo.dungeonData has a "webviewFlg" above zero.
    /// </summary>
    public bool m_soulgateWebViewFlg = false;

    public response_WORLD_GET_SCHEDULE_INFO(JSONObject json)
    {
        JSONObject worldEventInfoJson = json.GetJSONObject("worldEventInfo");

        // World events are parsed only when the "worldEventInfo" object passes IsProperArray for
        // "worldEventId". Otherwise the list stays empty.
        if (worldEventInfoJson != null && worldEventInfoJson.IsProperArray("worldEventId"))
        {
            for (int i = 0; i < worldEventInfoJson.Count; ++i)
            {
                worldEventList.Add(new response_WORLD_GET_EVENTN_DATA(worldEventInfoJson[i]));
            }
        }

        JSONObject seedInfoJson = json.GetJSONObject("dailyDungeonInfo");
        if (seedInfoJson != null)
        {
            JSONObject eventJson = seedInfoJson.GetJSONObject("dungeonList");
            if (eventJson != null && eventJson.IsProperArray("worldDailyDungeonId"))
            {
                for (int i = 0; i < eventJson.Count; ++i)
                {
                    WorldSeedEventInfo info = new WorldSeedEventInfo(eventJson[i]);
                    // Duplicate seed event ids are logged and skipped, so the first entry with a
                    // given id is the one kept.
                    if (worldSeedEventList.ContainsKey(info.WorldSeedEventId))
                    {
                        UnityEngine.Debug.LogWarning("try add same key!! WorldSeedEventId === " + info.WorldSeedEventId);
                        continue;
                    }
                    worldSeedEventList.Add(info.WorldSeedEventId, info);
                }
            }

            JSONObject dungeonData = seedInfoJson.GetJSONObject("dungeonData");
            if (dungeonData != null)
            {
                m_soulgateWebViewFlg = 0 < dungeonData.GetInt("webviewFlg");
            }
        }

        JSONObject treasureEventInfoJson = json.GetJSONObject("treasureEventInfo");
        // Treasure events are parsed only when "treasureEventInfo" passes IsProperArray for
        // "informationId"; otherwise the list stays empty.
        if (treasureEventInfoJson != null && treasureEventInfoJson.IsProperArray("informationId"))
        {
            for ( int i = 0; i < treasureEventInfoJson.Count; ++i )
            {
                treasureEventList.Add(new TreasureEventInfo(treasureEventInfoJson[i]));
            }
        }

        JSONObject towerEventInfoJson = json.GetJSONObject("towerEventInfo");
        if ( towerEventInfoJson != null )
        {
            // Without "towerEventInfo", towerEventData is null and CreateWorldTowerEventInfo
            // returns null.
            towerEventData = new response_WORLD_TOWER_EVENT_DATA(towerEventInfoJson);
        }
        else {
            towerEventData = null;
        }
    }

    /// <summary>
    /// Builds a new WorldEventInfo from every parsed event on each call, keyed by WorldPositionId.
    /// </summary>
    public Dictionary<int, WorldEventInfo> CreateWorldEventScheduleInfo()
    {
        Dictionary<int, WorldEventInfo> wInfoList = new Dictionary<int, WorldEventInfo>();
        foreach (response_WORLD_GET_EVENTN_DATA data in worldEventList)
        {
            WorldEventInfo info = data.CreateWorldEventData();
            // The indexer overwrites, so when two events share a position, the later one in list
            // order replaces the earlier one.
            wInfoList[info.WorldPositionId] = info;
        }

        return wInfoList;
    }

    /// <summary>
    /// Returns the stored dictionary itself, not a copy, so a caller that changes it also changes
    /// this object's state. CreateWorldTreasureEventInfo does the same with its list.
    /// </summary>
    public Dictionary<int, WorldSeedEventInfo> CreateWorldSeedEventInfo()
    {
        return worldSeedEventList;
    }

    public List<TreasureEventInfo> CreateWorldTreasureEventInfo()
    {
        return treasureEventList;
    }

    public WorldTowerEventInfo CreateWorldTowerEventInfo()
    {
        if (towerEventData != null)
        {
            return towerEventData.CreateWorldTowerEventData();
        }
        return null;
    }
}

/// <summary>
/// Reads per-action progress and per-map integer values, and publishes both dictionaries to the
/// shared worldQuestData.
/// </summary>
public class response_WORLD_MAP_ACTION_INFO : responseBase
{
    public Dictionary<int, WorldMapActionInfo> worldActionDataList = new Dictionary<int, WorldMapActionInfo>();
    public Dictionary<int, int> worldMapDataList = new Dictionary<int, int>();

    public response_WORLD_MAP_ACTION_INFO(JSONObject json)
    {
        if (json == null)
            return;

        JSONObject mapActionInfo = json.GetJSONObject("worldMapActionInfo");
        // Accepts either a wrapper object with "worldMapActionInfo" or the action info at the top
        // level of the response.
        if (mapActionInfo == null)
            mapActionInfo = json;

        JSONObject actionData = mapActionInfo.GetJSONObject("ActionData");        

        if (actionData != null && actionData.keys != null)
        {
            // Each key must parse as an int, or int.Parse throws. Keys that parse to the same
            // number, such as "1" and "01", make Dictionary.Add throw. Empty keys are skipped here
            // but not in the MapData loop.
            foreach (string key in actionData.keys)
            {
                if (!string.IsNullOrEmpty(key))
                {
                    JSONObject jsonData = actionData.GetJSONObject(key);
                    response_WORLD_MAP_ACTION_DATA res = new response_WORLD_MAP_ACTION_DATA(jsonData);
                    worldActionDataList.Add(int.Parse(key), res.CreateMapActionData());
                }
            }
        }

        JSONObject mapData = mapActionInfo.GetJSONObject("MapData");
        if (mapData != null && mapData.keys != null)
        {
            foreach (string key in mapData.keys)
            {
                worldMapDataList.Add(int.Parse(key), mapData.GetInt(key));
            }
        }
        
        // Constructing this response replaces the worldQuestData dictionaries with the ones built
        // here, even when both are empty.
        WorldQuestData worldData = masterDataManager.Instance.worldQuestData;
        worldData.mapActionInfo = worldActionDataList;
        worldData.mapDataInfo  = worldMapDataList;
    }
}

/// <summary>
/// Raw counters for one map action, copied into a WorldMapActionInfo by CreateMapActionData.
/// </summary>
public class response_WORLD_MAP_ACTION_DATA
{
    public int actionID;
    public int currentCount;
    public int lastTimeStamp;
    public int extraValue;

    public response_WORLD_MAP_ACTION_DATA(JSONObject json)
    {
        // A null object, or one without "ActionID", leaves all four fields at 0.
        // CreateMapActionData then returns an info with zeros.
        if (json == null || !json.HasField("ActionID"))
            return;

        actionID = json.GetInt("ActionID");
        currentCount = json.GetInt("CurrentCount");
        lastTimeStamp = json.GetInt("LastTimeStamp");
        extraValue = json.GetInt("ExtraValue");
    }

    public WorldMapActionInfo CreateMapActionData()
    {
        WorldMapActionInfo info = new WorldMapActionInfo();
        info.ActionID = this.actionID;
        info.CurrentCount = this.currentCount;
        info.LastTimeStamp = this.lastTimeStamp;
        info.ExtraValue = this.extraValue;
        return info;
    }
}
