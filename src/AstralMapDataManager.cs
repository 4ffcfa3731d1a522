/*
 * Builds and tracks the Astral world map: a singleton MonoBehaviour loads the map prefab and the
 * assets for one area, reads per-area text files into a stage lookup and a set of MapPath objects,
 * and takes server JSON for area info, path progress, action data and world events. Progress flows
 * one way. LoadPathProgress or LoadMapPaths puts a snapshot into SavePathData. LoadMapFromFile
 * applies it to each new path through SetPathProgressions, and LoadMapPaths then sets it to null.
 * SaveData rebuilds it from the live paths when they are dirty or a save is forced. The area in
 * use comes from GetNowAstralType, so QuestManager's selected area must be set before any loading
 * runs. The last start point is stored in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Astral世界のマップのデータを生成し管理するクラス
/// </summary>
public sealed class AstralMapDataManager : MonoBehaviour, IWorldMapDataManager 
{
    /// <summary>
    /// インスタンス
    /// </summary>
    static AstralMapDataManager _instance;

    /// <summary>
    /// インスタンスのスレッドガード
    /// </summary>
    static readonly object padlock = new object();

    /// <summary>
    /// 現在Astralで選択されているエリア
    /// </summary>
    public enum ASTRAL_TYPE
    {
        /// <summary>
        /// SetupAstralTopFromJson casts the server's numeric keys straight to this enum, so the
        /// order matters: key 1 becomes BEAST and key 7 becomes MACHINE.
        /// </summary>
        NONE = 0,
        BEAST,
        SPIRIT,
        DRAGON,
        DEVIL,
        GOD,
        HUMAN,
        MACHINE
    }

    /// <summary>
    /// 現在Astralで選択されているエリア
    /// </summary>
    public enum ASTRAL_SELECT_TYPE
    {
        /// <summary>
        /// The numbering differs from ASTRAL_TYPE (BEAST is 3 here and 1 there), so convert through
        /// GetAstralTypeBySubId rather than by casting; NONE and DIVINE_PALACE have no AreaMapData
        /// entry.
        /// </summary>
        NONE = 0,
        DIVINE_PALACE,
        SPIRIT,
        BEAST,
        HUMAN,
        MACHINE,
        DRAGON,
        DEVIL,
        GOD,
    }

    //ASTRAL_SELECT_TYPEとWORLD_AREAの関係
    private static readonly Dictionary<ASTRAL_SELECT_TYPE, WorldQuestData.WORLD_AREA> AreaMapData 
        = new Dictionary<ASTRAL_SELECT_TYPE,WorldQuestData.WORLD_AREA>() 
        {
            { ASTRAL_SELECT_TYPE.SPIRIT , WorldQuestData.WORLD_AREA.ASTRAL_SPIRIT },
            { ASTRAL_SELECT_TYPE.BEAST , WorldQuestData.WORLD_AREA.ASTRAL_BEAST },
            { ASTRAL_SELECT_TYPE.DRAGON , WorldQuestData.WORLD_AREA.ASTRAL_DRAGON },
            { ASTRAL_SELECT_TYPE.DEVIL , WorldQuestData.WORLD_AREA.ASTRAL_DEVIL },
            { ASTRAL_SELECT_TYPE.GOD , WorldQuestData.WORLD_AREA.ASTRAL_GOD },
            { ASTRAL_SELECT_TYPE.HUMAN , WorldQuestData.WORLD_AREA.ASTRAL_HUMAN },
            { ASTRAL_SELECT_TYPE.MACHINE , WorldQuestData.WORLD_AREA.ASTRAL_MACHINE },
        };

    #region MemberParam
    /// <summary>
    /// オブジェクトID
    /// オブジェクト生成時の設定で使用される
    /// </summary>
    private GameObject            m_astralMap;
    /// <summary>
    /// Set only by ForceAllProgression and not cleared here; while true, SetPathProgressions pushes
    /// every path to progress 99999999.
    /// </summary>
    private bool                  m_forceProgression;
    /// <summary>
    /// Null until MakeAstralMap builds the map and again after DestroyWorld; IsWorldMapLoaded and
    /// the save checks test it.
    /// </summary>
    public GameObject             AstralMap  { get { return m_astralMap; } }      // マップへの参照

    //イベントということにして、戦闘時のBGMをこのパラメータで再生するかどうかを設定します。
    private ScreenWorldMap.EVENT_BANNER_TYPE   m_NowEventBannerType = ScreenWorldMap.EVENT_BANNER_TYPE.NONE;
    public  ScreenWorldMap.EVENT_BANNER_TYPE   NowEventBannerType { get { return this.m_NowEventBannerType; } set { this.m_NowEventBannerType = value; } }

    // ワールド用
    private List<int>             m_ActionID;
    private List<string>          m_ActionTag;
    private List<WorldMapAction>  m_ActionList;

    //レンダリング用
    private Dictionary<int, WorldMapUsedAction>  m_UsedActions;

    /// <summary>
    /// サーバーから取得できるパス進行データ
    /// keyは、pathNumber(パスに割り当てられた番号)
    /// progressは、progressNo(プレイヤーがいる進捗番号)
    /// </summary>
    private Dictionary<int, int>  MapProgress;
	/// <summary>
	/// Set true by LoadPathProgress and LoadMapPaths; AdvancePathForStageID checks it so that it
	/// reads server progress only when none has been taken yet.
	/// </summary>
	private bool 				  m_progressLoadedFromServer = false;

    private bool m_mapLoading = false;
    /// <summary>
    /// Set when MakeAstralMap throws, and cleared only by DestroyWorld, so a failure stays reported
    /// until the world is torn down.
    /// </summary>
    private bool m_mapLoadingError = false;
    /// <summary>
    /// DungeonIDから座標への参照
    /// </summary>
    private Dictionary<int, List<int> > m_Dungeon2ProgressRefDict;

    /// <summary>
    /// The instantiated asset prefab for the current area, reparented under the map's Root.
    /// MakeAstralMap reuses it unless it is null or a reload is forced.
    /// </summary>
    private GameObject worldMapAssets;

	/// <summary>
	/// The WorldMapSpriteMap component of worldMapAssets; it is set to null whenever those assets
	/// are discarded.
	/// </summary>
	private WorldMapSpriteMap spriteMap;

	/// <summary>
	/// Once set it stays set, so every later MakeAstralMap that builds a map also reloads the
	/// assets.
	/// </summary>
	private bool m_forceReloadMapAssets = false;

    private WorldQuestData QuestData;

    /// <summary>
    /// 報酬待ちアクションID =　マスの出現境界点
    /// マスの出現境界点 <= 進行度　のときに発生する
    /// keyは、pathNumber(パスに割り当てられた番号)
    /// int   は、progressNo(プレイヤーがいる進捗番号)
    /// </summary>
    public Dictionary<int, Dictionary<string, int>> ActionData { get; private set; }

    /// <summary>
    /// サーバーにSaveする進行状况のデータ
    /// keyは、pathNumber(パスに割り当てられた番号)
    /// int   は、progressNo(プレイヤーがいる進捗番号)
    /// </summary>
    public Dictionary<int, int> SavePathData { get; private set; }

    /// <summary>
    /// Keyed by each path's GetPathNumber and filled by LoadMapPaths; null until the first build.
    /// </summary>
    public Dictionary<int, MapPath> MapPaths { get; private set; }

	/// <summary>
	/// The path number that SetPathProgressions marks as newly progressed. AdvancePathForStageID
	/// sets it and LoadMapPaths resets it to -1, so the mark applies to one rebuild only.
	/// </summary>
	private int m_setPathToNew = -1;

	private bool m_finishedLoadingAssets = true;

    /// <summary>
    /// Stored by APIToEnterAstralMap; after the request, EnterAPI_Success or EnterAPI_Fail calls
    /// one of them and clears both, so each pair serves one request.
    /// </summary>
    private System.Action m_enter_success;

    private System.Action m_enter_fail;

    /// <summary>
    /// モンスター別、ボス報酬ボーナス
    /// </summary>
    private Dictionary<int, int> m_monsterBossBonus;

    /// <summary>
    /// 基本ボス報酬ボーナス
    /// </summary>
    private int m_baseBossBonus;
    #endregion

    #region MemberFunc
    /// <summary>
    /// 異次元座標の読み込みに失敗したか否か
    /// </summary>
    /// <returns> YES NO</returns>
    public bool IsLoadingError()
    {
        return m_mapLoadingError;  
    }

    /// <summary>
    /// 世界データを破棄し、初期化する
    /// </summary>
    public void DestroyWorld()
    {
        // Resets the load flags and frees the map objects but keeps MapPaths, so path progress
        // survives the teardown and LoadMapPaths can snapshot it later.
        m_mapLoading        = false;
        m_mapLoadingError   = false;
        if (worldMapAssets != null)
        {
            Destroy(worldMapAssets);
        }
        Destroy(m_astralMap);
        m_astralMap       = null;
        worldMapAssets    = null;
        spriteMap         = null;
        m_finishedLoadingAssets = true;

        // Only the drawables each path holds are cleared, because their GameObjects belonged to
        // the destroyed map; the progress values stay.
        if (MapPaths != null)
        {
            foreach (KeyValuePair<int, MapPath> p in MapPaths)
            {
                p.Value.ClearDrawables();
            }
        }
    }

    /// <summary>
    /// データマネージャを破棄する
    /// </summary>
    public void DestroyDataManager()
    {
        // Clearing _instance makes the next Instance access create a fresh GameObject with empty
        // state.
        DestroyWorld();
        _instance = null;
        Destroy( this.gameObject );
    }

    /// <summary>
    /// 世界データを生成する
    /// </summary>
    public void MakeAstralMap()
    {
        m_mapLoading = true;
        string folderPath = "WorldMap/AstralMap";
        try
        {
            // The prefabs are built only when no map exists. On later calls only the stage lookup
            // and SavePathData are refreshed.
            if (m_astralMap == null)
            {
                m_astralMap = Instantiate(Resources.Load(folderPath, typeof(GameObject))) as GameObject;
                // The area assets are kept across map rebuilds unless ForceReloadMapAssets was
                // called or none are loaded.
                if (m_forceReloadMapAssets || worldMapAssets == null)
                {
                    if (worldMapAssets != null)
                    {
                        Destroy(worldMapAssets);
                    }
                    // The area name picks the assets; for SPIRIT the bundle path becomes
                    // "WorldMap/AstralMap_Spirit" and the asset name "AstralMapAssets_Spirit".
                    string areaName = GetAstralAreaName(GetNowAstralType());
                    UnityEngine.Debug.LogWarning("[Astral Map Assets] Loading (sync) " + areaName);
                    folderPath += "_" + areaName;
                    // With asset bundles the asset comes from AssetManager; otherwise, or when
                    // APIAgent is absent, it comes from Resources. Either way the copy is renamed
                    // so that its name does not depend on the area.
                    if (APIAgent.Instance != null && APIAgent.Instance.IsUseAssetBundle)
                    {
                        worldMapAssets = AssetManager.LoadGameObject(folderPath, "AstralMapAssets_" + areaName, typeof(GameObject)) as GameObject;
                        worldMapAssets = Instantiate(worldMapAssets);
                        worldMapAssets.name = "AstralMapAssets";
                    }
                    else
                    {
                        worldMapAssets = Instantiate(Resources.Load("WorldMap/AstralMapAssets_" + areaName, typeof(GameObject))) as GameObject;
                        worldMapAssets.name = "AstralMapAssets";
                    }
                }

                spriteMap = worldMapAssets.GetComponent<WorldMapSpriteMap>();

                // The assets are attached under the map's child named "Root", so the map prefab
                // must contain that child.
                Transform root = m_astralMap.transform.FindChild("Root");
                UIUtil.SetParent(worldMapAssets.transform, root, true);

                m_astralMap.name = "AstralMap";
            }

            // Rebuilds the stage-to-position lookup and loads server progress into SavePathData
            // for the selected area, ready for a later LoadMapPaths.
            _instance.GetRefDictionary();
            _instance.LoadPathProgress();
        }
        catch (System.Exception e)
        {
            // Any exception during loading lands here, including Instantiate on a prefab that
            // Resources.Load did not find; the map object may already exist at that point.
            Debug.LogError("Error Loading Astral Map: " + e);
            m_mapLoadingError = true;
        }

        // Runs whether or not loading failed, freeing assets that were loaded but are no longer
        // referenced.
        Resources.UnloadUnusedAssets();
    }
    public WorldMapSpriteMap GetSpriteMap()
    {
        return spriteMap;
    }

    /// <summary>
    /// Only the assets are dropped; because MakeAstralMap loads assets only while building a new
    /// map, the reload happens after the map itself is destroyed and rebuilt.
    /// </summary>
    public void ForceReloadMapAssets()
    {
        UnityEngine.Debug.LogWarning("[Astral Map Assets] Forcing reload!");
        m_forceReloadMapAssets = true;
        if (worldMapAssets != null)
        {
            Destroy(worldMapAssets);
        }
        spriteMap = null;
        worldMapAssets = null;
    }

    /// <summary>
    /// 世界情報が初期化されているかをチェックする
    /// </summary>
    /// <returns> 初期化済みか否か</returns>
    public bool IsWorldMapLoaded()
    {
        return (m_astralMap != null);
    }

    public bool IsFinishedLoadingAssets()
    {
        return m_finishedLoadingAssets;
    }

    /// <summary>
    /// 最後に行ったパスIdを取得する
    /// </summary>
    /// <returns></returns>
    public int GetLastPathUsed()
    {
        // Returns 0 when nothing was saved, which matches the path 0 that LoadPathProgress seeds
        // for new progress.
        return PlayerPrefs.GetInt("AstralLastPath", 0);
    }

    /// <summary>
    /// 最後に行った進捗番号を取得する
    /// </summary>
    /// <returns></returns>
    public int GetLastNodeUsed()
    {
        return PlayerPrefs.GetInt("AstralLastProgress", 0);
    }

    /// <summary>
    /// Saves the object's return point only when both values are non-negative and the player has
    /// reached it; for example, return path 2 at progress 5 with current progress 4 is not saved.
    /// </summary>
    public void SetLastPathAndProgress(MapObject mapObject)
    {
        if (mapObject != null && mapObject.GetReturnToPath() >= 0 && mapObject.GetReturnToProgress() >= 0)
        {
            int progress    = GetProgress(mapObject.GetReturnToPath());
            if (progress >= mapObject.GetReturnToProgress())
            {
                SetLastPathAndProgress(mapObject.GetReturnToPath(), mapObject.GetReturnToProgress());
            }
        }
    }

    public void SetLastPathAndProgress(int dungeonID)
    {
        // Non-positive stage ids are ignored and leave the saved point unchanged.
        if (dungeonID > 0)
        {
            //戦闘マスや戦闘報酬マス上でのセーブができないように、さっさと抜けます
            if (AstralMap != null)
            {
                WorldMap wmap = AstralMap.GetComponent<WorldMap>();
                if (wmap != null)
                {
                    MapObject mapObject = wmap.GetMapObjectFromStageId(dungeonID);
                    // A quest object whose special value has bit 16 set skips saving; a value of
                    // 17 has that bit and returns, while 15 does not.
                    if (mapObject != null && mapObject.GetType() == MapObject.MapObjectType.MAP_OBJECT_QUEST && (mapObject.GetSpecialValue() & 16) > 0)
                    {
                        return;
                    }
                }
            }

            // どこから始めたかを記録する
            List<int> pathAndProgress = GetPathAndProgress(dungeonID);

            // 異次元マップ座標が見つからないとき記録しない
            if (pathAndProgress[0] >= 0 && pathAndProgress[1] >= 0)
            {
                SetLastPathAndProgress(pathAndProgress[0], pathAndProgress[1]);
            }
            // The log runs even when nothing was stored, and then it shows the earlier saved
            // values.
            Debug.LogWarning("AstralMapDataManager - Update last Stage id : " + dungeonID + "  last path: " + GetLastPathUsed() + "   lastNode: " + GetLastNodeUsed());
        }
    }

    /// <summary>
    /// 最後にプレイしたパスIDと進行度を保存する
    /// </summary>
    /// <param name="path"></param>
    /// <param name="progress"></param>
    public void SetLastPathAndProgress(int path, int progress)
    {
        PlayerPrefs.SetInt("AstralLastPath", path);
        PlayerPrefs.SetInt("AstralLastProgress", progress);
        // Writes the two keys to disk immediately instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// モンスター別、ボス報酬ボーナスを取得する
    /// </summary>
    /// <param name="monsterId"></param>
    /// <returns></returns>
    public int GetMonsterBossBoost(int monsterId)
    {
        // With no bonus table, or no entry for the monster, the bonus is 0.
        if (m_monsterBossBonus == null)
        {
            return 0;
        }

        if (m_monsterBossBonus.ContainsKey(monsterId))
        {
            return m_monsterBossBonus[monsterId];
        }

        return 0;
    }

    /// <summary>
    /// 基本ボス報酬ボーナスを取得する
    /// </summary>
    /// <returns></returns>
    public int GetBaseBossBoost()
    {
        return m_baseBossBonus;
    }

    /// <summary>
    /// Success handler for the request sent by GetAstralInfoToBattle; it switches the current world
    /// and moves to the battle screen with a fade and a minimum wait time.
    /// </summary>
    public void GetAstralInfoToBattle_Success()
    {
        masterDataManager.Instance.worldQuestData.SetCurrentWorld(3); // astral
        Dictionary<string, object> nextParams = new Dictionary<string, object> {
            {"transitionType", UITransitionComponent.TRANSITION_TYPE.SOLO_BATTLE}, 
            {"minWaitTime", masterDataManager.Instance.BATTLE_LOAD_WAIT_TIME}
        };
        UIManager.ChangeScreen("ScreenBattle", nextParams, "FadeImage", false);
    }

    /// <summary>
    /// Sends the same ASTRAL_TOP request as APIToEnterAstralMap, with the world and area ids, but
    /// names different handler methods by string.
    /// </summary>
    public void GetAstralInfoToBattle(int areaId)
    {
        APIAccessParameter sendData = new APIAccessParameter();
        sendData.m_parameterDictionary = new Dictionary<string, object>();
        sendData.m_parameterDictionary.Add("areaId", areaId);
        sendData.m_parameterDictionary.Add("worldId", (int)WorldQuestData.WORLD_ID.ASTRAL);

        APIAgent.Instance.Access(
            APIAccessId.ID.ASTRAL_TOP
            , AstralMapDataManager.Instance
            , "GetAstralInfoToBattle_Success"
            , "GetAstralInfoToBattle"
            , sendData
            , false
        );
    }

    #endregion

    #region MAP_DATA
    /// <summary>
    /// インスタンスプロパティ
    /// </summary>
    public static AstralMapDataManager Instance
    {
        get 
        {
            // Creation happens under the lock, so only one singleton GameObject is made. It
            // survives scene loads until DestroyDataManager.
            lock (padlock) 
            {
                if (_instance == null) 
                {
                    GameObject o = new GameObject("SINGLETON::AstralMapDataManager");
                    DontDestroyOnLoad(o);
                    _instance = o.AddComponent<AstralMapDataManager>();
                }
                return _instance;
            }
        }
    }

    /// <summary>
    /// インスタンスが生成されているかをチェックするプロパティ
    /// </summary>
    public static bool IsCreated
    {
        get
        {
            // Reports whether the singleton exists without creating it, unlike Instance.
            if (_instance != null )
            {
                return true;
            }

            return false;
        }
    }

    public bool HasUpdatedActionData()
    {
        // ActionData stays null until LoadMapDataFromJson finds an "ActionData" node.
        return !(ActionData == null);
    }

    public bool HasUpdatedPathData()
    {
        // False after LoadMapPaths has consumed SavePathData, or after SaveData found no dirty
        // path and was not forced.
        return !(SavePathData == null);
    }

    /// <summary>
    /// APIのTopのアクセス先IDを切り替えるAPI
    /// </summary>
    public void APIToEnterAstralMap(WorldQuestData.WORLD_AREA area, System.Action success, System.Action fail)
    {
        // The selected area is stored before the request, because LoadPathProgress and
        // GetNowAstralType read it later.
        QuestManager.Instance.AstralSelectArea = area;

        m_enter_success = success;
        m_enter_fail = fail;

        APIAccessParameter sendData = new APIAccessParameter();
        sendData.m_parameterDictionary = new Dictionary<string, object>();
        sendData.m_parameterDictionary.Add("worldId", (int)WorldQuestData.WORLD_ID.ASTRAL);
        sendData.m_parameterDictionary.Add("areaId", (int)QuestManager.Instance.AstralSelectArea);

        APIAgent.Instance.Access(
            APIAccessId.ID.ASTRAL_TOP
            , AstralMapDataManager.Instance
            , "EnterAPI_Success"
            , "EnterAPI_Fail"
            , sendData
            , false
        );
    }

    /// <summary>
    /// Private, but the API layer calls it by the name passed in APIToEnterAstralMap.
    /// </summary>
    private void EnterAPI_Success()
    {
        if (m_enter_success != null)
        {
            m_enter_success();
        }

        m_enter_success = null;
        m_enter_fail = null;
    }

    /// <summary>
    /// APIのTopに失敗したとき
    /// </summary>
    private void EnterAPI_Fail()
    {
        if (m_enter_fail != null)
        {
            m_enter_fail();
        }

        m_enter_success = null;
        m_enter_fail = null;
    }

    public void SetupAstralTopFromJson(JSONObject json) {
        // Rebuilds astralAreaInfoDic from scratch on each call, so areas absent from the response
        // disappear.
        if (json == null) { return; }

        WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
        if (worldQuestData.astralAreaInfoDic == null) {
            worldQuestData.astralAreaInfoDic = new Dictionary<int, AstralAreaInfo>();
        }
        else {
            worldQuestData.astralAreaInfoDic.Clear();
        }

        JSONObject astralList = json.GetJSONObject("astralList");

        foreach (var key in astralList.keys) {
            int typeId = 0;

            // Keys that are not integers are skipped; the parsed key becomes both the dictionary
            // key and the ASTRAL_TYPE, so "3" gives DRAGON.
            if (!Int32.TryParse(key, out typeId)) {
                continue;
            }

            AstralAreaInfo info = new AstralAreaInfo();
            info.WorldAreaId = astralList[key].GetInt("worldAreaId", 0);
            info.WorldAreaName = astralList[key].GetString("worldAreaName", String.Empty);
            info.BonusTribe = astralList[key].GetInt("bonusTribe", 0);
            info.BonusTribeValue = astralList[key].GetInt("bonusTribeValue", 0);
            info.BonusHandicapTribeValue = astralList[key].GetInt("bonusHandicapTribeValue", 0);
            info.UnlockWeaponId = astralList[key].GetInt("wpnId", 0);
            info.BossMonsterId = astralList[key].GetInt("bossId", 0);
            info.InfoUrl = astralList[key].GetString("infoUrl", String.Empty);
            info.AstralType = (ASTRAL_TYPE)typeId;

            // Both asset bundle nodes are read from the top-level JSON, not from each area entry,
            // so every area gets its own copy built from the same data.
            var assetBundleNode = json.GetJSONObject("assetbundleImage");
            if (assetBundleNode != null && !assetBundleNode.IsNull) {
                info.AssetBundleInfoImage = new response_GET_ASSET_BUNDLE_INFO_ITEM(assetBundleNode, false);
            }

            var assetbundleData = json.GetJSONObject("assetbundleData");
            if (assetbundleData != null && !assetbundleData.IsNull) {
                info.AssetBundleInfoData = new response_GET_ASSET_BUNDLE_INFO_ITEM(assetbundleData, false);
            }

            // Keys that parse to the same number, such as "1" and "01", keep the first entry.
            if (!worldQuestData.astralAreaInfoDic.ContainsKey(typeId)) {
                worldQuestData.astralAreaInfoDic.Add(typeId, info);
            }
        }

        //結果の反映(現状timbezoneはここでしか使われていないので、結果反映関数に追い出してません)
        masterDataManager.Instance.worldQuestData.SetTimeZoneRemainingSecond(json.GetInt("timeZoneReamindSecond", 0));
        // The integer is cast straight to WORLD_TIMEZONE, and 0 is used when the field is missing.
        masterDataManager.Instance.worldQuestData.TimeZone = (WorldQuestData.WORLD_TIMEZONE)json.GetInt("timeZone", 0);
    }

    //MapActionData
    public void LoadMapDataFromJson(JSONObject json, int areaId = -1)
    {
        if (json == null) { 
            return; 
        }

        //結果の反映
        JSONObject worldMapActionInfo = json.GetJSONObject("worldMapActionInfo");

        // Accepts either a wrapper that holds "worldMapActionInfo" or that info object itself.
        if (worldMapActionInfo == null) {
            worldMapActionInfo = json;
        }

        JSONObject actionDataObj = worldMapActionInfo.GetJSONObject("ActionData");
        if (actionDataObj != null && actionDataObj.keys != null)
        {
            // ActionData is replaced only when the node exists; otherwise the previous data stays.
            this.ActionData = new Dictionary<int, Dictionary<string, int>>();

            foreach (string key in actionDataObj.keys)
            {
                int iKey = 0;

                // A failed parse leaves 0, so the check below drops non-numeric keys along with
                // path 0.
                int.TryParse(key, out iKey);

                if (iKey > 0)
                {
                    JSONObject pathObj = actionDataObj[key];
                    if (pathObj != null && pathObj.keys != null)
                    {
                        Dictionary<string, int> path = new Dictionary<string, int>();

                        foreach (string mapKey in pathObj.keys)
                        {
                            if (string.IsNullOrEmpty(mapKey)) { 
                                continue; 
                            }

                            path[mapKey] = pathObj.GetInt(mapKey, 0);
                        }

                        this.ActionData[iKey] = path;
                    }
                }
            }
        }

        WorldQuestData wqData = masterDataManager.Instance.worldQuestData;

        // worldId defaults to 1 when missing. Progress is stored only for the Astral world and
        // only when the caller passes an area id.
        if (json.GetInt("worldId", 1) == (int)WorldQuestData.WORLD_ID.ASTRAL && areaId >= 0) {
            JSONObject mapDataObj = worldMapActionInfo.GetJSONObject("MapData");

            if (mapDataObj != null && mapDataObj.keys != null) {
                // When "MapData" is missing, MapProgress keeps its earlier value, possibly null,
                // and that value is still stored for the area.
                MapProgress = new Dictionary<int, int>();

                foreach (string pathKey in mapDataObj.keys)
                {
                    int iPathKey = 0;

                    if (Int32.TryParse(pathKey, out iPathKey))
                    {
                        // Add throws if two keys parse to the same number, such as "1" and "01".
                        MapProgress.Add(iPathKey, mapDataObj.GetInt(pathKey, 0));
                    }
                }
            }

            wqData.astralMapDataInfo[areaId] = MapProgress;
        }

        string[] areaList = json.GetStringArray("areaList");
        foreach (string str in areaList) {
            JSONObject naviObj = new JSONObject(str);

            // Each list entry is a JSON string; it is parsed on its own and only its area name is
            // logged.
            Debug.LogError(naviObj.GetString("worldAreaName", String.Empty));
        }

        {
            JSONObject wwNavigationNode = json.GetJSONObject("worldEventInfo");
            // Events are reset first, so a response without "worldEventInfo" clears the Astral
            // events.
            wqData.worldEventInfoInAstral = new Dictionary<int, WorldEventInfo>();
            if (wwNavigationNode != null)
            {
                List<response_WORLD_GET_EVENTN_DATA> naviList = new List<response_WORLD_GET_EVENTN_DATA>();
                for (int i = 0; i < wwNavigationNode.Count; ++i)
                {
                    naviList.Add(new response_WORLD_GET_EVENTN_DATA(wwNavigationNode[i]));
                }
                UserTemporary userTemp = masterDataManager.Instance.userTemporary;
                Dictionary<int, WorldEventInfo> worldEventInfoInAstral = new Dictionary<int, WorldEventInfo>();
                foreach (response_WORLD_GET_EVENTN_DATA event_data in naviList)
                {
                    // The post-increment gives each event a running index that stays unique across
                    // calls.
                    int shirenBannerLastIndex = masterDataManager.Instance.shirenBannerLastIndex++;
                    WorldEventInfo data = event_data.CreateWorldEventData(shirenBannerLastIndex);
                    // Events are keyed by position id; a later event at the same position replaces
                    // the earlier one.
                    worldEventInfoInAstral[data.WorldPositionId] = data;

                    //ルートのディレクトリに登録しないとレンダラー作成時にAQQManagerで
                    //再度アセットバンドルのフェッチが走ってしまう。
                    //再度題名でこのAPIが走ってしまったので、こちらに登録しておかないとならない。

                    AssetBundleVersionInfo aInfo = event_data.assetBundleInfo.CreateAssetBundleVersionInfo();
                    // The bundle info is registered only when its file name is new; an empty or
                    // null dictionary is recreated with this entry.
                    if(userTemp.m_oDictAssetBundleInfo != null && userTemp.m_oDictAssetBundleInfo.Count > 0)
                    {
                        if (!userTemp.m_oDictAssetBundleInfo.ContainsKey(aInfo.FileName))
                        {
                            userTemp.m_oDictAssetBundleInfo.Add(aInfo.FileName, aInfo);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("assetbundle insert into temp");
                        userTemp.m_oDictAssetBundleInfo = new Dictionary<string, AssetBundleVersionInfo>();
                        userTemp.m_oDictAssetBundleInfo.Add(aInfo.FileName, aInfo);
                    }
                }
                wqData.worldEventInfoInAstral = worldEventInfoInAstral;
            }
        }

        int[] jsonFIXMEBosstest3 = worldMapActionInfo.GetIntArray("guerrillaBoss");
        // The guerrilla boss comes as exactly four ints: monster id, stage id, remaining seconds,
        // and an action flag that is true only when it equals 1.
        if (jsonFIXMEBosstest3 != null && jsonFIXMEBosstest3.Length == 4)
        {
            if (wqData.worldEventInfoInAstral == null) { wqData.worldEventInfoInAstral = new Dictionary<int, WorldEventInfo>(); }

            WorldEventInfo info = new WorldEventInfo();
            info.GuerrillaMonsterId = jsonFIXMEBosstest3[0];
            info.WorldStageId       = jsonFIXMEBosstest3[1];
            info.RemainingSecond    = jsonFIXMEBosstest3[2];
            info.ActionFlag         = (jsonFIXMEBosstest3[3] == 1);
            info.isguerrillaBoss = true;

            // Keyed from the current count upward, skipping position ids already used by a
            // regular event.
            int guerrillaKey = wqData.worldEventInfoInAstral.Count;
            // With events at positions 1 and 2, the count is 2, which is taken, so the boss goes
            // to key 3.
            while (wqData.worldEventInfoInAstral.ContainsKey(guerrillaKey)) { guerrillaKey++; }
            wqData.worldEventInfoInAstral.Add(guerrillaKey, info);
        }
    }
    #endregion

    #region PathProgressData
    /// <summary>
    /// 所定のStageIDのダンジョンをクリアした時に呼ばれる
    /// 次なるパスに行けるように進行度を上げたり、新しいパスの発見をする
    /// </summary>
    /// <param name="stageID">UTSProxyで記録されている、正しいダンジョンの番号</param>
    public void AdvancePathForStageID(int stageID)
    {
        //フィールドダンジョン一覧で、進行度が+1される位置を取得する用
        if (this.m_Dungeon2ProgressRefDict == null)
        {
            // Builds the stage lookup lazily for the current area if MakeAstralMap has not done
            // so.
            this.GetRefDictionary();
        }

        if (this.m_Dungeon2ProgressRefDict.ContainsKey(stageID))
        {
            List<int> pathAndProgress = this.m_Dungeon2ProgressRefDict[stageID];
            // With no paths yet, this loads progress if none is loaded, builds the paths without a
            // WorldMap (so no GameObjects are made), and then calls itself again to advance them.
            if (this.MapPaths == null || this.MapPaths.Count == 0)
            {
                // プレイヤーが利用しているPC端末に、進行度データが保存されていない場合
                // つまり、サーバーから進行状況データが取得されていない場合、サーバーから取得する
                if (!this.m_progressLoadedFromServer)
                {
                    this.LoadPathProgress();
                }

                // 進行状況データを渡し、FACP3と異次元の両パス座標を生成しMapPathsに保存する
                this.LoadMapPaths(null);
                // 再度、進行度情報を更新する
                this.AdvancePathForStageID(stageID);
            }
            else if (pathAndProgress[1] >= this.MapPaths[pathAndProgress[0]].GetProgress())
            {
                //0問,1模,2公,3費をクリアした時、進捗がマイナスの状態から2に更新されているため、公 ->  費　に分岐できるという不具合が出ていた
                while (pathAndProgress[1] >= this.MapPaths[pathAndProgress[0]].GetProgress())
                {
                    // For example, a stage at progress 3 on a path at progress 3 advances until
                    // the progress exceeds 3, or stops early when AdvanceProgressOnly returns
                    // false.
                    if (!(this.MapPaths[pathAndProgress[0]].AdvanceProgressOnly()))
                    {
                        break;
                    }
                }
                this.m_setPathToNew = this.MapPaths[pathAndProgress[0]].GetPathNumber();
                // Arguments are (makeClean, forceSave), so SavePathData is rebuilt even when no
                // path reports itself dirty.
                this.SaveData(true, true);//ここで保存してやらないと暴落に行きません
            }
            else
            {
                DebugEx.LogLime("何もしなかった");
            }
        }
        else
        {
            Debug.LogWarning("Stage cleared with id that is not in dugeon2progressrefdict");
        }
    }

    /// <summary>
    /// マップの情報から進行状況データを作成する
    /// </summary>
    /// <param name="forceSave">強制的に保存をおこなうか</param>
    /// <param name="makeClean"></param>
    public void SaveData(bool makeClean = true, bool forceSave = false)
    {
        // The snapshot is built at most once no matter how many paths are dirty, and makeClean
        // clears the dirty flag on every path.
        if (MapPaths != null)
        {
            //SavePathProgressも通ったこと確認済み
            //SavePathData変数の中に進行状況が格納される。
            Dictionary<int, int> boolDict = null;
            foreach (KeyValuePair<int, MapPath> KVP in MapPaths)
            {
                if (boolDict == null)
                {
                    if (KVP.Value.IsDirty() || forceSave)
                    {
                        boolDict = BuildDictionaryForPathProgress();
                    }
                }
                if (makeClean)
                {
                    KVP.Value.SetClean();
                }
            }
            // Left null when nothing was dirty and saving was not forced, which makes
            // HasUpdatedPathData false.
            SavePathData = null;
            if (boolDict != null)
            {
                SavePathData = boolDict;
            }
        }
    }

    /// <summary>
    /// 異次元に存在する座標の座席を記載したファイルから、
    /// ダンジョンIDから座標を求める辞書を作成する
    /// </summary>
    public void GetRefDictionary()
    {
        string areaName = GetAstralAreaName(GetNowAstralType());
        TextAsset fileReference;
        // Reads from Resources only when bundles are off. When APIAgent is missing it tries the
        // bundle first and falls back to Resources.
        if (APIAgent.Instance != null && !APIAgent.Instance.IsUseAssetBundle)
		{
	        fileReference = Resources.Load(areaName + "/AstralDungeonData") as TextAsset;
		}
		else
		{
            fileReference = AssetManager.LoadGameObject("WorldMap/AstralMapData_" + areaName, "AstralDungeonData", typeof(TextAsset)) as TextAsset;
			if (fileReference == null)
			{
	        	fileReference = Resources.Load(areaName + "/AstralDungeonData") as TextAsset;
				
			}
		}

        this.m_Dungeon2ProgressRefDict = new Dictionary<int, List<int> >();

        //=======データから取得================
        string allText = fileReference.text.Trim();
        // Each line is "stageID,pathNo,progressNo"; for example, "1203,2,5" maps stage 1203 to
        // path 2, progress 5. A malformed line makes Int32.Parse throw.
        string[] lines = allText.Split('\n');

        foreach (string line in lines)
        {
            List<int> mapPosition = new List<int>();

            string[] tokens = line.Split(',');
            int stageID     = Int32.Parse(tokens[0]);
            int pathNo      = Int32.Parse(tokens[1]);
            int progressNo  = Int32.Parse(tokens[2]);

            mapPosition.Add(pathNo);
            mapPosition.Add(progressNo);

            // A repeated stage id keeps its first position.
            if (!this.m_Dungeon2ProgressRefDict.ContainsKey(stageID)) {
                this.m_Dungeon2ProgressRefDict.Add(stageID, mapPosition);
            }
        }
    }

    /// <summary>
    /// 異次元が有効か否やをステージIDから取得
    /// </summary>
    /// <param name="stageid"></param>
    /// <returns></returns>
    public bool IsStageUnlocked(int stageid)
    {
        // A stage with a map position is unlocked once its path's progress reaches the stage's
        // progress. A stage without one is looked up among the Astral world events, which needs
        // the map to be loaded.
        List<int> pathAndProgress = GetPathAndProgress(stageid);
        if (pathAndProgress[0] < 0 || pathAndProgress[1] < 0)
        {
            if (APIAgent.Instance != null)
            {
                Dictionary<int, WorldEventInfo> info = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.ASTRAL);
                if (info != null && info.Count > 0)
                {
                    foreach (KeyValuePair<int, WorldEventInfo> pair in info)
                    {
                        WorldEventInfo w_data = pair.Value;
                        if (w_data.WorldStageId == stageid)
                        {
                            //ここにアストラルもワールドのマップ同様の確認が必要
                            if (IsWorldMapLoaded())
                            {
                                WorldMap _homeMap = this.AstralMap.GetComponent<WorldMap>();
                                MapObject obj = _homeMap.GetAdventMapObject(w_data.WorldPositionId);
                                if (obj != null)
                                {
                                    // The event is open once the owning path's progress reaches
                                    // the object's unlock progress.
                                    if (obj.GetPathObject().GetProgress() >= obj.GetUnlockProgress())
                                    {
                                        return true;
                                    }
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // パス番号の進捗度が解放されているとき
            MapPath path = this.MapPaths != null ? this.MapPaths[pathAndProgress[0]] : null;		// 指定されたパスIDに存在する、対象マスの座標情報
            // For example, a stage at path 1, progress 4 is open when path 1 is at 4 or more and
            // locked at 3. With no MapPaths the answer is false.
            if (path != null && path.GetProgress() >= pathAndProgress[1])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// ダンジョン番号から、地図上で対応する座標情報を求める
    /// </summary>
    /// <param name="stageid">ダンジョン番号</param>
    /// <returns>[0] = PathNo, [1] = ProgressNo 指定された座標情報</returns>
    public List<int> GetPathAndProgress(int stageid)
    {
        //フィールドダンジョン一覧で、進行度が+1される位置を取得する用
        if (this.m_Dungeon2ProgressRefDict == null)
        {
            this.GetRefDictionary();
        }

        List<int> pathAndProgress = new List<int>();
        if (this.m_Dungeon2ProgressRefDict.ContainsKey(stageid))
        {
            // The stored list itself is returned, not a copy, so changing it would change the
            // lookup.
            pathAndProgress = this.m_Dungeon2ProgressRefDict[stageid];
        }
        else
        {
            pathAndProgress.Add(-1);
            pathAndProgress.Add(-1);
        }

        return pathAndProgress;
    }

    /// <summary>
    /// 異次元座標に保存される進行度
    /// keyは、pathNumber(パスに割り当てられた番号)
    /// int   は、progressNo(プレイヤーがいる進捗番号)
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, int> BuildDictionaryForPathProgress()
    {
        Dictionary<int, int> pathProgressDict = new Dictionary<int, int>();
        // MapPaths must be non-null here; each entry maps path number to current progress.
        foreach (KeyValuePair<int, MapPath> kvp in this.MapPaths)
        {
            pathProgressDict.Add(kvp.Key, kvp.Value.GetProgress());
        }
        return pathProgressDict;
    }

    public void LoadPathProgress()
    {
        // Set first, so even the fallback below counts as loaded progress.
        this.m_progressLoadedFromServer = true;

        if (masterDataManager.Instance == null || masterDataManager.Instance.worldQuestData == null)
        {
            //マスタが初期化されていないときは初期データを与える
            this.SavePathData = new Dictionary<int, int>();
            // Without master data, only path 0 starts, at progress 0.
            this.SavePathData.Add(0, 0);
        }
        else
        {
            WorldQuestData wqData = masterDataManager.Instance.worldQuestData;

            Dictionary<int, int> serverDico = null;
            // Progress is keyed by the selected area id, as stored by LoadMapDataFromJson.
            if (wqData.astralMapDataInfo.ContainsKey((int)QuestManager.Instance.AstralSelectArea))
            {
                serverDico = wqData.astralMapDataInfo[(int)QuestManager.Instance.AstralSelectArea];
            }

            if (serverDico != null && serverDico.Count > 0)
            {
                // The server's dictionary object is used directly; LoadMapPaths later sets this
                // reference to null rather than emptying the dictionary.
                this.SavePathData = serverDico;
            }
            else
            {
                Debug.Log("LoadPathProgress -> Starting new Astral progress!");
                this.SavePathData = new Dictionary<int, int>();
                this.SavePathData.Add(0, 0);
            }
        }
    }

    public void ForceAllProgression() { m_forceProgression = true; }
	public void SetPathProgressions(MapPath path)
	{
        if (SavePathData != null && SavePathData.ContainsKey(path.GetPathNumber()))
        {
            path.SetProgress(SavePathData[path.GetPathNumber()]);
        }
        else {
            path.SetProgress(-1);//増やされて0になる。
        }

        // Path 0 is never left below 0, so the starting path is always open.
        if (path.GetPathNumber() == 0 && path.GetProgress() < 0) {
            path.SetProgress(0);
        }

        if (path.GetPathNumber() == m_setPathToNew) {
            path.SetNewProgress(true);
        }

        // Applied last, so forced progression overrides both saved and default values.
        if (m_forceProgression) {
            path.SetProgress(99999999);
        }
    }

    #endregion

    //MapSubIdからAreaIdへ変換
    public static ASTRAL_TYPE GetAstralTypeBySubId(ASTRAL_SELECT_TYPE subId)
    {
        // Goes through the area id because the two enums number their values differently; for
        // example, select BEAST (3) maps to ASTRAL_BEAST and then to ASTRAL_TYPE BEAST (1).
        WorldQuestData.WORLD_AREA areaId = GetAreaId(subId);

        ASTRAL_TYPE atype = GetAstralTypeByAreaId(areaId);
        return atype;
    }

    public static ASTRAL_TYPE GetAstralTypeByAreaId(WorldQuestData.WORLD_AREA areaId)
    {
        switch (areaId)
        {
            case WorldQuestData.WORLD_AREA.ASTRAL_SPIRIT: return ASTRAL_TYPE.SPIRIT;
            case WorldQuestData.WORLD_AREA.ASTRAL_BEAST: return ASTRAL_TYPE.BEAST;
            case WorldQuestData.WORLD_AREA.ASTRAL_DRAGON: return ASTRAL_TYPE.DRAGON;
            case WorldQuestData.WORLD_AREA.ASTRAL_DEVIL: return ASTRAL_TYPE.DEVIL;
            case WorldQuestData.WORLD_AREA.ASTRAL_GOD: return ASTRAL_TYPE.GOD;
            case WorldQuestData.WORLD_AREA.ASTRAL_HUMAN: return ASTRAL_TYPE.HUMAN;
            case WorldQuestData.WORLD_AREA.ASTRAL_MACHINE: return ASTRAL_TYPE.MACHINE;
            default:
                // Any area outside the Astral ones, including NONE, resolves to SPIRIT.
                return ASTRAL_TYPE.SPIRIT;
        }
    }

    /// <summary>
    /// These names form the resource folder and asset suffixes used by the loaders; NONE matches no
    /// case and the result stays empty.
    /// </summary>
    public static string GetAstralAreaName(ASTRAL_TYPE astralType)
    {
        string result = string.Empty;
        switch( astralType )
        {
            case ASTRAL_TYPE.SPIRIT:
                result = "Spirit";
                break;
            case ASTRAL_TYPE.BEAST:
                result = "Beast";
                break;
            case ASTRAL_TYPE.HUMAN:
                result = "Human";
                break;
            case ASTRAL_TYPE.DRAGON:
                result = "Dragon";
                break;
            case ASTRAL_TYPE.DEVIL:
                result = "Devil";
                break;
            case ASTRAL_TYPE.MACHINE:
                result = "Machine";
                break;
            case ASTRAL_TYPE.GOD:
                result = "God";
                break;
        }
        return result;
    }

	/// <summary>
	/// 異次元マップをファイルから読み込む
	/// </summary>
	/// <returns>作成した異次元マップ情報</returns>
	public List<MapPath> LoadMapFromFile(WorldMap world, ASTRAL_TYPE astralType = ASTRAL_TYPE.SPIRIT)
	{
		// マスターの状態をクリアする
		this.LoadActions();

        // The file is split by '&' into the unique-id count and the path data. Paths are split by
        // '$'. Each path is "branch info#objects", where the branch info is three ints plus an
        // optional bool, and objects are split by '%' into comma fields.
        string areaName = GetAstralAreaName(astralType);

		List<MapPath> returnList = new List<MapPath>();	// 作成したマップ上の座標一覧
		TextAsset fileReference;

        if (APIAgent.Instance != null && !APIAgent.Instance.IsUseAssetBundle)
        {
            fileReference = Resources.Load(areaName + "/AstralMapData") as TextAsset;
        }
        else
        {
            fileReference = AssetManager.LoadGameObject("WorldMap/AstralMapData_" + areaName, "AstralMapData", typeof(TextAsset)) as TextAsset;
            if( fileReference == null )
            {
                fileReference = Resources.Load(areaName + "/AstralMapData") as TextAsset;
            }
        }

		//=======データから取得================
		string allText = fileReference.text.Trim();
		string[] globData = allText.Split('&');

		int UIDCount = System.Int32.Parse( globData[0] );
		// With a null WorldMap, only the MapPath data is built; the id count and GameObjects are
		// skipped.
		if (world != null )
		{
			world.SetUniqueObjectID( UIDCount );
		}

		string pathData = globData[1];
		if (!string.IsNullOrEmpty(pathData))
		{
			// ==path
			string[] paths = pathData.Split('$');
			foreach (string singlePathData in paths)
			{
				string[] dataTypes = singlePathData.Split('#');

				MapPath worldData = new MapPath();
				// ==path info
				string[] branchData = dataTypes[0].Split(',');
				worldData.SetBranchInfo(System.Int32.Parse(branchData[0]), System.Int32.Parse(branchData[1]), System.Int32.Parse(branchData[2]));
				if (branchData.Length > 3)
				{
					worldData.SetLeadingLineDrawn(bool.Parse(branchData[3]));
				}
				returnList.Add(worldData);
				// Saved progress is applied before any object is added, so each object's
				// OnProgressionChange sees the stored value.
				this.SetPathProgressions(worldData);

				// ==object
				string[] DrawablesData = dataTypes[1].Split('%');
				foreach (string objectData in DrawablesData)
				{
					string[] dataTypeValues = objectData.Split(',');
					MapObject drawable = WorldMapDataManager.Instance.CreateMapObjectFromData(dataTypeValues, world);
					drawable.SetPathObject(worldData);
					if (world != null)
					{
						drawable.SetupGameObject();
					}
					worldData.AddObjectToPath(drawable);

					// The progress goes up by one each time the object returns true; for example,
					// progress 2 with two true returns ends at 4.
					while (drawable.OnProgressionChange(worldData.GetProgress()))
					{
						worldData.SetProgress(worldData.GetProgress() + 1);
					}
				}
				worldData.ProgressSanityCheck();
			}
		}
		return returnList;
	}

	/// <summary>
	/// 異次元のStageIDと出現順序データを取得する
	/// </summary>
	/// <returns>"ファイルが正しく読めたか否か", "YES NO"</returns>
	public bool LoadActions()
	{
		// Resets the action tables on every map load, so entries from an earlier area do not pile
		// up.
		this.m_ActionTag  = new List<string>();
		this.m_ActionID   = new List<int>();
		this.m_ActionList = new List<WorldMapAction>();

		//何も起きないアクションを作成する
		this.m_ActionTag.Add("Default");
		this.m_ActionID.Add(0);
		this.m_ActionList.Add(new WorldMapAction(0, "Default"));

		//========リソースから取得===========
		Debug.Log("Loading Action Tag....");
		TextAsset fileRequest;
        if (APIAgent.Instance != null && !APIAgent.Instance.IsUseAssetBundle)
        {
            fileRequest = Resources.Load("ActionList") as TextAsset;
        }
        else
        {
            fileRequest = AssetManager.LoadGameObject("WorldMap/WorldMapData", "ActionList", typeof(TextAsset)) as TextAsset;
			if (fileRequest == null)
			{
				fileRequest = Resources.Load("ActionList") as TextAsset;
			}
        }

        if (fileRequest != null)
		{
			string allText = fileRequest.text.Trim();
			if (!string.IsNullOrEmpty(allText))
			{
				string[] lines = allText.Split('\n');
				foreach (string line in lines)
				{
					// Each line is "id,name,..."; the whole token array also goes to the
					// WorldMapAction constructor.
					string[] tokens = line.Split(',');
					int actionID = System.Int32.Parse(tokens[0]);
					this.m_ActionID.Add(actionID);

					string actionName = tokens[1];
					this.m_ActionTag.Add(actionName);

					this.m_ActionList.Add(new WorldMapAction(tokens));
				}
			}
			// Returns true in every case; when the file is missing, the tables hold only the
			// Default action.
			return true;
		}
		return true;
	}

	/// <summary>
	/// 異次元座標リストのアップデート。
	/// anyMapに保存されているMapPathとは異なり。、こちらはstaticIDで保存される。
	/// </summary>
    public Dictionary<int, MapPath> LoadMapPaths(WorldMap world)
	{
        // Before discarding existing paths, their current progress is copied into SavePathData so
        // that the rebuilt paths keep it.
        if (this.MapPaths != null)
        {
            SavePathData = this.BuildDictionaryForPathProgress();
			m_progressLoadedFromServer = true;
			this.MapPaths.Clear();
			this.MapPaths = null;
        }

        //ファイルから読み込んで作成したパス一覧
		List<MapPath> mapPathList = this.LoadMapFromFile(world, GetNowAstralType());
        this.MapPaths = new Dictionary<int, MapPath>();
        foreach (MapPath currentPath in mapPathList)
        {
            // Add throws if two paths in the file share a path number.
            this.MapPaths.Add(currentPath.GetPathNumber(), currentPath);
            currentPath.Sort();
        }

        // Runs after every path is in the dictionary, because a branch looks up its source path by
        // number.
        CheckBranchFrom(this.MapPaths);
		m_setPathToNew = -1;
        mapPathList = null;
        // The snapshot has been applied to the new paths, so it is cleared until SaveData makes a
        // new one.
        SavePathData = null;

        return this.MapPaths;
    }

    /// <summary>
    /// 異次元のパスを分岐先にマージする
    /// </summary>
    /// <param name="pathDict">異次元に使われるパスの辞書</param>
    private void CheckBranchFrom(Dictionary<int, MapPath> pathDict)
    {
		foreach (KeyValuePair<int, MapPath> pair in pathDict)
		{
			// Only unopened paths (progress below 0) that branch from another path are checked.
			if (pair.Value.GetProgress() < 0 && pair.Value.GetBranchFromPath() >= 0)
			{
				MapPath fromPath = pathDict[pair.Value.GetBranchFromPath()];
				// For example, with a branch point of 3, the branch opens (from -1 to 0) when the
				// source path is at 4, but not at 3; the object at the new progress may then push
				// it further.
				if (fromPath.GetProgress() > pair.Value.GetBranchFromProgress())
				{
					pair.Value.SetProgress(pair.Value.GetProgress() + 1);
					MapObject drawable = pair.Value.GetObjectAt(pair.Value.GetProgress());
					while (drawable.OnProgressionChange(pair.Value.GetProgress()))
					{
						pair.Value.SetProgress(pair.Value.GetProgress() + 1);
					}
				}
			}
		}
    }

    /// <summary>
    /// フィールド座標のプレハブ名を指定してデータを取得する
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public GameObject LoadPrefab(string path)
    {
        // The path is relative to Resources; a missing prefab makes Instantiate throw.
        return Instantiate(Resources.Load(path)) as GameObject;
    }

    /// <summary>
    /// 特定のパスで現在の進行度を取得する
    /// </summary>
    /// <param name="progressIdx"></param>
    /// <returns></returns>
    public int GetProgress(int progressIdx)
    {
        // 異次元マップの座標か、FACP3の座標情報化はmasterDataManager.Instance.worldMapDataManager.MapPaths
        Dictionary<int, MapPath> mapPaths = WorldMapDataManager.Instance.MapPaths;
        // Reads WorldMapDataManager's paths, not this class's. When those are null it falls back
        // to the server MapProgress, and a missing entry gives 0.
        int current = 0;
        if (mapPaths == null) {
            Dictionary<int, int> mapProgress = this.MapProgress;
            if (mapProgress != null && mapProgress.ContainsKey(progressIdx))
            {
                current = mapProgress[progressIdx];
            }
        }else{
            MapPath mapPath = mapPaths[progressIdx];
            if( mapPath != null )
            {
                // 指定されたパスが取得
                current = mapPath.GetProgress();
            }
        }
        return current;
    }

    public static WorldQuestData.WORLD_AREA GetAreaId(ASTRAL_SELECT_TYPE subId)
    {
        // NONE and DIVINE_PALACE have no entry, so after the assert the indexer throws
        // KeyNotFoundException.
        DebugEx.Assert( AreaMapData.ContainsKey( subId ), subId.ToString() + "をAreaMapDataに設定して下さい" );
        return AreaMapData[subId];
    }

    /// <summary>
    /// 現在のアストラルエリアを取得します
    /// </summary>
    public ASTRAL_TYPE GetNowAstralType() {
        //遷移画面のレンダラー作成時はAreaIDから、マップ上ではここを見る。
        if(UIManager.CurrentScreen().GetType() != typeof(ScreenAstralMap)) {
            // Outside the Astral map screen, the area comes from the selected area id; on that
            // screen, the screen supplies it.
            return GetAstralTypeByAreaId(QuestManager.Instance.AstralSelectArea);
        }

        ScreenAstralMap screenAstralMap = ((ScreenAstralMap)UIManager.CurrentScreen());
        if(screenAstralMap != null) {
            return screenAstralMap.GetAstralType();
        }
        return ASTRAL_TYPE.NONE;
    }

    /// <summary>
    /// Calls to this method are removed unless the DEBUG_ASTRAL_MAP_DATA_MANAGER symbol is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_ASTRAL_MAP_DATA_MANAGER")]
    void _DebugLog(object message)
    {
        Debug.Log("<color=yellow>AstralMapDataManager[" + message + "]</color>");
    }
}
