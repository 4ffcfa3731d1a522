/*
 * Keeps the world map's state for the whole app in one persistent singleton. That state is the map
 * GameObject and its art, the paths parsed from the MapData text, per-path progress, used map
 * actions and the stage-to-path table from DungeonData. Building the map (MakeWorldMap) loads the
 * stage table, used actions and saved path progress from master data. LoadMapPaths turns the map
 * file into MapPath objects, applies saved progress and unlocks branches from their parents.
 * Clearing a stage goes through AdvancePathForStageID, which moves a path forward and calls
 * SaveData to rebuild the snapshots that SaveActionData and SavePathData expose.
 * SaveDataInBackground throttles those snapshots and hands them on, and its Success and Error
 * callbacks adjust the mana well object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Derives from MonoBehaviour so the singleton GameObject created by Instance can run the
/// background-save and monster-image coroutines; PreloadMapAssets is returned as an IEnumerator for
/// the caller to run.
/// </summary>
public sealed class WorldMapDataManager : MonoBehaviour, IWorldMapDataManager // Singleton Data
{
    public enum WORLD
    {
        POLLON = 122,	// 初回降臨のステージ（PopupQuestConfirm の STAGE_ID_CHAOS_DRAGON）
    }

    #region Members
    /// <summary>
    /// The instantiated map shell, created lazily by the WorldMapObj getter through MakeWorldMap
    /// and destroyed by DestroyWorld.
    /// </summary>
    private GameObject worldMap = null;
    /// <summary>
    /// Cached WorldMap component of the map shell, filled on the first GetWorldMap call that finds
    /// a map.
    /// </summary>
    private WorldMap m_worldMap = null;
    /// <summary>
    /// Once set by ForceAllProgression, every path passed to SetPathProgressions afterwards gets
    /// progress 99999999, overriding its saved value.
    /// </summary>
    private bool m_forceProgression = false;
    private ScreenWorldMap.EVENT_BANNER_TYPE m_NowEventBannerType;
    private List<int> m_ActionID;
    private List<string> m_ActionTag;
    private Dictionary<string, int> m_FriendProgress;
    /// <summary>
    /// Action definitions read from ActionList, with the built-in Default entry at index 0;
    /// GetActionByID indexes this list by position, not by searching ids.
    /// </summary>
    private List<WorldMapAction> m_ActionList = null;
    /// <summary>
    /// Usage records keyed by each record's own id (GetID), not by action id; rebuilt from master
    /// data by LoadUsedActions.
    /// </summary>
    private Dictionary<int, WorldMapUsedAction> m_UsedActions = null;
    /// <summary>
    /// Snapshot of m_UsedActions built by SaveData; null when the last SaveData found nothing dirty
    /// and wasn't forced, which HasUpdatedActionData reports.
    /// </summary>
    private Dictionary<int, Dictionary<string, int>> m_actionData = null; //LocalLoading
    /// <summary>
    /// Path number to progress. Holds progress from LoadPathProgress, or the live snapshot taken by
    /// LoadMapPaths, until SetPathProgressions applies it; LoadMapPaths then clears it and SaveData
    /// later refills it with a new snapshot.
    /// </summary>
    private Dictionary<int, int> m_PathInfo = null; //LocalLoading
    /// <summary>
    /// Live MapPath objects keyed by path number, built by LoadMapPaths; DestroyWorld clears their
    /// drawables but keeps the objects and their progress.
    /// </summary>
    private Dictionary<int, MapPath> m_Paths = null; //ServerLoading


    /// <summary>
    /// Path number most recently advanced by AdvancePathForStageID; SetPathProgressions marks that
    /// path as newly progressed, and LoadMapPaths resets it to -1 once the paths are built.
    /// </summary>
    private int m_setPathToNew = -1;
    private bool m_usedActionsLoaded = false;
    /// <summary>
    /// Set by LoadPathProgress and by LoadMapPaths when it snapshots live progress;
    /// AdvancePathForStageID calls LoadPathProgress only while this is false.
    /// </summary>
    private bool m_progressLoadedFromServer = false;
    /// <summary>
    /// True from the start of MakeWorldMap until DestroyWorld or a failed art load; while true the
    /// WorldMapObj getter won't start another build.
    /// </summary>
    private bool m_mapLoading = false;
    string m_ActionTagText;
    /// <summary>
    /// Stage id to a two-item list [path number, progress], read from DungeonData by
    /// GetRefDictionary.
    /// </summary>
    private Dictionary<int, List<int>> m_Dungeon2ProgressRefDict;
    /// <summary>
    /// Advent world position id to the path that holds it, filled through AddAdventStageAndPath;
    /// AdvancePathForStageID uses it for stages missing from the DungeonData table.
    /// </summary>
    private Dictionary<int, int> m_adventToPathReference;
    /// <summary>
    /// Instantiated art object, produced by PreloadMapAssets or by MakeWorldMap itself, and
    /// attached under the map's Root child by MakeWorldMap.
    /// </summary>
    GameObject m_worldMapAssets = null;
    WorldMapSpriteMap m_spriteMap = null;
    /// <summary>
    /// Set by ForceReloadMapAssets; makes MakeWorldMap reload the art and makes a pending
    /// asynchronous preload drop its result. PreloadMapAssets clears it when a new preload starts.
    /// </summary>
    bool m_forceReloadMapAssets = false;
    /// <summary>
    /// A value above -1 switches AdvancePathForStageID to its tutorial handling for the next stage
    /// found in the table; that method sets it back to -1 afterwards.
    /// </summary>
    public int TutorialSetProgression = -1;
    #endregion

    #region Starlight Siren Parts
    /// <summary>
    /// Order matters: GetAreaByPath maps the path at index i to AREA value i + 1, so TUTORIAL gives
    /// TROPICAL, FIRE gives VOLCANIC, and so on down to DARK giving HAUNTED.
    /// </summary>
    public static int[] ISLAND_PATH = new int[] 
    { 
        (int)PathType.TUTORIAL,
        (int)PathType.FIRE,
        (int)PathType.WATER,
        (int)PathType.EARTH,
        (int)PathType.LIGHT,
        (int)PathType.DARK,
    };

    public static int CHAOS_WORLD_POSITION = 0;

    /// <summary>
    /// Builds the map on first access, except while a build is running or while
    /// WorldMapManager.WorldMapResetFlg is set, which DestroyDataManager raises so teardown doesn't
    /// recreate the map. Can still return null when MakeWorldMap fails to load the art.
    /// </summary>
    public GameObject WorldMapObj
    {
        get
        {
            if (worldMap == null && !m_mapLoading && !WorldMapManager.WorldMapResetFlg)
            {
                worldMap = MakeWorldMap();
            }
            return worldMap;
        }
    }

    /// <summary>
    /// Goes through WorldMapObj, so this call can trigger building the map.
    /// </summary>
    public WorldMap GetWorldMap()
    {
        if (m_worldMap == null && WorldMapObj != null)
        {
            m_worldMap = WorldMapObj.GetComponent<WorldMap>();
        }
        return m_worldMap;
    }

    /// <summary>
    /// Returns the field as it is and never starts a build, unlike WorldMapObj.
    /// </summary>
    public GameObject TW_Worldmap
    {
        get { return worldMap; }
    }
    #region 総選挙ボタン
    public ScreenWorldMap.EVENT_BANNER_TYPE NowEventBannerType
    {
        get { return m_NowEventBannerType; }
        set { m_NowEventBannerType = value; }
    }
    #endregion
    /// <summary>
    /// The values are the path numbers used as keys of MapPaths and of the saved progress
    /// dictionaries, so they must match the path numbers in the map data.
    /// </summary>
    public enum PathType
    {
        FIRE = 7,
        WATER = 3,
        EARTH = 4,
        LIGHT = 10,
        DARK = 5,
        CHAOS = 28,
        TUTORIAL = 0,
        DAILY = 43,
        PVP = 45,
        BORG = 36,
        DIVINE = 63,

        ENCOUNTER = 72,     //エンカウントマップ
    }

    /// <summary>
    /// Snapshot set by SaveData; null unless the last SaveData call found dirty records or was
    /// forced.
    /// </summary>
    public Dictionary<int, Dictionary<string, int>> SaveActionData
    {
        get { return m_actionData; }
    }

    /// <summary>
    /// Also null after LoadMapPaths until SaveData runs again.
    /// </summary>
    public Dictionary<int, int> SavePathData
    {
        get { return m_PathInfo; }
    }

    public Dictionary<int, MapPath> MapPaths
    {
        get { return m_Paths; }
    }

    /// <summary>
    /// Only the five elemental paths have a position here; any other path, the tutorial included,
    /// gives -1.
    /// </summary>
    public static int GetPathWorldPosition(int path)
    {
        switch (path)
        {
            case (int)PathType.FIRE:
                return 37;
            case (int)PathType.WATER:
                return 38;
            case (int)PathType.EARTH:
                return 39;
            case (int)PathType.LIGHT:
                return 40;
            case (int)PathType.DARK:
                return 41;
        }
        return -1;
    }

    #endregion
    public enum AREA
    {
        TROPICAL = 1,
        VOLCANIC,
        FROZEN,
        RAINFOREST,
        DESERT,
        HAUNTED,
    }

    /// <summary>
    /// Unknown paths fall back to TROPICAL. Example: path 10 (LIGHT) sits at index 4 of
    /// ISLAND_PATH, so the result is (AREA)5, DESERT; path 0 gives TROPICAL.
    /// </summary>
    public static WorldMapDataManager.AREA GetAreaByPath(int path)
    {
        WorldMapDataManager.AREA result = WorldMapDataManager.AREA.TROPICAL;
        for (int i = 0; i < ISLAND_PATH.Length; ++i)
        {
            if (path == ISLAND_PATH[i])
            {
                result = (WorldMapDataManager.AREA)(i + 1);
            }
        }
        return result;
    }
    
    /// <summary>
    /// Frees the map and its art but keeps m_Paths and their progress, so a later WorldMapObj
    /// access can rebuild the scene from the retained data.
    /// </summary>
    public void DestroyWorld()
    {
        // Clearing the loading flag lets the WorldMapObj getter build the map again.
        m_mapLoading = false;
        if (m_worldMapAssets != null)
        {            
            UnityEngine.GameObject.Destroy(m_worldMapAssets);
        }
        UnityEngine.GameObject.Destroy(worldMap);
        worldMap = null;
        m_worldMapAssets = null;
        m_spriteMap = null;
        // Marks art loading as finished so a later PreloadMapAssets call isn't skipped.
        m_finishedLoadingAssets = true;

        // Clear drawables on paths (retained by mappath)
        if (m_Paths != null)
        {
            foreach (KeyValuePair<int, MapPath> kvp in m_Paths)
            {
                kvp.Value.ClearDrawables();
            }
        }

    }

    /// <summary>
    /// Raising the reset flag first keeps the WorldMapObj getter from rebuilding the map during
    /// teardown; clearing _instance makes the next Instance access create a new manager.
    /// </summary>
    public void DestroyDataManager()
    {
        WorldMapManager.WorldMapResetFlg = true;
        DestroyWorld();

        _instance = null;
        UnityEngine.GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// The art is loaded here synchronously only when PreloadMapAssets has not already produced it,
    /// or when a reload was forced. After the map is built, the dungeon table, used actions and
    /// path progress are loaded in that order. m_mapLoading stays true until DestroyWorld, or until
    /// the art fails to load, so the WorldMapObj getter never starts a second build.
    /// </summary>
    private GameObject MakeWorldMap()
    {
        m_mapLoading = true;

        string path = "WorldMap/WorldMap";

        if (worldMap == null)
        {
            // The map shell always comes from Resources; only its art may come from an asset
            // bundle.
            worldMap = Instantiate(UnityEngine.Resources.Load(path, typeof(GameObject))) as GameObject;

            if ((m_forceReloadMapAssets || m_worldMapAssets == null))
            {
                Debug.LogWarning("[Map Assets] Loading (sync)");
                if (m_worldMapAssets != null)
                {
                    // An older art object is destroyed before a forced reload replaces it.
                    UnityEngine.GameObject.Destroy(m_worldMapAssets);
                }
                if (APIAgent.Instance != null && APIAgent.Instance.IsUseAssetBundle)
                {
                    var res = AssetManager.LoadGameObject(
                        path, "WorldMapAssets", typeof(GameObject), true, false, false, false) as GameObject;
                    // If the asset bundle load fails, the map instance is destroyed again and this
                    // returns null, so a later access can build the map again.
                    if (!res)
                    {
                        UnityEngine.GameObject.Destroy(worldMap);
                        worldMap = null;
                        m_mapLoading = false;
                        return null;
                    }
                    m_worldMapAssets = res;
                    // The bundle hands back a prefab, so it is instantiated and the field then
                    // holds the scene copy.
                    m_worldMapAssets = Instantiate(m_worldMapAssets);
                    m_worldMapAssets.name = "WorldMapAssets";
                }
                else
                {
                    m_worldMapAssets = Instantiate(UnityEngine.Resources.Load("WorldMap/WorldMapAssets", typeof(GameObject))) as GameObject;
                    m_worldMapAssets.name = "WorldMapAssets";
                }
            }
            // Takes the sprite map from whichever art object is now in place, preloaded or just
            // loaded.
            m_spriteMap = m_worldMapAssets.GetComponent<WorldMapSpriteMap>();

            Transform child = worldMap.transform.FindChild("Root");
            UIUtil.SetParent(m_worldMapAssets.transform, child, true);

            worldMap.name = "WorldMap";
        }

        // Runs on every call, even when the shell already existed, so the table, used actions and
        // path progress are reloaded each time.
        _instance.GetRefDictionary();
        _instance.LoadUsedActions();
        _instance.LoadPathProgress();

        // Releases loaded assets that nothing references any more, such as prefab templates whose
        // instances now exist.
        UnityEngine.Resources.UnloadUnusedAssets();
        return worldMap;
    }

    /// <summary>
    /// Returns the prefab itself, not an instance. The safe-mode variant is chosen only when
    /// masterDataManager exists and AssetManager reports safe mode; when bundles are off or the
    /// bundle load fails, the same name is loaded from Resources under WorldMap/.
    /// </summary>
    public static GameObject LoadMapAnimationPrefab()
    {
        string path = "WorldMap/WorldMap";
        string loadFileName;
        if (masterDataManager.Instance != null)
        {
            if (AssetManager.IsSafeMode())
            {
                loadFileName = "WorldMapAnimations_SafeMode";
            }
            else
            {
                loadFileName = "WorldMapAnimations";
            }
        }
        else
        {
            loadFileName = "WorldMapAnimations";
        }

        GameObject res = null;
        if (APIAgent.Instance != null && APIAgent.Instance.IsUseAssetBundle)
        {
            res = AssetManager.LoadGameObject(
                path, loadFileName, typeof(GameObject), true, false, false, false) as GameObject;
        }
        if (!res)
        {
            res =
                UnityEngine.Resources.Load("WorldMap/" + loadFileName, typeof(GameObject)) as GameObject;
        }
        return res;
    }

    /// <summary>
    /// Destroys the current art at once; MakeWorldMap then reloads it synchronously, or the next
    /// PreloadMapAssets loads it again.
    /// </summary>
    public void ForceReloadMapAssets()
    {
        Debug.LogWarning("[Map Assets] Forcing reload!");
        m_forceReloadMapAssets = true;
        if (m_worldMapAssets != null)
        {
            UnityEngine.GameObject.Destroy(m_worldMapAssets);
        }

        m_spriteMap = null;
        m_worldMapAssets = null;
    }
    /// <summary>
    /// False only while a PreloadMapAssets run is in progress; DestroyWorld also sets it back to
    /// true.
    /// </summary>
    bool m_finishedLoadingAssets = true;

    /// <summary>
    /// Returns at once if art already exists or a preload is running, so repeated calls start at
    /// most one load.
    /// </summary>
    public IEnumerator PreloadMapAssets()
    {
        if (m_worldMapAssets != null)
        {
            yield break;
        }
        if (!m_finishedLoadingAssets)
        {
            yield break;
        }

        // Clearing the flag here means only a ForceReloadMapAssets call made after this point can
        // cancel this preload's result.
        m_forceReloadMapAssets = false;
        string MapPath = "WorldMap/WorldMap";
        Debug.Log("PreloadMapAssets Start");

        m_finishedLoadingAssets = false;
        if (APIAgent.Instance != null && APIAgent.Instance.IsUseAssetBundle) 
        {
            AssetManager.LoadGameObjectAsync(MapPath, "WorldMapAssets", typeof(GameObject), 
                (x) =>
                {
                    // ForceReloadMapAssets was called while the load was in flight, so the loaded
                    // prefab is discarded and MakeWorldMap will load the art itself.
                    if (!m_forceReloadMapAssets)
                    {
                        m_worldMapAssets = x as GameObject;
                    }
                    else
                    {
                        m_worldMapAssets = null;
                    }
                    if (m_worldMapAssets != null)
                    {
                        m_worldMapAssets = Instantiate(m_worldMapAssets);
                        m_worldMapAssets.name = "WorldMapAssets";
                    }
                    // Stays null when the load failed or its result was discarded.
                    m_spriteMap = m_worldMapAssets != null ? m_worldMapAssets.GetComponent<WorldMapSpriteMap>() : null;
                    Debug.Log("PreloadMapAssets Finish");
                    UnityEngine.Resources.UnloadUnusedAssets();
                    m_finishedLoadingAssets = true;
                });            
        }
        else
        {
            // Without bundles the load is synchronous, with the same discard rule as the
            // asynchronous callback.
            if (!m_forceReloadMapAssets)
            {
                m_worldMapAssets = Instantiate(UnityEngine.Resources.Load("WorldMap/WorldMapAssets", typeof(GameObject))) as GameObject;
                m_worldMapAssets.name = "WorldMapAssets";
                m_spriteMap = m_worldMapAssets.GetComponent<WorldMapSpriteMap>();
            }
            else
            {
                m_worldMapAssets = null;
                m_spriteMap = null;
            }
            //先に返す
            yield return null;
            // Unloading and marking the preload finished happen one frame after the art is in
            // place.
            UnityEngine.Resources.UnloadUnusedAssets();
            m_finishedLoadingAssets = true;
        }
    }

    public WorldMapSpriteMap GetSpriteMap()
    {
        return m_spriteMap;
    }

    /// <summary>
    /// Replaces the advent lookup with an empty one; AddAdventStageAndPath refills it.
    /// </summary>
    public void ResetAdventPathData()
    {
        m_adventToPathReference = new Dictionary<int, int>();
    }

    /// <summary>
    /// A repeated position id overwrites the path stored for it earlier.
    /// </summary>
    public void AddAdventStageAndPath(int positionID, int path)
    {
        if (m_adventToPathReference == null)
        {
            m_adventToPathReference = new Dictionary<int, int>();
        }

        m_adventToPathReference[positionID] = path;
    }

    public bool IsWorldMapLoaded()
    {
        return worldMap != null;
    }

    public bool IsFinishedLoadingAssets()
    {
        return m_finishedLoadingAssets;
    }

    /// <summary>
    /// Stored in PlayerPrefs; gives path 0 when nothing was ever saved.
    /// </summary>
    public int GetLastPathUsed()
    {
        return PlayerPrefs.GetInt("LastPath", 0);
    }

    /// <summary>
    /// Gives progress 1 when nothing was ever saved.
    /// </summary>
    public int GetLastNodeUsed()
    {
        return PlayerPrefs.GetInt("LastProgress", 1);
    }

    /// <summary>
    /// Saves the object's return point only when both values are set (not negative) and the player
    /// has already reached it. Example: returning to progress 3 on a path at progress 5 is saved;
    /// on a path at progress 2 it is ignored.
    /// </summary>
    public void SetLastPathAndProgress(MapObject mapObject)
    {
        if (mapObject != null && mapObject.GetReturnToPath() >= 0 && mapObject.GetReturnToProgress() >= 0)
        {
            // GetProgress reads MapPaths when they are loaded, else master data.
            int pathProgress = GetProgress((PathType)mapObject.GetReturnToPath());
            if (pathProgress >= mapObject.GetReturnToProgress())
            {
                SetLastPathAndProgress(mapObject.GetReturnToPath(), mapObject.GetReturnToProgress());
            }
        }
    }

    /// <summary>
    /// Stages in the DungeonData table are saved directly. For other stages, an advent event stage
    /// on the current map type is looked up and the point its path branches from is saved; if
    /// nothing matches, nothing is saved.
    /// </summary>
    public void SetLastPathAndProgress(int dungeonID)
    {
        // Indices 0 and 1 hold the table's path and progress, or -1 each when the stage is not in
        // the table (see GetPathAndProgress).
        List<int> path = GetPathAndProgress(dungeonID);

        if (path[0] < 0 || path[1] < 0)
        {
            if (APIAgent.Instance != null)
            {
                // The advent search needs the built map, so it doesn't run before one exists.
                if (!IsWorldMapLoaded())
                {
                    return;
                }

                WorldMap worldMap = WorldMapObj.GetComponent<WorldMap>();

                if (worldMap == null)
                {
                    return;
                }

                Dictionary<int, WorldEventInfo> regularData = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(worldMap.GetMapType());

                if (regularData != null && regularData.Count > 0)
                {
                    foreach (KeyValuePair<int, WorldEventInfo> kvp in regularData)
                    {
                        WorldEventInfo ei = kvp.Value;
                        Dictionary<int, WorldEventDifficultyInfo> eiDict = ei.GetDifficultyInfo();
                        foreach (KeyValuePair<int, WorldEventDifficultyInfo> difkvp in eiDict)
                        {
                            if (difkvp.Value.WorldStageId == dungeonID)
                            {
                                MapObject mapObject = worldMap.GetAdventMapObject(ei.WorldPositionId);

                                if (mapObject != null)
                                {
                                    MapPath mp = mapObject.GetPathObject();
                                    if (mp != null)
                                    {
                                        int fromPath = mp.GetBranchFromPath();

                                        // Regular events only count when their path branches from
                                        // one of the five elemental paths.
                                        if (fromPath == (int)PathType.FIRE || 
                                            fromPath == (int)PathType.WATER || 
                                            fromPath == (int)PathType.EARTH || 
                                            fromPath == (int)PathType.LIGHT || 
                                            fromPath == (int)PathType.DARK)
                                        {
                                            MapPath element = worldMap.GetPathByNumber(mp.GetBranchFromPath());
                                            if (element != null)
                                            {
                                                // The branch point is saved only when an object
                                                // exists at that progress on the parent path.
                                                MapObject mo = element.GetObjectAt(mp.GetBranchFromProgress());

                                                if (mo != null)
                                                {
                                                    SetLastPathAndProgress(
                                                        mp.GetBranchFromPath(), mp.GetBranchFromProgress());
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Seed events are checked after regular events and without the elemental-path
                // rule.
                Dictionary<int, WorldSeedEventInfo> seedData = masterDataManager.Instance.worldQuestData.worldSeedEventInfo;
                if (seedData != null && seedData.Count > 0)
                {
                    foreach (KeyValuePair<int, WorldSeedEventInfo> skvp in seedData)
                    {
                        WorldSeedEventInfo ei = skvp.Value;
                        if (ei.WorldStageId == dungeonID)
                        {
                            MapObject mapObject = worldMap.GetAdventMapObject(ei.WorldPositionId);

                            if (mapObject != null)
                            {
                                MapPath mp = mapObject.GetPathObject();
                                if (mp != null)
                                {
                                    MapPath element = worldMap.GetPathByNumber(mp.GetBranchFromPath());
                                    if (element != null)
                                    {
                                        MapObject mo = element.GetObjectAt(mp.GetBranchFromProgress());

                                        if (mo != null)
                                        {
                                            SetLastPathAndProgress(mp.GetBranchFromPath(), mp.GetBranchFromProgress());
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            SetLastPathAndProgress(path[0], path[1]);
        }
    }

    /// <summary>
    /// PlayerPrefs.Save writes both values to disk now rather than at app exit.
    /// </summary>
    public void SetLastPathAndProgress(int path, int progress)
    {
        PlayerPrefs.SetInt("LastPath", path);
        PlayerPrefs.SetInt("LastProgress", progress);
        PlayerPrefs.Save();
    }

    #region Helpers
    /// <summary>
    /// Level marker ids are compared for equality, so an id combining flags, such as 130, gets the
    /// plain LevelMarker, while CreateMapObjectFromData tests flag bits. Example: id 2 or 128 gives
    /// the boss marker. Types not listed return null.
    /// </summary>
    public static string GetPrefrabFromID(MapObject.MapObjectType type, int id)
    {
        if (type == MapObject.MapObjectType.LEVEL_MARKER) 
        {
            if (id == 16) //Fever 
                return "WorldMap/GamePrefabs/FeverLevelMarker";
            if (id == 512) //AstralPrisonBoss
                return "WorldMap/GamePrefabs/AstralMapBossMarker";
            if (id == 2 || id == 128) //Boss
                return "WorldMap/GamePrefabs/BossLevelMarker";
            return "WorldMap/LevelMarker";
        }
        else if (type == MapObject.MapObjectType.ACTION)
        {
            // The action ids here line up with the classes chosen for the same ids in
            // CreateMapObjectFromData.
            switch (id)
            {
                case 1: //Mana Well
                    return "WorldMap/GamePrefabs/ManaWell";
                case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14:
                case 24: case 25: case 26: case 27: case 28: case 29: case 30: case 31:
                case 32: case 33: case 34: case 35: case 36: case 37: case 38:
                    return "WorldMap/GamePrefabs/EventLevelMarker";
                case 15: //Island Info
                    return "WorldMap/GamePrefabs/IslandInfo";
                case 16: //Single Event Fire
                    return "WorldMap/GamePrefabs/SingleEventLevelMarker_Fire";
                case 17: //Water
                    return "WorldMap/GamePrefabs/SingleEventLevelMarker_Water";
                case 18: //Earth
                    return "WorldMap/GamePrefabs/SingleEventLevelMarker_Earth";
                case 19: //Light
                    return "WorldMap/GamePrefabs/SingleEventLevelMarker_Light";
                case 20: //Dark
                    return "WorldMap/GamePrefabs/SingleEventLevelMarker_Dark";
                case 21: //Seed
                    return "WorldMap/GamePrefabs/SeedEventLevelMarker";
                case 22: //Gio
                    return "WorldMap/GamePrefabs/BattleArena";
                case 23: //Tower
                    return "WorldMap/GamePrefabs/TowerEventMarker";
                case 39: //Solo Tower
                    return "WorldMap/GamePrefabs/SoloTower";
                case 45:
                    return "WorldMap/GamePrefabs/DivinePalaceMarker";
                case 46:
                    return "WorldMap/GamePrefabs/UndergroundMarker_Fire";
                case 47:
                    return "WorldMap/GamePrefabs/UndergroundMarker_Water";
                case 48:
                    return "WorldMap/GamePrefabs/UndergroundMarker_Earth";
                case 49:
                    return "WorldMap/GamePrefabs/UndergroundMarker_Light";
                case 50:
                    return "WorldMap/GamePrefabs/UndergroundMarker_Dark";
                case 51:
                    return "WorldMap/GamePrefabs/UndergroundMarker_Collabo";
                case 52:
                    return "WorldMap/GamePrefabs/EventLevelMarker_Hidden";
                case 53://親密度拡充イベント
                    return "WorldMap/GamePrefabs/EncounterMarker";
                case 54://ギルドイベント
                    return "WorldMap/GamePrefabs/GuildRaidMarker";
                case 55://ギルド戦
                    return "WorldMap/GamePrefabs/GuildWarLevelMarker";
                case 1000:
                case 1001:
                case 1002:
                case 1003:
                case 1004:
                    return "WorldMap/GamePrefabs/EventLevelMarker_Hidden";

                default: //Action
                    return "WorldMap/ActionPoint";
            }
        }
        else if (type == MapObject.MapObjectType.REQUIRED_ACTION)
        {
            switch (id)
            {
                case 1: //ManaWell
                    return "WorldMap/GamePrefabs/ManaWell";
                case 2:
                    return "WorldMap/GamePrefabs/TutorialBridge";

                default: //Action
                    return "WorldMap/RequiredActionPoint";
            }
        }
        else if (type == MapObject.MapObjectType.VIEW_POINT)
        {
            return "WorldMap/ViewPoint";
        }
        else if (type == MapObject.MapObjectType.EVENT)
        {
            return "WorldMap/EventPoint";
        }

        return null;
    }

    /// <summary>
    /// Fields are comma-separated: index 1 is the MapObjectType, index 2 the id and index 13 the
    /// flag bits used for level markers. A missing or non-numeric type or id throws, and an unknown
    /// type returns null.
    /// </summary>
    public MapObject CreateMapObjectFromData(string[] data, WorldMap world)
    {
        int type = int.Parse(data[1]);
        int id = int.Parse(data[2]);

        int size = 0;
        try
        {
            // A line with fewer than 14 fields or a non-number here logs the exception and keeps
            // flags 0, which gives a plain MapObjectLevel.
            size = int.Parse(data[13]);
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
        }

        switch ((MapObject.MapObjectType)type)
        {
            case MapObject.MapObjectType.LEVEL_MARKER:
                // Flags are tested in priority order: 128, then 16, then 2 with 512. Example: 130
                // (128 | 2) gives the multiple-stage class, 514 (512 | 2) the astral boss, and 512
                // alone a plain MapObjectLevel.
                if ((size & 128) > 0) //MultipleStage
                {
                    return new MapObject_Glotama_TowerMultipleStageLevel(data, world);
                }
                else if ((size & 16) > 0) //Fever
                {
                    return new MapObject_Glotama_TowerFeverLevel(data, world);
                }
                else //normal
                {
                    if ((size & 2) > 0) //Boss
                    {
                        if((size & 512) > 0) //AstralBoss
                        {
                            return new MapObject_Glotama_AstralBossLevel(data, world);
                        }

                        return new MapObject_Glotama_BossLevel(data, world);
                    }
                    else
                    {
                        return new MapObjectLevel(data, world);
                    }
                }
            case MapObject.MapObjectType.ACTION:
                // Ids here mirror the action table in GetPrefrabFromID; any id not listed becomes
                // a plain MapObjectAction.
                switch (id)
                {
                    case 4:
                        return new MapObjectEventLevel(data, world);
                    case 5:
                        return new MapObjectEventLevel(data, world);
                    case 6:
                        return new MapObjectEventLevel(data, world);
                    case 7:
                        return new MapObjectEventLevel(data, world);
                    case 8:
                        return new MapObjectEventLevel(data, world);
                    case 9:
                        return new MapObjectEventLevel(data, world);
                    case 10:
                        return new MapObjectEventLevel(data, world);
                    case 11:
                        return new MapObjectEventLevel(data, world);
                    case 12:
                        return new MapObjectEventLevel(data, world);
                    case 13:
                        return new MapObjectEventLevel(data, world);
                    case 14:
                        return new MapObjectEventLevel(data, world);
                    case 15://Island Info
                        return new MapObject_Glotama_IslandInfo(data, world);
                    case 16: //Single Event Fire
                        return new MapObject_Glotama_SingleEventLevel(data, world);
                    case 17: //Water
                        return new MapObject_Glotama_SingleEventLevel(data, world);
                    case 18: //Earth
                        return new MapObject_Glotama_SingleEventLevel(data, world);
                    case 19: //Light
                        return new MapObject_Glotama_SingleEventLevel(data, world);
                    case 20: //Dark
                        return new MapObject_Glotama_SingleEventLevel(data, world);
                    case 21: //Seed
                        return new MapObject_Glotama_SeedEventLevel(data, world);
                    case 22: //Gio
                        return new MapObject_Glotama_BattleArena(data, world);
                    case 23: //Tower
                        return new MapObject_Glotama_TowerEvent(data, world);
                    case 24:
                        return new MapObjectEventLevel(data, world);
                    case 25:
                        return new MapObjectEventLevel(data, world);
                    case 26:
                        return new MapObjectEventLevel(data, world);
                    case 27:
                        return new MapObjectEventLevel(data, world);
                    case 28:
                        return new MapObjectEventLevel(data, world);
                    case 29:
                        return new MapObjectEventLevel(data, world);
                    case 30:
                        return new MapObjectEventLevel(data, world);
                    case 31:
                        return new MapObjectEventLevel(data, world);
                    case 32:
                        return new MapObjectEventLevel(data, world);
                    case 33:
                        return new MapObjectEventLevel(data, world);
                    case 34:
                        return new MapObjectEventLevel(data, world);
                    case 35:
                        return new MapObjectEventLevel(data, world);
                    case 36:
                        return new MapObjectEventLevel(data, world);
                    case 37:
                        return new MapObjectEventLevel(data, world);
                    case 38:
                        return new MapObjectEventLevel(data, world);
                    case 39:
                        return new MapObject_Glotama_SoloTower(data, world);
                    case 45: //Divine
                        return new MapObject_Glotama_DivinePalace(data, world);
                    case 46:
                        return new MapObject_Glotama_Underground(data, world);
                    case 47:
                        return new MapObject_Glotama_Underground(data, world);
                    case 48:
                        return new MapObject_Glotama_Underground(data, world);
                    case 49:
                        return new MapObject_Glotama_Underground(data, world);
                    case 50:
                        return new MapObject_Glotama_Underground(data, world);
                    case 51:
                        return new MapObject_Glotama_Underground(data, world);
                    case 52:
                        return new MapObjectEventLevel(data, world);
                    case 53://親密度拡充イベント
                        return new MapObject_Glotama_Encounter(data, world);
                    case 54:
                        return new MapObject_Glotama_GuildRaid(data, world);
                    case 55:
                        return new MapObject_Glotama_GuildWar(data, world);
                    case 1000:
                    case 1001:
                    case 1002:
                    case 1003:
                    case 1004:
                        return new MapObjectEventLevel(data, world);

                    default: //Action
                        return new MapObjectAction(data, world);
                }
            case MapObject.MapObjectType.REQUIRED_ACTION:
                switch (id)
                {
                    case 1: //ManaWell
                        return new MapObject_Glotama_ManaWell(data, world);
                    case 2:
                        return new MapObject_Glotama_TutorialBridge(data, world);
                    default: //Action
                        return new MapObjectRequiredAction(data, world);
                }
            case MapObject.MapObjectType.VIEW_POINT:
                return new MapObjectViewPoint(data, world);
            case MapObject.MapObjectType.EVENT:
                return new MapObjectEventPoint(data, world);
            default:
                break;
        }

        return null;
    }

    #endregion

    #region Singleton Functions
    /// <summary>
    /// Cleared by DestroyDataManager so the next Instance access creates a fresh manager.
    /// </summary>
    private static WorldMapDataManager _instance = null;
    private static readonly object padlock = new object();
    /// <summary>
    /// Creates the manager lazily on a new GameObject kept across scene loads; the lock makes the
    /// null check and the creation one step.
    /// </summary>
    public static WorldMapDataManager Instance
    {
        get
        {
            lock (padlock)
            {
                if (_instance == null) 
                {
                    GameObject singleton = new GameObject("SINGLETON::WorldMapDataManager");
                    DontDestroyOnLoad(singleton);
                    _instance = singleton.AddComponent<WorldMapDataManager>();
                }
                return _instance;
            }
        }
    }
    /// <summary>
    /// Checks for the manager without creating it, unlike Instance.
    /// </summary>
    public static bool IsCreated
    {
        get 
        {
            if(_instance != null)
            {
                return true;
            }
            return false;
        }
    }
    #endregion

    /// <summary>
    /// True after a SaveData call that built an action snapshot.
    /// </summary>
    public bool HasUpdatedActionData()
    {
        return m_actionData != null;
    }

    public bool HasUpdatedPathData()
    {
        return m_PathInfo != null;
    }
    /// <summary>
    /// Frame of the last background save request; limits requests to one per frame.
    /// </summary>
    int m_lastSavedFrame = -1;
    /// <summary>
    /// Time.time when the last background save took its snapshot; later saves wait until 0.5
    /// seconds have passed since then.
    /// </summary>
    float saveTime;
    /// <summary>
    /// Calls after the first in the same frame are ignored, so one coroutine covers them.
    /// </summary>
    public void SaveDataInBackground()
    {
        if (m_lastSavedFrame < Time.frameCount)
        {
            m_lastSavedFrame = Time.frameCount;
            Debug.Log("Saving map data in background...");
            StartCoroutine(_SaveDataInBackground());

        }
    }

    private IEnumerator _SaveDataInBackground()
    {
        yield return new WaitForEndOfFrame();
        Debug.Log("Saving map data in background(coroutine)...");
        // Throttles saves to one per half second. Example: a save taken at 10.2 s makes the next
        // one wait until Time.time reaches 10.7 s. Since saveTime starts at 0, the first save
        // waits until 0.5 s into the run.
        while (Time.time - saveTime < 0.5f)
        {
            yield return new WaitForEndOfFrame();
        }

        // Builds both snapshots even when nothing is dirty (forceSave) and leaves dirty flags set
        // (makeClean false), so a later SaveData still sees the changes as dirty.
        SaveData(false, true);

        // Called after SaveData so SaveActionData and SavePathData hold the fresh snapshots.
        WorldMapStaticInterface.SaveMapDataInBackground(this);

        saveTime = Time.time;
    }

    /// <summary>
    /// Runs after the background save succeeds and calls ResetAddedMana on the mana well object
    /// found at the Mana_Well action's required path and progress.
    /// </summary>
    public void SaveDataInBackground_Success()
    {
        Debug.Log("Map Save Success");
        if (IsWorldMapLoaded())
        {
            WorldMap worldMap = WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap>();
            WorldMapAction action = WorldMapDataManager.Instance.GetActionByTag("Action:Mana_Well");

            int requiredPath = action.RequiredPath;
            int requiredProgress = action.RequiredProgress;

            // The cast expects the object at that path and progress to be a
            // MapObject_Glotama_ManaWell.
            MapObject_Glotama_ManaWell mapObjectWell = (MapObject_Glotama_ManaWell)worldMap.GetPathByNumber(requiredPath).GetObjectAt(requiredProgress);
            mapObjectWell.ResetAddedMana();
        }
    }

    /// <summary>
    /// On failure, used actions are reloaded from master data and map objects refreshed before the
    /// mana well's ReturnAddedMana is called.
    /// </summary>
    public void SaveDataInBackground_Error()
    {
        if (IsWorldMapLoaded())
        {
            LoadUsedActions();
            WorldMap wm = WorldMapObj.GetComponent<WorldMap>();
            wm.RefreshObjets();

            WorldMapAction action = WorldMapDataManager.Instance.GetActionByTag("Action:Mana_Well");
            int requiredPath = action.RequiredPath;
            int requiredProgress = action.RequiredProgress;


            MapObject_Glotama_ManaWell mapObjectWell = (MapObject_Glotama_ManaWell)wm.GetPathByNumber(requiredPath).GetObjectAt(requiredProgress);
            mapObjectWell.ReturnAddedMana();
        }
    }

    /// <summary>
    /// With the defaults, dirty flags are cleared and snapshots are built only when something
    /// changed. makeClean true clears the flag on every record and path; forceSave true builds the
    /// snapshots even when nothing is dirty.
    /// </summary>
    public void SaveData(bool makeClean = true, bool forceSave = false)
    {
        //Action Part
        if (m_UsedActions != null)
        {
            Dictionary<int, Dictionary<string, int>> localActions = null;
            foreach (KeyValuePair<int, WorldMapUsedAction> kvp_action in m_UsedActions)
            {
                // The snapshot is built once, at the first dirty entry met (or the first entry
                // when forced), and it covers every record, not just the dirty ones.
                if (localActions == null)
                {
                    if (kvp_action.Value.IsDirty() || forceSave)
                    {
                        localActions = BuildDictionaryForUsedActions();
                    }
                }
                if (makeClean)
                {
                    kvp_action.Value.SetClean();
                }
            }
            // Reset first so m_actionData stays null when nothing was dirty; an empty
            // m_UsedActions also leaves it null.
            m_actionData = null;
            if (localActions != null)
            {
                m_actionData = localActions;
            }
        }

        //Path Part
        if (m_Paths != null)
        {
            Dictionary<int, int> localPath = null;
            foreach (KeyValuePair<int, MapPath> kvp_path in m_Paths)
            {
                if (localPath == null)
                {
                    if (kvp_path.Value.IsDirty() || forceSave)
                    {
                        localPath = BuildDictionaryForPathProgress();
                    }
                }
                if (makeClean)
                {
                    kvp_path.Value.SetClean();
                }
            }
            // Same rule as the action part: m_PathInfo ends up null unless a snapshot was built.
            m_PathInfo = null;
            if (localPath != null)
            {
                m_PathInfo = localPath;
            }
        }
    }

    /// <summary>
    /// For table stages, the mapped path advances only when the stage's progress is at or beyond
    /// the path's current progress, so replaying an earlier stage changes nothing. Example: table
    /// [7, 3] with path 7 at progress 3 advances; with path 7 at 5 it doesn't. Other stages are
    /// checked as world advent stages.
    /// </summary>
    public void AdvancePathForStageID(int stageID)
    {
        Debug.Log("AdvancePathForStageID " + stageID);
        if (m_Dungeon2ProgressRefDict == null)
        {
            GetRefDictionary();
        }
        if (m_Dungeon2ProgressRefDict.ContainsKey(stageID))
        {
            List<int> pathList = m_Dungeon2ProgressRefDict[stageID];
            // No paths yet: either a stub is built for the tutorial, or the map data is loaded and
            // the call repeats.
            if (m_Paths == null || m_Paths.Count == 0)
            {
                if (TutorialSetProgression > -1)
                {
                    // Tutorial stub: a single path built with branch info (0, 0, 0) at the
                    // requested progress, holding four placeholder objects, saved at once with a
                    // forced SaveData.
                    m_Paths = new Dictionary<int, MapPath>();
                    MapPath p = new MapPath();
                    p.SetBranchInfo(0, 0, 0);
                    p.SetProgress(TutorialSetProgression);
                    p.AddObjectToPath(new MapObject());
                    p.AddObjectToPath(new MapObject());
                    p.AddObjectToPath(new MapObject());
                    p.AddObjectToPath(new MapObject());
                    m_Paths.Add(p.GetPathNumber(), p);
                    Debug.Log("Saving -> SetToTutorialProgress " + TutorialSetProgression);
                    SaveData(true, true);
                }
                else
                {
                    if (!m_progressLoadedFromServer)
                    {
                        LoadPathProgress();
                    }
                    // Loads the paths without a WorldMap, so no GameObjects are set up; the call
                    // then repeats with paths present.
                    LoadMapPaths(null);
                    AdvancePathForStageID(stageID);
                }

            }
            else if (TutorialSetProgression > -1 || pathList[1] >= m_Paths[pathList[0]].GetProgress())
            {
                // During the tutorial the path advances whatever the stage's table progress is.
                m_Paths[pathList[0]].AdvanceProgressOnly();
                // Remembered so the next SetPathProgressions marks this path as newly progressed.
                m_setPathToNew = m_Paths[pathList[0]].GetPathNumber();
                Debug.Log("Saving -> AdvancePathForStageID " + stageID);
                SaveData(true, true);
            }
            // Reset after every stage found in the table, whichever branch ran.
            TutorialSetProgression = -1;
        }
        else
        {
            Debug.LogWarning("Stage cleared with id that is not in dugeon2progressrefdict");

            //need to check if it is a world advent
            if (APIAgent.Instance != null)
            {
                Dictionary<int, WorldEventInfo> worldEventData = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD);
                if (worldEventData != null && worldEventData.Count > 0)
                {
                    foreach (KeyValuePair<int, WorldEventInfo> kvp in worldEventData)
                    {
                        WorldEventInfo ei = kvp.Value;
                        Dictionary<int, WorldEventDifficultyInfo> eiDict = ei.GetDifficultyInfo();
                        foreach (KeyValuePair<int, WorldEventDifficultyInfo> difkvp in eiDict)
                        {
                            // Only positions registered through AddAdventStageAndPath are handled.
                            if (difkvp.Value.WorldStageId == stageID && m_adventToPathReference != null && m_adventToPathReference.ContainsKey(ei.WorldPositionId))
                            {
                                int adventPath = m_adventToPathReference[ei.WorldPositionId];

                                // Advent paths advance only while below progress 2, so repeated
                                // clears stop there. Example: progress 0 or 1 advances; progress 2
                                // is left as it is.
                                if (m_Paths[adventPath].GetProgress() < 2)
                                {
                                    m_Paths[adventPath].AdvanceProgressOnly();
                                    SaveData(true, true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parses DungeonData into the stage table; each line is "stage,path,progress", and the first
    /// line for a stage id wins. When bundles are off the text comes from Resources; otherwise the
    /// bundle is tried first with Resources as fallback, which also holds when APIAgent is missing.
    /// </summary>
    public void GetRefDictionary()
    {
        TextAsset progressRefText;
        if (APIAgent.Instance != null && !APIAgent.Instance.IsUseAssetBundle)
        {
            progressRefText = UnityEngine.Resources.Load("DungeonData") as TextAsset;
        }
        else
        {
            progressRefText = AssetManager.LoadGameObject("WorldMap/WorldMapData",
                "DungeonData", typeof(TextAsset), true, false, false, false) as TextAsset;
            if (!progressRefText)
            {
                progressRefText = UnityEngine.Resources.Load("DungeonData") as TextAsset;
            }
        }
        m_Dungeon2ProgressRefDict = new Dictionary<int, List<int>>();
        // Trim drops trailing newlines so the split yields no empty last line; a '\r' left at the
        // end of a line is accepted by Int32.Parse as trailing whitespace.
        string rawfile = progressRefText.text.Trim();
        string[] lines = rawfile.Split('\n');
        foreach (string l in lines)
        {
            List<int> info = new List<int>();
            string[] splitLine = l.Split(',');

            int id = Int32.Parse(splitLine[0]);
            int path = Int32.Parse(splitLine[1]);
            int progress = Int32.Parse(splitLine[2]);
            info.Add(path);
            info.Add(progress);

            if (!m_Dungeon2ProgressRefDict.ContainsKey(id))
            {
                m_Dungeon2ProgressRefDict.Add(id, info);
            }
        }
    }

    /// <summary>
    /// Table stages are unlocked when the path's progress reaches the table progress: [7, 3] with
    /// path 7 at progress 4 is unlocked, at 2 locked. Other stages count as unlocked when their
    /// advent map object's path has reached that object's unlock progress; stages found nowhere are
    /// locked.
    /// </summary>
    public bool IsStageUnlocked(int stageid)
    {
        List<int> progress = GetPathAndProgress(stageid);
        if (progress[0] < 0 || progress[1] < 0)
        {
            if (APIAgent.Instance != null)
            {
                // WorldMapObj may build the map here.
                WorldMap worldMap = WorldMapObj.GetComponent<WorldMap>();

                if (worldMap == null)
                {
                    return false;
                }

                Dictionary<int, WorldEventInfo> regularData = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(worldMap.GetMapType());

                if (regularData != null && regularData.Count > 0)
                {
                    foreach (KeyValuePair<int, WorldEventInfo> kvp in regularData)
                    {
                        WorldEventInfo ei = kvp.Value;
                        Dictionary<int, WorldEventDifficultyInfo> eiDict = ei.GetDifficultyInfo();
                        foreach (KeyValuePair<int, WorldEventDifficultyInfo> difkvp in eiDict)
                        {
                            if (difkvp.Value.WorldStageId == stageid && IsWorldMapLoaded())
                            {
                                WorldMap loadedMap = WorldMapObj.GetComponent<WorldMap>();
                                MapObject mapObject = loadedMap.GetAdventMapObject(ei.WorldPositionId);
                                if (mapObject != null)
                                {
                                    if (mapObject.GetPathObject().GetProgress() >= mapObject.GetUnlockProgress())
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
            // This lookup throws if the path from the table is not in m_Paths; with no paths
            // loaded yet the stage counts as locked.
            MapPath pathToCheck = m_Paths != null ? m_Paths[progress[0]] : null;
            if (pathToCheck != null && pathToCheck.GetProgress() >= progress[1])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The first event difficulty whose stage id matches decides, through that event's world
    /// position.
    /// </summary>
    public bool IsEventStageUnlockedByStageID(int _stageID)
    {
        WorldMap worldMap = WorldMapObj.GetComponent<WorldMap>();

        if (worldMap == null)
        {
            return false;
        }

        Dictionary<int, WorldEventInfo> worldEvents = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(worldMap.GetMapType());

        foreach (KeyValuePair<int, WorldEventInfo> worldEvent in worldEvents)
        {
            WorldEventInfo info = worldEvent.Value;
            Dictionary<int, WorldEventDifficultyInfo> eventDifficulty = info.GetDifficultyInfo();
            foreach (KeyValuePair<int, WorldEventDifficultyInfo> eventDifficult in eventDifficulty)
            {
                if (eventDifficult.Value.WorldStageId == _stageID)
                {
                    return IsEventStageUnlockedByPositionID(info.WorldPositionId);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false when the map isn't built or no advent object exists at that position.
    /// </summary>
    public bool IsEventStageUnlockedByPositionID(int _positionID)
    {
        if (IsWorldMapLoaded())
        {
            WorldMap worldMap = WorldMapObj.GetComponent<WorldMap>();
            MapObject mapObject = worldMap.GetAdventMapObject(_positionID);
            if (mapObject != null)
            {
                if (mapObject.GetPathObject().GetProgress() >= mapObject.GetUnlockProgress())
                {
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Always returns at least two items so callers can read [0] and [1]: a found stage gives
    /// [path, progress, -1, -1], a missing one [-1, -1]. A new list is made each time, so callers
    /// can't change the table through it.
    /// </summary>
    public List<int> GetPathAndProgress(int stageid)
    {
        if (m_Dungeon2ProgressRefDict == null)
        {
            GetRefDictionary();
        }
        List<int> path = new List<int>();
        if (m_Dungeon2ProgressRefDict.ContainsKey(stageid))
        {
            path = new List<int>(m_Dungeon2ProgressRefDict[stageid]);
        }
        path.Add(-1);
        path.Add(-1);
        return path;
    }

    /// <summary>
    /// Needs m_Paths to be non-null; maps each path number to its current progress.
    /// </summary>
    public Dictionary<int, int> BuildDictionaryForPathProgress()
    {
        Dictionary<int, int> pathProgress = new Dictionary<int, int>();
        foreach (KeyValuePair<int, MapPath> kvp in m_Paths)
        {
            pathProgress.Add(kvp.Key, kvp.Value.GetProgress());
        }
        return pathProgress;
    }

    /// <summary>
    /// Needs m_UsedActions to be non-null; each record is turned into its own dictionary through
    /// ToDictionary.
    /// </summary>
    public Dictionary<int, Dictionary<string, int>> BuildDictionaryForUsedActions()
    {
        //build dictionary
        Dictionary<int, Dictionary<string, int>> usedActionsDict = new Dictionary<int, Dictionary<string, int>>();
        foreach (KeyValuePair<int, WorldMapUsedAction> kvp in m_UsedActions)
        {
            usedActionsDict.Add(kvp.Key, kvp.Value.ToDictionary());
        }
        return usedActionsDict;
    }

    /// <summary>
    /// Without master data, or with empty saved progress, a new game starts with only path 0 at
    /// progress 0. Otherwise m_PathInfo refers to the master data's own dictionary object.
    /// </summary>
    public void LoadPathProgress()
    {
        m_progressLoadedFromServer = true;
        if (masterDataManager.Instance == null || masterDataManager.Instance.worldQuestData == null)
        {
            m_PathInfo = new Dictionary<int, int>();
            m_PathInfo.Add(0, 0);
            return;
        }
        WorldQuestData data = masterDataManager.Instance.worldQuestData;
        Dictionary<int, int> pathInfo = data.mapDataInfo;
        if (pathInfo != null && pathInfo.Count > 0)
        {
            m_PathInfo = pathInfo;
        }
        else
        {
            Debug.Log("LoadPathProgress -> Starting new game!");
            m_PathInfo = new Dictionary<int, int>();
            m_PathInfo.Add(0, 0);
        }
    }

    /// <summary>
    /// The loaded flag is set even when master data is missing, leaving an empty record set; null
    /// entries are skipped with an error log.
    /// </summary>
    public void LoadUsedActions()
    {
        m_UsedActions = new Dictionary<int, WorldMapUsedAction>();
        m_usedActionsLoaded = true;
        if (masterDataManager.Instance == null || masterDataManager.Instance.worldQuestData == null)
        {
            return;
        }
        WorldQuestData data = masterDataManager.Instance.worldQuestData;
        Dictionary<int, WorldMapActionInfo> actionInfo = data.mapActionInfo;
        if (actionInfo != null && actionInfo.Count > 0)
        {
            foreach (KeyValuePair<int, WorldMapActionInfo> kvp in actionInfo)
            {
                if (kvp.Value == null)
                {
                    Debug.LogError("null world map action info in action dictionary");
                    continue;
                }
                WorldMapActionInfo info = kvp.Value;
                WorldMapUsedAction newAction = new WorldMapUsedAction(kvp.Key, info.ActionID, 
                    info.CurrentCount, info.LastTimeStamp, info.ExtraValue);
                m_UsedActions.Add(kvp.Key, newAction);
            }
        }
    }

    /// <summary>
    /// Needs LoadUsedActions to have run first. Actions flagged RequiredServerCheck start a
    /// background save right away.
    /// </summary>
    public void AddOrUpdateUsedAction(WorldMapUsedAction used)
    {
        if (m_UsedActions.ContainsKey(used.GetID()))
        {
            m_UsedActions[used.GetID()] = used;
        }
        else
        {
            m_UsedActions.Add(used.GetID(), used);
        }

        WorldMapAction action = GetActionByID(used.GetActionID());
        if (action != null && action.RequiredServerCheck)
        {
            SaveDataInBackground();
        }
    }

    /// <summary>
    /// Returns null before used actions are loaded; for an unknown uid it returns a new record that
    /// is not stored, so it must go through AddOrUpdateUsedAction to be kept.
    /// </summary>
    public WorldMapUsedAction GetUsedActionInfo(int uid, int actionID)
    {
        if (!m_usedActionsLoaded || m_UsedActions == null)
        {
            return null;
        }

        if (m_UsedActions.ContainsKey(uid))
        {
            return m_UsedActions[uid];
        }
        return new WorldMapUsedAction(uid, actionID);
    }

    public List<WorldMapUsedAction> GetUsedActions(int actionID)
    {
        List<WorldMapUsedAction> usedActions = new List<WorldMapUsedAction>();

        foreach (KeyValuePair<int, WorldMapUsedAction> kvp in m_UsedActions)
        {
            if (kvp.Value.GetActionID() == actionID)
            {
                usedActions.Add(kvp.Value);
            }
        }

        return usedActions;
    }

    public bool UsedActionsLoaded()
    {
        return m_usedActionsLoaded;
    }

    public void ForceAllProgression()
    {
        m_forceProgression = true;
    }

    /// <summary>
    /// Applies saved progress to a freshly parsed path: the saved value, else -1 (locked). Path 0
    /// is never left locked, and forced progression overrides all of this.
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

        // Reads entry 0 of the saved progress, which the new-game default of LoadPathProgress
        // always contains.
        TW_CloseManager.Instance.RukiStageNum = m_PathInfo[0];
        if (path.GetPathNumber() == 0 && path.GetProgress() < 0)
        {
            path.SetProgress(0);
        }
        if (path.GetPathNumber() == m_setPathToNew)
        {
            path.SetNewProgress(true);
        }
        if (m_forceProgression)
        {
            path.SetProgress(99999999);
        }

    }

    /// <summary>
    /// Parses MapData as "base&amp;paths": paths split by '$', each path "header#objects" whose
    /// header "a,b,c[,leadingLine]" goes to SetBranchInfo, objects split by '%' and fields by ','.
    /// Actions are reloaded first. With world null, objects get no GameObjects and the unique id
    /// base isn't set.
    /// </summary>
    public List<MapPath> LoadMapFromFile(WorldMap world)
    {
        LoadActions();//Load Actions that CAN be used
        List<MapPath> returnList = new List<MapPath>();
        TextAsset mapText;
        if (APIAgent.Instance != null && !APIAgent.Instance.IsUseAssetBundle)
        {
            mapText = UnityEngine.Resources.Load("MapData") as TextAsset;
        }
        else
        {
            mapText = AssetManager.LoadGameObject("WorldMap/WorldMapData", 
                "MapData", typeof(TextAsset), true, false, false, false) as TextAsset; 
            if (!mapText)
            {
                mapText = UnityEngine.Resources.Load("MapData") as TextAsset;
            }
        }
        string rawData = mapText.text.Trim();
        string[] rawPathInformation = rawData.Split('&');
        int uniqueObjectIDBase = int.Parse(rawPathInformation[0]);
        if (world != null)
        {
            world.SetUniqueObjectID(uniqueObjectIDBase);
        }
        rawData = rawPathInformation[1];
        if (!string.IsNullOrEmpty(rawData))
        {
            string[] paths = rawData.Split('$');
            foreach (string p in paths)
            {
                string[] objectsBranch = p.Split('#');
                MapPath path = new MapPath();
                string[] keys = objectsBranch[0].Split(',');
                path.SetBranchInfo(int.Parse(keys[0]), int.Parse(keys[1]), int.Parse(keys[2]));
                if (keys.Length > 3)
                {
                    path.SetLeadingLineDrawn(bool.Parse(keys[3]));
                }

                returnList.Add(path);

                // Saved progress is applied before any object is added, so OnProgressionChange
                // below sees it.
                SetPathProgressions(path);

                string[] objects = objectsBranch[1].Split('%');
                foreach (string o in objects)
                {
                    string[] objectInfo = o.Split(',');
                    MapObject createdObject = CreateMapObjectFromData(objectInfo, world);
                    createdObject.SetPathObject(path);
                    if (world != null)
                    {
                        createdObject.SetupGameObject();
                    }
                    // Level markers are kept only when master data has a stage for their id; other
                    // objects are always kept.
                    if (createdObject.GetType() == MapObject.MapObjectType.LEVEL_MARKER)
                    {
                        if (masterDataManager.Instance.getWorldStageMasterData(createdObject.GetID()) != null)
                        {
                            path.AddObjectToPath(createdObject);
                        }
                    }
                    else
                    {
                        path.AddObjectToPath(createdObject);
                    }

                    // Each object can push progress further, one step per true result; an object
                    // that returns true twice moves progress from 2 to 4.
                    while (createdObject.OnProgressionChange(path.GetProgress()))
                    {
                        path.SetProgress(path.GetProgress()+1);
                    }
                }

                path.ProgressSanityCheck();
            }
        }
        return returnList;
    }

    /// <summary>
    /// Rebuilds three parallel lists with Default at index 0; ActionList lines are "id,tag,..." and
    /// each whole line goes to WorldMapAction. GetActionByID uses list position, so ids must run 1,
    /// 2, 3 in file order. Returns true even when no text was found.
    /// </summary>
    public bool LoadActions()
    {
        m_ActionTag = new List<string>();
        m_ActionID = new List<int>();
        m_ActionList = new List<WorldMapAction>();

        m_ActionTag.Add("Default");
        m_ActionID.Add(0);
        m_ActionList.Add(new WorldMapAction(0, "Default"));
        Debug.Log("Loading Action Tag....");
        TextAsset actionText;
        if (APIAgent.Instance != null && !APIAgent.Instance.IsUseAssetBundle)
        {
            actionText = UnityEngine.Resources.Load("ActionList") as TextAsset;
        }
        else
        {
            actionText = AssetManager.LoadGameObject("WorldMap/WorldMapData", 
                "ActionList", typeof(TextAsset), true, false, false, false) as TextAsset;
            if (!actionText)
            {
                actionText = UnityEngine.Resources.Load("ActionList") as TextAsset;
            }
        }
        if (actionText != null)
        {
            string rawData = actionText.text.Trim();
            m_ActionTagText = rawData;
            if (!string.IsNullOrEmpty(rawData))
            {
                string[] actionTags = rawData.Split('\n');
                foreach (string a in actionTags)
                {
                    string[] info = a.Split(',');
                    int id = int.Parse(info[0]);
                    m_ActionID.Add(id);
                    string tag = info[1];
                    m_ActionTag.Add(tag);
                    m_ActionList.Add(new WorldMapAction(info));
                }
            }
            return true;
        }
        return true;
    }

    /// <summary>
    /// Appends a new tag to the cached text and rewrites ActionList.txt under the project's Assets
    /// folder. The id is one past the last entry: with Default plus four actions (Count 5) it is 5;
    /// with only Default it is 1 and no leading newline is added.
    /// </summary>
    public bool SaveNewActionTag(string ActionTag)
    {
        int id = 1;
        string seperator = string.Empty;

        if (m_ActionList.Count <= 1)
        {
            id = 1;
        }
        else
        {
            id += m_ActionList.Count - 1;
            seperator = "\n";
        }

        WorldMapAction newAction = new WorldMapAction(id, ActionTag);
        string extraText = seperator + newAction.ToString();
        m_ActionTagText = m_ActionTagText + extraText;

        string loadFileName = "Assets/Systems/WorldMap/Resources/ActionList.txt";
        if (m_ActionTagText == null)
        {
            return false;
        }
        // The file is deleted and then written with the whole text, so it ends up holding exactly
        // m_ActionTagText.
        if (UIUtil.FileExists(loadFileName))
        {
            UIUtil.FileDelete(loadFileName);
        }
        Debug.Log("Saving new action tag to file -> " + loadFileName);
        File.AppendAllText(loadFileName, m_ActionTagText);
        Debug.Log("New Action Tag Name Saved!");
        return true;
    }

    /// <summary>
    /// Rebuilds the whole file from m_ActionList, skipping Default at index 0, one action per line.
    /// </summary>
    public void SaveAllActionTags()
    {
        string newFileData = string.Empty;
        for (int i = 1; i < m_ActionList.Count; ++i)
        {
            if (i > 1)
            {
                newFileData += "\n";
            }
            newFileData += m_ActionList[i].ToString();
        }
        m_ActionTagText = newFileData.Trim();

        string loadFileName = "Assets/Systems/WorldMap/Resources/ActionList.txt";
        if (UIUtil.FileExists(loadFileName))
        {
            UIUtil.FileDelete(loadFileName);
        }
        Debug.Log("Saving action tag list to file -> " + loadFileName);
        File.AppendAllText(loadFileName, m_ActionTagText);
    }

    public List<int> GetActionTagIdList()
    {
        if (m_ActionList == null)
        {
            LoadActions();
        }
        return m_ActionID;
    }

    public List<string> GetActionTagNameList()
    {
        if (m_ActionList == null)
        {
            LoadActions();
        }
        return m_ActionTag;
    }

    /// <summary>
    /// The id is used as the list position; ids outside the list return null.
    /// </summary>
    public WorldMapAction GetActionByID(int id)
    {
        if (m_ActionList == null)
        {
            LoadActions();
        }
        if (id < 0 || id >= m_ActionList.Count)
        {
            return null;
        }
        return m_ActionList[id];
    }

    /// <summary>
    /// Linear search; the first action with that tag wins.
    /// </summary>
    public WorldMapAction GetActionByTag(string tag)
    {
        if (m_ActionList == null)
        {
            LoadActions();
        }
        foreach(WorldMapAction wma in m_ActionList)
        {
            if (wma.Tag == tag)
            {
                return wma;
            }
        }
        return null;
    }

    /// <summary>
    /// When paths already exist, their live progress is snapshotted and used instead of the server
    /// values, so a rebuild keeps progress made this session. Path numbers must be unique in
    /// MapData, since Dictionary.Add throws on a repeat.
    /// </summary>
    public Dictionary<int, MapPath> LoadMapPaths(WorldMap world)
    {
        if (m_Paths != null)
        {
            m_PathInfo = BuildDictionaryForPathProgress();
            m_progressLoadedFromServer = true;

            m_Paths.Clear();
            m_Paths = null;
        }

        List<MapPath> paths = LoadMapFromFile(world);
        m_Paths = new Dictionary<int, MapPath>();
        foreach (MapPath p in paths)
        {
            m_Paths.Add(p.GetPathNumber(), p);
            p.Sort();
        }
        int safeCount = 0;
        // Each pass can unlock paths whose parent has moved past the branch point; a path unlocked
        // late in a pass unlocks its own children only in the next pass. The loop ends on a clean
        // pass or after four passes.
        while (CheckBranchFrom(m_Paths) == false)
        {
            safeCount++;
            if (safeCount > 3)
            {
                break;
            }
        }
        m_setPathToNew = -1;
        paths = null;
        // Progress now lives in the MapPath objects, so the loaded values are dropped and
        // HasUpdatedPathData reports false until SaveData runs.
        m_PathInfo = null;
        return m_Paths;
    }

    /// <summary>
    /// Path 36 is PathType.BORG; only its first object is returned, and only when it is a level
    /// marker.
    /// </summary>
    public MapObject GetBorgIslandMapObject()
    {
        if (!IsWorldMapLoaded())
        {
            return null;
        }

        WorldMap worldMap = this.worldMap.GetComponent<WorldMap>();
        if (worldMap != null)
        {
            MapPath path = worldMap.GetPathByNumber(36);

            if(path != null)
            {
                MapObject mapObject = path.GetObjectAt(0);

                if(mapObject != null)
                {
                    if(mapObject.GetType() == MapObject.MapObjectType.LEVEL_MARKER)
                    {
                        return mapObject;
                    }
                    else
                    {
                        Debug.LogWarning("GetBorgIslandMapObject  NOT Type is LEVEL_MARKER");

                        return null;
                    }
                }
                else
                {
                    Debug.LogWarning("GetBorgIslandMapObject  notfound mapobject");

                    return null;
                }
            }
            else
            {
                Debug.LogWarning("GetBorgIslandMapObject  notfound path");

                return null;
            }
        }
        else
        {
            Debug.LogWarning("GetBorgIslandMapObject  notfound worldmap");

            return null;
        }
    }

    /// <summary>
    /// Returns the first object of the PVP path whatever its type.
    /// </summary>
    public MapObject GetPVPMapObject()
    {
        if (!IsWorldMapLoaded())
        {
            return null;
        }

        WorldMap worldMap = this.worldMap.GetComponent<WorldMap>();
        if (worldMap != null)
        {
            MapPath path = worldMap.GetPathByNumber((int)WorldMapDataManager.PathType.PVP);

            if (path != null)
            {
                MapObject mapObject = path.GetObjectAt(0);

                if (mapObject != null)
                {
                    return mapObject;
                }
                else
                {
                    Debug.LogWarning("GetBorgIslandMapObject  notfound mapobject");

                    return null;
                }
            }
            else
            {
                Debug.LogWarning("GetBorgIslandMapObject  notfound path");

                return null;
            }
        }
        else
        {
            Debug.LogWarning("GetBorgIslandMapObject  notfound worldmap");

            return null;
        }
    }

    /// <summary>
    /// Returns the object at the path's current progress. A locked path (negative progress) is
    /// replaced by the path it branches from, repeatedly, until one at progress 0 or more is found.
    /// Example: a locked path branching from a path at progress 4 yields that parent's object at
    /// index 4. Null for empty paths or when a parent can't be found.
    /// </summary>
    public MapObject GetAccessableDungeon(MapPath Path, bool IsEvent = false)
    {
        MapObject target = null;
        if (Path == null)
        {
            return null;
        }
        MapPath path = Path;
        if (path.GetPathLength() <= 0)
        {
            return null;
        }
        if (path.GetObjectAt(0) == null)
        {
            return null;
        }

        int nowProgress = path.GetProgress();

        if (nowProgress < 0)
        {
            while (nowProgress < 0)
            {
                int fromPath = path.GetBranchFromPath();
                WorldMap wm = path.GetObjectAt(0).GetWorld();
                if (wm == null)
                {
                    return null;
                }

                path = wm.GetPathByNumber(fromPath);
                if (path == null)
                {
                    return null;
                }

                nowProgress = path.GetProgress();

                if (fromPath < 0) break;
            }
        }

        MapObject currentMarker = path.GetObjectAt(nowProgress);

        if (currentMarker != null)
        {
            target = currentMarker;
        }
        return target;

    }

    /// <summary>
    /// For each locked path whose parent has progressed past the branch point, unlocks it one step
    /// and lets its objects advance it further. Example: parent at 5 with branch point 3 moves the
    /// child from -1 to 0; parent at 3 keeps it locked. Returns false when any path changed, so the
    /// caller runs another pass. Parents must be in the dictionary.
    /// </summary>
    private bool CheckBranchFrom(Dictionary<int, MapPath> pathDict)
    {
        bool allChecksGood = true;
        foreach (KeyValuePair<int, MapPath> kvp in pathDict)
        {
            if (kvp.Value.GetProgress() < 0)
            {
                if (kvp.Value.GetBranchFromPath() >= 0)
                {
                    MapPath fromPath = pathDict[kvp.Value.GetBranchFromPath()];
                    if (fromPath.GetProgress() > kvp.Value.GetBranchFromProgress())
                    {
                        allChecksGood = false;
                        kvp.Value.SetProgress(kvp.Value.GetProgress() + 1);
                        MapObject o = kvp.Value.GetObjectAt(kvp.Value.GetProgress());
                        while (o.OnProgressionChange(kvp.Value.GetProgress()))
                        {
                            kvp.Value.SetProgress(kvp.Value.GetProgress() + 1);
                        }
                    }
                }
            }
        }

        return allChecksGood;
    }

    /// <summary>
    /// Loads from Resources only and returns a new instance.
    /// </summary>
    public GameObject LoadPrefab(string path)
    {
        return Instantiate((UnityEngine.Resources.Load(path))) as GameObject;
    }

    private bool m_focusCameraOnPlayerAtLoad = true;

    public void SetCameraFocusOnPlayer(bool focus)
    {
        m_focusCameraOnPlayerAtLoad = focus;
    }

    public bool IsCameraFocusOnPlayer()
    {
        return m_focusCameraOnPlayerAtLoad;
    }

    /// <summary>
    /// Reads the live MapPath when paths are loaded, in which case the path must be present;
    /// otherwise uses master data's saved progress, and 0 when neither has a value.
    /// </summary>
    public int GetProgress(PathType pathType)
    {
        Dictionary<int, MapPath> pathDic = WorldMapDataManager.Instance.MapPaths;

        int pathProgress = 0;

        // MapPath 取得
        if (pathDic != null)
        {
            MapPath path = pathDic[(int)pathType];
            if (path != null)
            {
                pathProgress = path.GetProgress();
            }
        }
        else if (masterDataManager.Instance != null)
        {
            var worldQuestData = masterDataManager.Instance.worldQuestData;
            var mapDataInfo = worldQuestData.mapDataInfo;
            if (mapDataInfo != null && mapDataInfo.ContainsKey((int)pathType))
            {
                pathProgress = mapDataInfo[(int)pathType];
            }
        }
        return pathProgress;
    }

    /// <summary>
    /// The coroutine sets the texture and enables the renderer in its first step, then ends one
    /// frame later.
    /// </summary>
    public void LoadSirenMonsterImage(GameObject obj, int monsterId, Material material)
    {
        StartCoroutine(LoadMonsterImage(obj, monsterId, material));
    }

    private IEnumerator LoadMonsterImage(GameObject obj, int monsterId, Material material)
    {
        MonsterManager.SetMonsterTexture(monsterId, null, material);
        if (obj != null)
        {
            obj.renderer.enabled = true;
        }
        yield return null;
    }
}
