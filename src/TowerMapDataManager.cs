/*
 * Keeps one long-lived tower map manager: it builds the tower map scene object and its themed
 * asset prefab on demand, and loads stage-to-path lookups, path layouts and actions from text
 * assets chosen by the current event's background theme. Server data arrives through
 * LoadMapDataFromJson, which fills the world quest data with event info, saved path progress and
 * boss boosts. LoadPathProgress copies that progress into the pending progress table, and
 * LoadMapPaths builds MapPath objects through LoadMapFromFile and SetPathProgressions, which
 * consume and then discard that table. SaveData and AdvancePathForStageID take a fresh snapshot of
 * path progress for saving. The last path and node the player used are kept in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class TowerMapDataManager : MonoBehaviour, IWorldMapDataManager
{
    public const int TOWER_AREA_TYPE = 4;
    public const int TOWER_POSITION_ID = 18;

    /// <summary>
    /// Created on the first read of Instance and cleared by DestroyDataManager; padlock makes that
    /// creation happen once even when Instance is first read from more than one thread.
    /// </summary>
    private static TowerMapDataManager _instance = null;
    private static readonly object padlock = new object();

    /// <summary>
    /// The instantiated tower map. The TowerMap getter builds it, and DestroyWorld destroys it and
    /// sets it back to null.
    /// </summary>
    GameObject towerMap = null;
    /// <summary>
    /// Starts true and is only ever set to true again, in DestroyWorld; IsFinishedLoadingAssets
    /// reports it.
    /// </summary>
    private bool m_finishedLoadingAssets = true;

    /// <summary>
    /// Set by ForceAllProgression and never cleared here; while set, SetPathProgressions puts every
    /// path loaded afterwards at progress 99999999.
    /// </summary>
    private bool m_forceProgression = false;

    public GameObject TowerMap
    {
        get
        {
            // MakeTowerMap sets m_mapLoading and only DestroyWorld clears it, so after one build
            // attempt, including one whose error was caught, this getter does not build again
            // until DestroyWorld runs. Until then it returns whatever towerMap holds, which may be
            // null.
            if(towerMap == null && !m_mapLoading)
            {
                towerMap = MakeTowerMap();
            }
            return towerMap;
        }
    }
    
    /// <summary>
    /// LoadActions rebuilds m_ActionID, m_ActionTag and m_ActionList together as parallel lists,
    /// with a "Default" entry with id 0 at index 0, so one index addresses the same action in all
    /// three.
    /// </summary>
    private List<int> m_ActionID;
    private List<string> m_ActionTag;
    private List<WorldMapAction> m_ActionList;
    private Dictionary<int, WorldMapUsedAction> m_UsedActions;
    private Dictionary<int, Dictionary<string, int>> m_actionData;
    public Dictionary<int, Dictionary<string, int>> SaveActionData
    {
        get
        {
            return m_actionData;
        }
    }

    /// <summary>
    /// Pending progress keyed by path number. LoadPathProgress, SaveData and the teardown step in
    /// LoadMapPaths fill it, and SetPathProgressions reads it. LoadMapPaths sets it to null after
    /// building paths, so HasUpdatedPathData is true only between a fill and the next rebuild.
    /// </summary>
    private Dictionary<int, int> m_PathInfo;
    public Dictionary<int, int> SavePathData
    {
        get
        {
            return m_PathInfo;
        }
    }

    /// <summary>
    /// Built map paths keyed by path number, replaced each time LoadMapPaths runs.
    /// </summary>
    private Dictionary<int, MapPath> m_Paths;
    public Dictionary<int, MapPath> MapPaths 
    {
        get
        {
            return m_Paths;
        }
    } 

    /// <summary>
    /// Read only in LoadMapFromFile, and only when no world quest data exists, to pick the theme
    /// folder name.
    /// </summary>
    public enum TOWER_TYPE
    {
        FIRE = 0,
        WATER,
        EARTH,
        LIGHT,
        DARK,
        COLLABORATION,
        ALL_ATTRIBUTES,
        SPECIAL,
    };

    /// <summary>
    /// Set by LoadPathProgress and by LoadMapPaths when it snapshots existing paths.
    /// AdvancePathForStageID checks it so it does not overwrite that progress with server data.
    /// </summary>
    bool m_progressLoadedFromServer = false;
    bool m_mapLoading = false;
    /// <summary>
    /// Set when MakeTowerMap catches an exception and cleared by DestroyWorld.
    /// </summary>
    bool m_mapLoadingError = false;
    public bool IsLoadingError() { return m_mapLoadingError; }

    /// <summary>
    /// Maps a stage id to a two-element list [path number, progress index] read from
    /// TowerDungeonData. GetRefDictionary builds it on first use and rebuilds it after each map
    /// build.
    /// </summary>
    Dictionary<int, List<int>> m_Dungeon2ProgressRefDict;

    // World Map Assets Loaded
    private GameObject m_worldMapAssets = null;
    /// <summary>
    /// The WorldMapSpriteMap component on the current asset instance. It is null after DestroyWorld
    /// or ForceReloadMapAssets.
    /// </summary>
    private WorldMapSpriteMap m_spriteMap = null;

    /// <summary>
    /// Set by ForceReloadMapAssets and never cleared here, so once set, every later MakeTowerMap
    /// destroys and reloads the asset prefab instead of reusing it.
    /// </summary>
    bool m_forceReloadMapAssets = false;
    /// <summary>
    /// The path number that the next path load flags with SetNewProgress(true). -1 means none.
    /// AdvancePathForStageID sets it, and LoadMapPaths resets it after one rebuild.
    /// </summary>
    int m_setPathToNew = -1;

    /// <summary>
    /// Destroys the map and asset instances and resets the loading flags so the TowerMap getter
    /// builds again. The m_Paths dictionary and its progress are kept; only their drawables are
    /// cleared.
    /// </summary>
    public void DestroyWorld()
    {
        m_mapLoading = false;
        m_mapLoadingError = false;
        if (m_worldMapAssets != null)
        {
            GameObject.Destroy(m_worldMapAssets);
        }
        GameObject.Destroy(towerMap);
        towerMap = null;
        m_worldMapAssets = null;
        m_spriteMap = null;
        m_finishedLoadingAssets = true;
        if (m_Paths != null)
        {
            foreach (var path in m_Paths)
            {
                path.Value.ClearDrawables();
            }
        }
    }

    /// <summary>
    /// After _instance is cleared, the next read of Instance creates a new GameObject and
    /// component, which starts with empty state.
    /// </summary>
    public void DestroyDataManager()
    {
        DestroyWorld();
        _instance = null;
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Instantiates the tower map, reuses or loads the themed asset prefab, parents it under the
    /// map's "Root" child, then refreshes the stage lookup and progress. Any exception is logged
    /// and recorded in m_mapLoadingError, and whatever towerMap holds at that point is returned.
    /// </summary>
    private GameObject MakeTowerMap()
    {
        m_mapLoading = true;
        // Reused below as the bundle url once "_" and the theme are appended. For example, theme
        // "Fire" gives "WorldMap/TowerMap_Fire" and the asset name "TowerMapAssets_Fire".
        string path = "WorldMap/TowerMap";
        try
        {
            if (towerMap == null)
            {
                towerMap = (GameObject)GameObject.Instantiate(Resources.Load(path, typeof(GameObject)));

                // The asset prefab survives between builds unless a reload was forced or no
                // instance exists, so a rebuilt map reattaches the existing asset object.
                if (m_forceReloadMapAssets || m_worldMapAssets == null)
                {
                    if (m_worldMapAssets != null)
                    {
                        GameObject.Destroy(m_worldMapAssets);
                    }
                    // With no tower event info the theme stays empty, so the resource names end in
                    // a bare "_".
                    string certainTowerMapName = string.Empty;
                    WorldTowerEventInfo towerEventInfo = masterDataManager.Instance.worldQuestData.towerEventInfo;
                    if (towerEventInfo != null)
                    {
                        certainTowerMapName = towerEventInfo.BackgroundTheme;
                    }
                    Debug.LogWarning("[Tower Map Assets] Loading (sync) " + certainTowerMapName);
                    path = path + "_" + certainTowerMapName;

                    if (APIAgent.Instance != null && APIAgent.Instance.IsUseAssetBundle)
                    {
                        m_worldMapAssets = AssetManager.LoadGameObject(
                            path,   //url
                            "TowerMapAssets_" + certainTowerMapName,   // asset path
                            typeof(GameObject),
                            true,   // need cache
                            false,  // load as is ignore variant
                            false,  // not try next version if failed
                            false, 
                            null    // call back after loaded
                            ) as GameObject;

                        // The bundle returns a prefab that is instantiated here. The instance gets
                        // a fixed name so it does not carry the themed or "(Clone)" name.
                        m_worldMapAssets = GameObject.Instantiate(m_worldMapAssets);
                        m_worldMapAssets.name = "TowerMapAssets";
                    }
                    else
                    {
                        m_worldMapAssets = (GameObject)GameObject.Instantiate(Resources.Load("WorldMap/TowerMapAssets_" + certainTowerMapName, typeof(GameObject)));
                        m_worldMapAssets.name = "TowerMapAssets";
                    }
                }
                m_spriteMap = m_worldMapAssets.GetComponent<WorldMapSpriteMap>();

                // The asset instance must sit under the map's "Root" child. If that child is
                // missing, root is null and the parenting depends on UIUtil.SetParent.
                Transform root = towerMap.transform.FindChild("Root");
                UIUtil.SetParent(m_worldMapAssets.transform, root, true);

                towerMap.name = "TowerMap";
            }

            // Runs on the singleton instance, and runs even when towerMap already existed, so the
            // stage lookup and pending progress follow the theme now stored in the world quest
            // data.
            _instance.GetRefDictionary();
            _instance.LoadPathProgress();
        }
        catch(Exception ex)
        {
            Debug.LogError("Error Loading Tower Map: " + ex);
            m_mapLoadingError = true;
        }

        // Runs after success and after failure, so resources loaded through Resources and no
        // longer referenced are released.
        Resources.UnloadUnusedAssets();
        return towerMap;
    }

    public WorldMapSpriteMap GetSpriteMap()
    {
        return m_spriteMap;
    }

    /// <summary>
    /// Destroys the asset instance at once, but the tower map itself stays. New assets are loaded
    /// only when MakeTowerMap next runs, which needs towerMap to be null.
    /// </summary>
    public void ForceReloadMapAssets()
    {
        Debug.LogWarning("[Tower Map Assets] Forcing reload!");
        m_forceReloadMapAssets = true;
        if (m_worldMapAssets != null)
        {
            GameObject.Destroy(m_worldMapAssets);
        }
        m_spriteMap = null;
        m_worldMapAssets = null;
    }

    public bool IsWorldMapLoaded()
    {
        return towerMap != null;
    }

    public bool IsFinishedLoadingAssets()
    {
        return m_finishedLoadingAssets;
    }

    /// <summary>
    /// Both stored values default to 0 when the keys have never been written.
    /// </summary>
    public int GetLastPathUsed()
    {
        return PlayerPrefs.GetInt("TowerLastPath",0);
    }

    public int GetLastNodeUsed()
    {
        return PlayerPrefs.GetInt("TowerLastProgress",0);
    }

    /// <summary>
    /// Stores the object's return point only when both return values are non-negative and that path
    /// has already reached the return progress. For example, a return point of path 2 at progress 5
    /// is skipped while GetProgress(2) is 4.
    /// </summary>
    public void SetLastPathAndProgress(MapObject mapObject)
    {
        if (mapObject != null && mapObject.GetReturnToPath() >= 0 && mapObject.GetReturnToProgress() >= 0)
        {
            int pathProgress = GetProgress(mapObject.GetReturnToPath());
            if (pathProgress >= mapObject.GetReturnToProgress())
            {
                SetLastPathAndProgress(mapObject.GetReturnToPath(), mapObject.GetReturnToProgress());
            }
        }
    }

    /// <summary>
    /// Ids of 0 or less are ignored. A stage shown with the boss image keeps the stored position
    /// unchanged. Other stages store their path and progress from the stage lookup, and the log
    /// line is written whether or not a value was stored.
    /// </summary>
    public void SetLastPathAndProgress(int dungeonID)
    {
        if (dungeonID > 0)
        {
            if (this.towerMap != null)
            {
                WorldMap worldMap = this.towerMap.GetComponent<WorldMap>();
                if (worldMap != null)
                {
                    // boss stage? don't change path
                    MapObject mapObject = worldMap.GetMapObjectFromStageId(dungeonID);
                    if (mapObject != null)
                    {
                        if (mapObject.GetType() == MapObject.MapObjectType.STAGE)
                        {
                            // A bit test on the special value, so any other flags set alongside
                            // IS_BOSS_IMAGE do not change the result.
                            if ((mapObject.GetSpecialValue() & MapObjectLevel.IS_BOSS_IMAGE) > 0)
                            {
                                return;
                            }
                        }
                    }
                }
            }

            List<int> pathAndProgress = GetPathAndProgress(dungeonID);
            // GetPathAndProgress returns [-1, -1] for a stage that is not in the lookup, so
            // unknown stages store nothing.
            if (pathAndProgress[0] >= 0 && pathAndProgress[1] >= 0)
            {
                SetLastPathAndProgress(pathAndProgress[0], pathAndProgress[1]);
            }
            Debug.LogWarning("TowerMapDataManager - Update last Stage id : " + dungeonID + "  last path: " + GetLastPathUsed() 
            + "   lastNode: " + GetLastNodeUsed());
        }
    }

    /// <summary>
    /// Writes both keys and calls Save at once, so the pair is written to disk together.
    /// </summary>
    public void SetLastPathAndProgress(int path, int progress)
    {
        PlayerPrefs.SetInt("TowerLastPath", path);
        PlayerPrefs.SetInt("TowerLastProgress", progress);
        PlayerPrefs.Save();
    }

    //==========================
    // Singleton section
    //==========================
    public static TowerMapDataManager Instance
    {
        // Creates the component on a new object on first access. DontDestroyOnLoad keeps it and
        // its loaded state across scene changes.
        get
        {
            lock (padlock)
            {
                if (_instance == null)
                {
                    GameObject gameObject = new GameObject("SINGLETON::TowerMapDataManager");
                    GameObject.DontDestroyOnLoad(gameObject);
                    _instance = gameObject.AddComponent<TowerMapDataManager>();
                }
                return _instance;
            }
        }
    }
    /// <summary>
    /// Reports whether the singleton exists without creating it, unlike reading Instance.
    /// </summary>
    public static bool IsCreated
    {
        get
        {
            if (_instance != null)
            {
                return true;
            }
            return false;
        }
    }

    // public API
    public bool HasUpdatedActionData()
    {
        return m_actionData != null;
    }
    public bool HasUpdatedPathData()
    {
        return m_PathInfo != null;
    }

    /// <summary>
    /// Stores the callbacks and sends the tower info request with needGuild set to true. A second
    /// call before the reply replaces the stored callbacks, so only the latest pair runs.
    /// </summary>
    public void APIToEnterTowerMap(Action success, Action fail)
    {
        m_enter_success = success;
        m_enter_fail = fail;

        APIAccessParameter aap = new APIAccessParameter();
        aap.m_parameterDictionary = new Dictionary<string, object>();
        aap.m_parameterDictionary.Add("needGuild", true);
        // The reply handlers are given as method names on Instance, so EnterAPI_Success and
        // EnterAPI_Fail must keep those names.
        APIAgent.Instance.Access(APIAccessId.ID.WORLD_GET_TOWER_MAP_INFO, Instance, "EnterAPI_Success", "EnterAPI_Fail", aap);

        // set next timer for update
        DataAgent.Instance.SetTowerInitRequestTimer();
    }

    Action m_enter_success = null;
    Action m_enter_fail = null;
    /// <summary>
    /// Both callbacks are cleared after either reply, so each stored callback runs at most once per
    /// request.
    /// </summary>
    private void EnterAPI_Success()
    {
        if(m_enter_success != null)
        {
            m_enter_success();
        }
        m_enter_success = null;
        m_enter_fail = null;
    }

    private void EnterAPI_Fail()
    {
        if (m_enter_fail != null)
        {
            m_enter_fail();
        }
        m_enter_success = null;
        m_enter_fail = null;
    }

    /// <summary>
    /// Does nothing for a null reply. Otherwise it replaces the event info, the saved tower
    /// progress, the multiple-stage data, the boss boosts and the tower world events in the shared
    /// world quest data, and merges asset bundle versions into the temporary user data.
    /// </summary>
    public void LoadMapDataFromJson(JSONObject json)
    {
        if (json != null)
        {
            // tower event info
            JSONObject infoObj = json.GetJSONObject("towerEventInfo");

            WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
            if (infoObj != null)
            {
                response_WORLD_TOWER_EVENT_DATA jsonTowerEventInfo = new response_WORLD_TOWER_EVENT_DATA(infoObj);
                worldQuestData.towerEventInfo = jsonTowerEventInfo.CreateWorldTowerEventData();

                // get assetbundle info
                Dictionary<string, AssetBundleVersionInfo> assetBundlseInfoMap = jsonTowerEventInfo.CreateAssetBundleVersionInfoDict();
                // insert into temp assetbundle info map
                Debug.LogWarning("assetbundle count: " + assetBundlseInfoMap.Count);
                UserTemporary tempData = masterDataManager.Instance.userTemporary;
                // When the temporary bundle map already has entries, only file names not yet
                // present are added and existing versions are kept. When the map is null or empty,
                // it is replaced by this reply's dictionary.
                if (tempData.m_oDictAssetBundleInfo != null
                    && tempData.m_oDictAssetBundleInfo.Count > 0)
                {
                    foreach (string fileName in assetBundlseInfoMap.Keys)
                    {
                        if (!tempData.m_oDictAssetBundleInfo.ContainsKey(fileName))
                        {
                            Debug.LogWarning("assetbundle add key: " + fileName);
                            tempData.m_oDictAssetBundleInfo.Add(fileName, assetBundlseInfoMap[fileName]);
                        }
                    }
                }
                else
                {
                    Debug.LogWarning("assetbundle insert into temp");
                    tempData.m_oDictAssetBundleInfo = assetBundlseInfoMap;
                }
            }
            else
            {
                worldQuestData.towerEventInfo = null;
            }

            // tower map
            JSONObject mapDataObj = json.GetJSONObject("MapData");
            // Accepts either key spelling, and reads "mapData" only when "MapData" is absent.
            if (mapDataObj == null)
            {
                mapDataObj = json.GetJSONObject("mapData");
            }
            Dictionary<int, int> jsonTowerMap = new Dictionary<int, int>();
            // Keys are parsed as path numbers, and the first value wins if two keys parse to the
            // same number. The result is assigned even when empty, which LoadPathProgress treats
            // as a new tower.
            if (mapDataObj != null && mapDataObj.keys != null)
            {
                foreach (string kvs in mapDataObj.keys)
                {
                    if (!jsonTowerMap.ContainsKey(int.Parse(kvs)))
                    {
                        jsonTowerMap.Add(int.Parse(kvs), mapDataObj.GetInt(kvs));
                    }
                }
            }
            worldQuestData.towerMapDataInfo = jsonTowerMap;

            // the extra info for tower
            if (worldQuestData.towerEventInfo != null)
            {
                JSONObject extraInfoObj = json.GetJSONObject("towerWorldEventInfoList");

                if (extraInfoObj != null && !extraInfoObj.IsNull)
                {
                    worldQuestData.towerEventInfo.FeverStartTime = extraInfoObj.GetInt("fever_open_time", -1);
                    worldQuestData.towerEventInfo.FeverEndTime = extraInfoObj.GetInt("fever_close_time", -1);

                    worldQuestData.towerEventInfo.SpecialItemUseCount = extraInfoObj.GetInt("towerEventItemUseNum", 1);
                    worldQuestData.towerEventInfo.SpecialItemId = extraInfoObj.GetInt("towerEventItemId", 0);
                    // The flag is true only when the value is 1, and a missing field counts as 1.
                    worldQuestData.towerEventInfo.UseAvatarBonusFlag = extraInfoObj.GetInt("towerEventUseAvatarFlg", 1) == 1;
                    worldQuestData.towerEventInfo.FeverCount = extraInfoObj.GetInt("fever_count", 0);
                    worldQuestData.towerEventInfo.EffectType = extraInfoObj.GetInt("effectType", 0);
                    worldQuestData.towerEventInfo.UnlockProgress = extraInfoObj.GetInt("unlockProgress", 0);
                }
                else
                {
                    Debug.LogError("no jsonTowerEventInfo");
                }

                // multiple stages
                JSONObject jsonMultipleStages = json.GetJSONObject("towerMultipleStages");
                // Category keys that are not integers are logged and skipped. If the block is
                // absent, the stored multiple stages are cleared to null.
                if (jsonMultipleStages != null && !jsonMultipleStages.IsNull && jsonMultipleStages.keys != null)
                {
                    WorldTowerMultipleStages multipleStages = new WorldTowerMultipleStages();
                    foreach (var item in jsonMultipleStages.keys)
                    {
                        JSONObject jsonStages = jsonMultipleStages.GetJSONObject(item);
                        int id;
                        if(int.TryParse(item, out id))
                        {
                            multipleStages.AddStages(id, jsonStages);
                        }
                        else
                        {
                            UnityEngine.Debug.LogError("towerMultipleStages TryParse error category=" + item);
                        }
                    }

                    worldQuestData.towerMultipleStages = multipleStages;
                }
                else
                {
                    worldQuestData.towerMultipleStages = null;
                }
            }
            // The base boost applies to all enemies and the per-monster table to listed monster
            // ids, both as percentages. The table is recreated on each reply, so boosts from an
            // earlier reply do not carry over.
            m_baseBossBonus = json.GetInt("BossBoost", 0);
            m_monsterBossBonus = new Dictionary<int, int>();
            JSONObject moinsterBoostObj = json.GetJSONObject("BossBoostCharacters");
            if (moinsterBoostObj != null && moinsterBoostObj.keys != null)
            {
                foreach(var kvs in moinsterBoostObj.keys)
                {
                    m_monsterBossBonus.Add(int.Parse(kvs), moinsterBoostObj.GetInt(kvs, 0));
                }
            }
            
            // Each event takes the next banner index from the shared counter, which keeps rising
            // across replies. Events with the same world position id overwrite each other, so the
            // last one is kept.
            JSONObject events = json.GetJSONObject("worldEventInfo");
            if (events != null)
            {
                List<response_WORLD_GET_EVENTN_DATA> eventList = new List<response_WORLD_GET_EVENTN_DATA>();
                for (int j = 0; j < events.Count; ++j)
                {
                    eventList.Add(new response_WORLD_GET_EVENTN_DATA(events[j]));
                }
                // ...including banner of shiren
                UserTemporary tempData = masterDataManager.Instance.userTemporary;
                Dictionary<int, WorldEventInfo> messages = new Dictionary<int, WorldEventInfo>();
                foreach (response_WORLD_GET_EVENTN_DATA jsonWorldEventInfo in eventList)
                {
                    int bannerIndex = masterDataManager.Instance.shirenBannerLastIndex;
                    masterDataManager.Instance.shirenBannerLastIndex++;
                    WorldEventInfo worldEventInfo = jsonWorldEventInfo.CreateWorldEventData(bannerIndex);
                    messages[worldEventInfo.WorldPositionId] = worldEventInfo;

                    // get assetbundle info
                    AssetBundleVersionInfo assetBundlseInfo = jsonWorldEventInfo.assetBundleInfo.CreateAssetBundleVersionInfo();
                    // insert into temp assetbundle info map
                    if (tempData.m_oDictAssetBundleInfo != null
                        && tempData.m_oDictAssetBundleInfo.Count > 0)
                    {
                        if (!tempData.m_oDictAssetBundleInfo.ContainsKey(assetBundlseInfo.FileName))
                        {
                            tempData.m_oDictAssetBundleInfo.Add(assetBundlseInfo.FileName, assetBundlseInfo);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("assetbundle insert into temp");
                        tempData.m_oDictAssetBundleInfo = new Dictionary<string, AssetBundleVersionInfo>();
                        tempData.m_oDictAssetBundleInfo.Add(assetBundlseInfo.FileName, assetBundlseInfo);
                    }
                }
                worldQuestData.worldEventInfoInTower = messages;
            }
        }
    }

    // Used when we need to manually progress for reward demand
    public void AdvancePathForStageID(int stageID)
    {
        Debug.Log("AdvancePathForStageID " + stageID);
        if (m_Dungeon2ProgressRefDict == null)
        {
            GetRefDictionary();
        }
        if (m_Dungeon2ProgressRefDict.ContainsKey(stageID))
        {
            List<int> pathInfo = m_Dungeon2ProgressRefDict[stageID];
            if (m_Paths == null || m_Paths.Count == 0)
            {
                // Progress is reloaded from server data only if it has not already been loaded or
                // snapshotted, so a snapshot taken by LoadMapPaths is not overwritten.
                if (!m_progressLoadedFromServer)
                {
                    LoadPathProgress();
                }
                // A null world means the map objects are created without game objects, so this
                // works even when the tower map scene is not loaded.
                LoadMapPaths(null);
                AdvancePathForStageID(stageID);
            }
            else
            {
                // For example, if the stage maps to [3, 7] and path 3 is at progress 5,
                // AdvanceProgressOnly is called until path 3's progress exceeds 7 or the call
                // returns false. If path 3 is already at 8, nothing changes.
                if (pathInfo[1] >= m_Paths[pathInfo[0]].GetProgress())
                {
                    while (pathInfo[1] >= m_Paths[pathInfo[0]].GetProgress())
                    {
                        if (!m_Paths[pathInfo[0]].AdvanceProgressOnly())
                        {
                            break;
                        }
                    }
                    m_setPathToNew = m_Paths[pathInfo[0]].GetPathNumber();
                    // Forces a fresh progress snapshot into m_PathInfo even when no path reports
                    // itself dirty.
                    SaveData(true, true);
                }
            }
        }
        else
        {
            Debug.LogWarning("Stage cleared with id that is not in dugeon2progressrefdict");
        }
    }

    // Progression Save / Load 
    public void SaveData(bool makeClean = true, bool forceSave = false)
    {
        if (m_Paths != null)
        {
            Dictionary<int, int> newData = null;
            foreach (var path in m_Paths)
            {
                if (newData == null)
                {
                    if (path.Value.IsDirty() || forceSave)
                    {
                        newData = BuildDictionaryForPathProgress();
                    }
                }
                if (makeClean)
                {
                    path.Value.SetClean();
                }
            }
            m_PathInfo = null;
            if (newData != null)
            {
                m_PathInfo = newData;
            }
        }
    }

    /// <summary>
    /// Rebuilds the stage lookup from TowerDungeonData for the current theme. Each line reads
    /// "stage id,path number,progress index"; for example, "1001,2,5" maps stage 1001 to [2, 5].
    /// The first line for a stage wins, and a malformed number makes int.Parse throw.
    /// </summary>
    public void GetRefDictionary()
    {
        string certainTowerMapName = string.Empty;
        WorldTowerEventInfo towerEventInfo = masterDataManager.Instance.worldQuestData.towerEventInfo;
        if (towerEventInfo != null)
        {
            certainTowerMapName = towerEventInfo.BackgroundTheme;
        }

        // read data file(s)
        TextAsset mainText;
        // Resources are used only when APIAgent exists and bundles are off. With no APIAgent, the
        // bundle path is tried, and Resources are used only if it returns nothing.
        if(APIAgent.Instance != null && !APIAgent.Instance.IsUseAssetBundle)
        {
            mainText = Resources.Load(certainTowerMapName + "/TowerDungeonData") as TextAsset;
        }
        else
        {
            mainText = AssetManager.LoadGameObject(
                "WorldMap/TowerMapData_" + certainTowerMapName,   //url
                "TowerDungeonData",   // asset path
                typeof(TextAsset),
                true,   // need cache
                false,  // load as is ignore variant
                false,  // not try next version if failed
                false,
                null    // call back after loaded
                ) as TextAsset;

            if(mainText == null)
            {
                mainText = Resources.Load(certainTowerMapName + "/TowerDungeonData") as TextAsset;
            }
        }
        m_Dungeon2ProgressRefDict = new Dictionary<int, List<int>>();

        // Trim drops the trailing newline so no empty line is parsed. A '\r' left by Windows line
        // endings stays on the third field, and int.Parse accepts it as trailing white space.
        string[] lines = mainText.text.Trim().Split('\n');
        foreach (string line in lines)
        {
            List<int> progressList = new List<int>();

            string[] things = line.Split(',');

            int stage_id = int.Parse(things[0]);
            int pathNumber = int.Parse(things[1]);
            int progress = int.Parse(things[2]);

            progressList.Add(pathNumber);
            progressList.Add(progress);
            if (!m_Dungeon2ProgressRefDict.ContainsKey(stage_id))
            {
                m_Dungeon2ProgressRefDict.Add(stage_id, progressList);
            }
        }
    }

    /// <summary>
    /// For a stage in the lookup, it is unlocked when its path's progress has reached the stage's
    /// progress index. For other stages, the tower world events are searched, and the first event
    /// with this stage id that has a map object decides the result. Everything else, including an
    /// event stage before the map is loaded, returns false.
    /// </summary>
    public bool IsStageUnlocked(int stageid)
    {
        List<int> pathAndProgressList = GetPathAndProgress(stageid);
        if (pathAndProgressList[0] < 0 || pathAndProgressList[1] < 0)
        {
            // if not found, search in extra world event list
            if (APIAgent.Instance != null)
            {
                Dictionary<int, WorldEventInfo> messages = masterDataManager.Instance.
                    worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.TOWER);
                if(messages != null && messages.Count > 0)
                {
                    foreach(var msgKvs in messages)
                    {
                        var msg = msgKvs.Value;
                        if(msg.WorldStageId == stageid)
                        {
                            if(IsWorldMapLoaded())
                            {
                                WorldMap worldMap = TowerMap.GetComponent<WorldMap>();
                                // Event stages are placed on the map at their world position, so
                                // their unlock state is read from the map object and its path
                                // rather than from the lookup.
                                MapObject mapObject = worldMap.GetAdventMapObject(msg.WorldPositionId);
                                if(mapObject != null)
                                {
                                    // compare progress between position id and mapobject which adv mo created
                                    if(mapObject.GetPathObject().GetProgress() >= mapObject.GetUnlockProgress())
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            } // else -> no need to worry about this first time around
                        }
                    }
                }
            }
        }
        else
        {
            // If the paths are not built yet, path stays null and a stage in the lookup reports
            // locked.
            MapPath path = m_Paths != null ? m_Paths[pathAndProgressList[0]] : null;
            if (path != null && path.GetProgress() >= pathAndProgressList[1])
            {
                return true;
            }
        }

        // not found or no map path -> return false
        return false;
    }

    /// <summary>
    /// Builds the lookup first if needed. For a known stage, it returns the stored list itself, so
    /// changing the result changes the lookup. An unknown stage gets a new [-1, -1].
    /// </summary>
    public List<int> GetPathAndProgress(int stageid)
    {
        if (m_Dungeon2ProgressRefDict == null)
        {
            GetRefDictionary();
        }
        List<int> pathAndProgressList = new List<int>();
        if (m_Dungeon2ProgressRefDict.ContainsKey(stageid))
        {
            pathAndProgressList = m_Dungeon2ProgressRefDict[stageid];
        }
        else
        {
            pathAndProgressList.Add(-1);
            pathAndProgressList.Add(-1);
        }
        return pathAndProgressList;
    }

    /// <summary>
    /// Needs m_Paths to be built. The result maps each path number to that path's current progress.
    /// </summary>
    public Dictionary<int, int> BuildDictionaryForPathProgress()
    {
        Dictionary<int, int> newProgress = new Dictionary<int, int>();
        foreach (var path in m_Paths)
        {
            newProgress.Add(path.Key, path.Value.GetProgress());
        }
        return newProgress;
    }

    /// <summary>
    /// Marks progress as loaded, then takes the saved tower progress from the world quest data,
    /// sharing the same dictionary object. Without master data, or with empty saved progress, the
    /// tower starts with only path 0 at progress 0.
    /// </summary>
    public void LoadPathProgress()
    {
        m_progressLoadedFromServer = true;
        if(masterDataManager.Instance == null || masterDataManager.Instance.worldQuestData == null)
        {
            // default small progress
            m_PathInfo = new Dictionary<int, int>();
            m_PathInfo.Add(0, 0);
            return;
        }

        WorldQuestData wqd = masterDataManager.Instance.worldQuestData;

        Dictionary<int, int> jsonTowerMap = wqd.towerMapDataInfo;
        if (jsonTowerMap != null && jsonTowerMap.Count > 0)
        {
            m_PathInfo = jsonTowerMap;
        }
        else
        {
            Debug.Log("LoadPathProgress -> Starting new Tower progress!");

            // default small progress
            m_PathInfo = new Dictionary<int, int>();
            m_PathInfo.Add(0, 0);
        }
    }

    /// <summary>
    /// Affects only paths loaded after this call, through SetPathProgressions.
    /// </summary>
    public void ForceAllProgression()
    {
        m_forceProgression = true;
    }

    /// <summary>
    /// Applies pending progress to a path. For example, with {0:0, 2:4}, path 2 gets 4 and path 1
    /// gets -1, which marks it as locked. Path 0 is never left below 0, the path in m_setPathToNew
    /// is flagged as new, and forced progression overrides the stored value.
    /// </summary>
    public void SetPathProgressions(MapPath path)
    {
        if (m_PathInfo != null && m_PathInfo.ContainsKey(path.GetPathNumber()))
        {
            path.SetProgress(m_PathInfo[path.GetPathNumber()]);
        }
        else
        {
            path.SetProgress(-1);
        }

        if(path.GetPathNumber() == 0 && path.GetProgress() < 0)
        {
            path.SetProgress(0);
        }

        if(path.GetPathNumber() == m_setPathToNew)
        {
            path.SetNewProgress(true);
        }

        if (m_forceProgression)
        {
            path.SetProgress(99999999);
            return;
        }
    }

    /// <summary>
    /// Reloads the actions, picks the theme, then parses TowerMapData. The text is "&lt;unique
    /// object id&gt;&amp;&lt;paths&gt;". Paths are separated by '$', and each path is "&lt;three
    /// integers and an optional bool&gt;#&lt;objects&gt;", with objects separated by '%' and fields
    /// separated by ','.
    /// </summary>
    public List<MapPath> LoadMapFromFile(WorldMap world, TOWER_TYPE towerType = TowerMapDataManager.TOWER_TYPE.DARK)
    {
        LoadActions();
        string towerTypeName = string.Empty;
        // ToServer - 2/22
        if (masterDataManager.Instance != null && masterDataManager.Instance.worldQuestData != null)
        {
            WorldTowerEventInfo towerEventInfo = masterDataManager.Instance.worldQuestData.towerEventInfo;
            if (towerEventInfo != null)
            {
                towerTypeName = towerEventInfo.BackgroundTheme;
            }
        }
        else
        {
            // ToOffline - 2/22
            switch (towerType)
            {
                case TOWER_TYPE.FIRE:
                    towerTypeName = "Fire";
                    break;
                case TOWER_TYPE.WATER:
                    towerTypeName = "Water";
                    break;
                case TOWER_TYPE.EARTH:
                    towerTypeName = "Earth";
                    break;
                case TOWER_TYPE.LIGHT:
                    towerTypeName = "Light";
                    break;
                case TOWER_TYPE.DARK:
                    towerTypeName = "Dark";
                    break;
                case TOWER_TYPE.COLLABORATION:
                    towerTypeName = "Collaboration";
                    break;
                case TOWER_TYPE.ALL_ATTRIBUTES:
                    towerTypeName = "AllAttributes";
                    break;
                case TOWER_TYPE.SPECIAL:
                    towerTypeName = "Special";
                    break;
                default:
                    break;
            }
        }
        
        //loading
        List<MapPath> listPaths = new List<MapPath>();

        TextAsset mainText;
        if (APIAgent.Instance != null && !APIAgent.Instance.IsUseAssetBundle)
        {
            mainText = Resources.Load(towerTypeName + "/TowerMapData") as TextAsset;
        }
        else
        {
            mainText = AssetManager.LoadGameObject(
                "WorldMap/TowerMapData_" + towerTypeName,   //url
                "TowerMapData",   // asset path
                typeof(TextAsset),
                true,   // need cache
                false,  // load as is ignore variant
                false,  // not try next version if failed
                false,
                null    // call back after loaded
                ) as TextAsset;

            if (mainText == null)
            {
                mainText = Resources.Load(towerTypeName + "/TowerMapData") as TextAsset;
            }
        }
        string legacyText = mainText.text.Trim();
        string[] splitText = legacyText.Split('&');

        int uniqueObjectID = int.Parse(splitText[0]);
        if (world != null)
        {
            world.SetUniqueObjectID(uniqueObjectID);
        }

        legacyText = splitText[1];

        if (!string.IsNullOrEmpty(legacyText))
        {
            string[] pathSplit = legacyText.Split('$');
            foreach (string pathLine in pathSplit)
            {
                string[] separated = pathLine.Split('#');


                //First line is the path information
                MapPath path = new MapPath();

                string[] pathInfo = separated[0].Split(',');
                // Progress is applied before any objects are added, so each object's
                // OnProgressionChange below sees the loaded progress.
                path.SetBranchInfo(int.Parse(pathInfo[0]), int.Parse(pathInfo[1]), int.Parse(pathInfo[2]));
                if (pathInfo.Length > 3)
                {
                    path.SetLeadingLineDrawn(bool.Parse(pathInfo[3]));
                }
                listPaths.Add(path);
                SetPathProgressions(path);

                //Split Object
                string[] objectLines = separated[1].Split('%');
                foreach (string objectLine in objectLines)
                {
                    string[] objectInfo = objectLine.Split(',');
                    // Objects are built by WorldMapDataManager's shared factory from their comma
                    // fields. Game objects are set up only when a WorldMap was given.
                    MapObject obj = WorldMapDataManager.Instance.CreateMapObjectFromData(objectInfo,world);
                    obj.SetPathObject(path);
                    if (world != null)
                    {
                        obj.SetupGameObject();
                    }
                    path.AddObjectToPath(obj);
                    // Progress goes up by one each time the newly added object reports a change,
                    // so objects that pass on their own, such as already cleared steps, can push
                    // the path forward while it loads.
                    while (obj.OnProgressionChange(path.GetProgress()))
                    {
                        path.SetProgress(path.GetProgress() + 1);
                    }
                }
                path.ProgressSanityCheck();
            }
        }
        return listPaths;
    }

    /// <summary>
    /// Rebuilds the parallel action lists from ActionList, one "id,tag,..." line per action, after
    /// the built-in default entry. It returns true whether or not the text was found.
    /// </summary>
    public bool LoadActions()
    {
        //load tag
        m_ActionTag = new List<string>();
        m_ActionID = new List<int>();
        m_ActionList = new List<WorldMapAction>();
        m_ActionTag.Add("Default");
        m_ActionID.Add(0);
        m_ActionList.Add(new WorldMapAction(0, "Default"));
        Debug.Log("Loading Action Tag....");
        TextAsset mainText;
        if (APIAgent.Instance != null && !APIAgent.Instance.IsUseAssetBundle)
        {
            mainText = Resources.Load("ActionList") as TextAsset;
        }
        else
        {
            mainText = AssetManager.LoadGameObject(
                "WorldMap/WorldMapData",   //url
                "ActionList",   // asset path
                typeof(TextAsset),
                true,   // need cache
                false,  // load as is ignore variant
                false,  // not try next version if failed
                false,
                null    // call back after loaded
                ) as TextAsset;

            if (mainText == null)
            {
                mainText = Resources.Load("ActionList") as TextAsset;
            }
        }

        if (mainText != null)
        {
            string legacyText = mainText.text.Trim();

            if (!string.IsNullOrEmpty(legacyText))
            {
                string[] lines = legacyText.Split('\n');
                foreach (string line in lines)
                {
                    string[] words = line.Split(',');

                    int id = int.Parse(words[0]);
                    m_ActionID.Add(id);

                    string tag = words[1];
                    m_ActionTag.Add(tag);

                    m_ActionList.Add(new WorldMapAction(words));
                }
            }

            return true;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Snapshots the progress of any existing paths into m_PathInfo first, so the rebuilt paths
    /// keep their current progress instead of the server values. It then builds, indexes and sorts
    /// the new paths, unlocks branches, and clears the one-time new marker and the pending
    /// progress.
    /// </summary>
    public Dictionary<int, MapPath> LoadMapPaths(WorldMap world)
    {
        //Tear down previous paths if they exist...
        if (m_Paths != null)
        {
            m_PathInfo = BuildDictionaryForPathProgress();
            m_progressLoadedFromServer = true;
            m_Paths.Clear();
            m_Paths = null;
        }

        List<MapPath> listPaths = LoadMapFromFile(world);

        if (listPaths != null)
        {
            m_Paths = new Dictionary<int, MapPath>();
            foreach (MapPath path in listPaths)
            {
                // Add throws if the file holds two paths with the same number.
                m_Paths.Add(path.GetPathNumber(), path);
                path.Sort();
            }

            CheckBranchFrom(m_Paths);
        }
        m_setPathToNew = -1;
        listPaths = null;
        m_PathInfo = null;

        return m_Paths;
    }

    /// <summary>
    /// A locked path with a parent is unlocked when the parent's progress is strictly past the
    /// branch point. For example, branching from path 0 at progress 3 unlocks once path 0 reaches
    /// 4, moving the branch from -1 to 0. The branch then advances while its objects report a
    /// change.
    /// </summary>
    void CheckBranchFrom(Dictionary<int,MapPath> pathDict)
    {
        foreach(var kvp in pathDict)
        {
            if(kvp.Value.GetProgress() < 0 && kvp.Value.GetBranchFromPath() >= 0)
            {
                MapPath parentPath = pathDict[kvp.Value.GetBranchFromPath()];
                if(parentPath.GetProgress() > kvp.Value.GetBranchFromProgress())
                {
                    kvp.Value.SetProgress(kvp.Value.GetProgress() + 1);
                    MapObject mo = kvp.Value.GetObjectAt(kvp.Value.GetProgress());
                    while (mo.OnProgressionChange(kvp.Value.GetProgress()))
                    {
                        kvp.Value.SetProgress(kvp.Value.GetProgress() + 1);
                    }
                }
            }
        }
    }

    public GameObject LoadPrefab(string path)
    {
        GameObject prefab = (GameObject)GameObject.Instantiate(Resources.Load(path));
        return prefab;
    }

    /// <summary>
    /// Reads the built path when paths exist. Before that, it falls back to the world quest map
    /// data. It returns 0 for a path with no known progress.
    /// </summary>
    public int GetProgress(int progressIdx)
    {
        // Goes through the singleton rather than this, so a component other than Instance still
        // reports the singleton's paths.
        Dictionary<int, MapPath> mapPaths = TowerMapDataManager.Instance.MapPaths;
        int progress = 0;
        if (mapPaths == null)
        {
            WorldQuestData wqd = masterDataManager.Instance.worldQuestData;
            Dictionary<int, int> mapDataInfo = wqd.mapDataInfo;
            if (mapDataInfo != null && mapDataInfo.ContainsKey(progressIdx))
            {
                progress = mapDataInfo[progressIdx];
            }
        }
        else
        {
            MapPath mapPath = mapPaths[progressIdx];
            if(mapPath != null)
            {
                progress = mapPath.GetProgress();
            }
        }
        return progress;
    }

    /// <summary>
    /// Returns 0 for monsters without a listed boost and before any tower info has been loaded.
    /// </summary>
    public int GetMonsterBossBoost(int monsterId)
    {
        if(m_monsterBossBonus == null)
        {
            return 0;
        }
        if(m_monsterBossBonus.ContainsKey(monsterId))
        {
            return m_monsterBossBonus[monsterId];
        }
        return 0;
    }

    public int GetBaseBossBoost()
    {
        return m_baseBossBonus;
    }

    int m_baseBossBonus = 0; // value got from tower map info(the bonus to all enemy, in percentage)
    Dictionary<int, int> m_monsterBossBonus = null; // value got from tower map info(the bonus to some special enemy, in percentage)

    /// <summary>
    /// If the tower event is missing or no longer valid, the local quest save is deleted and the
    /// player returns to the world map. Otherwise the current world is set to 2 and the solo battle
    /// screen opens with the configured minimum load wait.
    /// </summary>
    public void GetTowerInfoToBattle_Success()
    {
        if (masterDataManager.Instance.worldQuestData.towerEventInfo == null ||
            (masterDataManager.Instance.worldQuestData.towerEventInfo!=null && 
            !masterDataManager.Instance.worldQuestData.towerEventInfo.IsValid
            ))
        {
            LocalQuestMgr.DeleteSaveAndGotoWorldMap();
        }
        else
        {
            // clear world quest data
            masterDataManager.Instance.worldQuestData.SetCurrentWorld(2);

            var extension_data = new System.Collections.Generic.Dictionary<string, object>();
            extension_data.Add("transitionType", UITransitionComponent.TRANSITION_TYPE.SOLO_BATTLE);
            extension_data.Add("minWaitTime", masterDataManager.Instance.BATTLE_LOAD_WAIT_TIME);
            UIManager.ChangeScreen("ScreenBattle", extension_data, "FadeImage", false);
        }
    }

    /// <summary>
    /// The failure handler name is this same method, so a failed request sends the request again.
    /// No parameters are passed, unlike APIToEnterTowerMap.
    /// </summary>
    public void GetTowerInfoToBattle()
    {
        APIAgent.Instance.Access(
            APIAccessId.ID.WORLD_GET_TOWER_MAP_INFO,
            Instance,
            "GetTowerInfoToBattle_Success",
            "GetTowerInfoToBattle"
            );
    }

    /// <summary>
    /// Calls to this method are removed at compile time unless the DEBUG_TOWER_MAP_DATA_MANAGER
    /// symbol is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_TOWER_MAP_DATA_MANAGER")]
    private void _DebugLog( object message )
    {
        Debug.Log( "<color=yellow>TowerMapDataManager[" + message + "]</color>" );
    }
}
