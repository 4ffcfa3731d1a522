/*
 * Runs a pannable, zoomable map of paths and stage objects seen through an orthographic camera,
 * with a player avatar and a queue of map events. Start scales the root and UI panels, then the
 * LoadMap coroutine loads paths from DataManager, resolves the saved path and node to a LEVEL
 * object, places the avatar and queues the opening events. Update runs a state machine over
 * MapState. It waits for loading and for SetScreenChangeComplete, then moves between EVENT and
 * FREE. EVENT plays queued MapEvent components one at a time while steering the camera; in FREE,
 * EasyTouch handlers pan, fling and pinch-zoom the camera and on-screen objects receive taps. Most
 * public helpers add a MapEvent component through AddMapEvent, which orders the queue by
 * SortPriority, and then push the state into EVENT.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// This class keeps track of all of the objects on screen, their connecting paths
/// and hidden paths(Only visible by tracking the current path)
/// It handles updating objects' positions and the camera
/// It also keep track of an event queue, and an unordered list of refreshable events
/// </summary>
public class WorldMap : MonoBehaviour
{   
    /// <summary>
    /// Extra margin, in camera local units, trimmed from both ends of the vertical range in
    /// LimitCameraMovement; the horizontal clamp below does the same for the x range.
    /// </summary>
    public float MAP_VERTICAL_CLAMP = 1;
    public float MAP_HORIZONTAL_CLAMP = 1;
    /// <summary>
    /// Map extent used for the upper bound of both axes in LimitCameraMovement; the lower bounds
    /// are derived from it with integer division (6144 / 3 = 2048, 6144 / 6 = 1024).
    /// </summary>
    public const int MAP_SIZE = 6144;
    /// <summary>
    /// Multiplies the starting orthographic size when the tutorial asks for a beginner zoom-out,
    /// e.g. m_MinZoom 1 and m_StartingZoomPercent 1 give 1.2.
    /// </summary>
    protected const float BEGINNER_ZOOM_OUT_PERCENT = 1.2f;
    /// <summary>
    /// Root scale at which GetRootScaleForParticles returns 1; Start sets the root scale to 2 /
    /// ScreenHeight, so a screen height of 1000 gives 0.002 / 0.002 = 1.
    /// </summary>
    protected const float BASE_ROOT_SCALE = 0.002f;        // Base root object scale

	/// <summary>
	/// Static and rewritten by every Start as 768 / ScreenWidth, so all instances share the last
	/// computed value.
	/// </summary>
	public static float ZOOM_SCALE = 1.0f;
    /// <summary>
    /// These are orthographic sizes that Start multiplies by ZOOM_SCALE, so inspector values
    /// describe a 768-pixel-wide screen; at width 1536 they become 0.5 and 1.5. LimitCameraZoom
    /// keeps the camera size between them.
    /// </summary>
    public float m_MinZoom = 1;     // The amount of zoom, >0 is closer
    public float m_MaxZoom = 3;
    public float m_StartingZoomPercent = 1.0f;

    /// <summary>
    /// Fling tuning used by CameraPosAccel and On_TouchUp: per-frame decay, cap on the starting
    /// speed, and the speed below which the fling stops. The minimum speed also serves as the
    /// fallback multiplier in PvPZoomToPercent and MirageZoomToPercent.
    /// </summary>
    protected const float NuruNuruCoefficient = 0.8f;
    protected const float NuruNuruMaxSpeed = 40.0f;
    protected const float NuruNuruMinSpeed = 1.5f;
    public const float MAX_CLOUD_TRANSPARENCY = 0.93f;
    /// <summary>
    /// Converts gesture.deltaPinch into a change of orthographic size in Zoom.
    /// </summary>
    protected const float PINCH_SPEED = 0.003f;
    /// <summary>
    /// Fraction of m_MaxZoom at which CheckCameraDistance switches to the far panels; with
    /// m_MaxZoom 3 the switch happens at size 2.85.
    /// </summary>
    protected const float FAR_MODE = 0.95f;
    
    /// <summary>
    /// Added to a target's world position by FocusCameraOnObject and SmoothDampCamera, so the
    /// camera sits 15 units behind its target on z.
    /// </summary>
    protected Vector3 m_cameraOffset = new Vector3(0, 0, -15);
    /// <summary>
    /// Scratch value reused by GetCameraDirectionEulerAngles for the avatar position; its start
    /// value is overwritten before it is read.
    /// </summary>
    protected Vector2 m_cameraCenter = new Vector2(2048, 2048);
    /// <summary>
    /// Velocity carried between Vector3.SmoothDamp calls so that damping continues smoothly across
    /// frames.
    /// </summary>
    protected Vector3 m_cameraVelocity = Vector3.zero;

    /// <summary>
    /// Scratch vectors reused by Update's camera-arrival check and by
    /// GetCameraDirectionEulerAngles.
    /// </summary>
    protected Vector2  m_workingVectorV2  = Vector2.zero;
    protected Vector2  m_workingVectorV2Dest  = Vector2.zero;

    /// <summary>
    /// Fling state set by On_TouchUp after a drag; while the flag is set, the FREE state calls
    /// CameraPosAccel every frame until CameraAccel decays.
    /// </summary>
    protected bool m_AccelFlg  = false;
    protected float CameraAccel  = 0;

	/// <summary>
	/// Holds a prefab reference until Start swaps it for a hidden instance, which SetLocationMarker
	/// then parents under a LEVEL object.
	/// </summary>
	public GameObject m_CurrentLocationMarker;

	/// <summary>
	/// The camera's local position is what panning, flings and LimitCameraMovement change; its
	/// Camera component is cached in m_MapCamera.
	/// </summary>
	public GameObject m_CameraObject;
	public Transform m_ObjectParent;
    public GameObject m_MyMonsterPop;
	
    protected Camera m_MapCamera;
	
	protected GameObject _animationsPrefab;

    /// <summary>
    /// Read by SetMapCover and FadeTargetMapCover, both of which return at once when the list is
    /// null or empty.
    /// </summary>
    protected List<MapCover> m_mapCoverList;

    /// <summary>
    /// Name of a child under m_Root used as the map's animation object; when null or empty, the
    /// m_animationsPrefab getter loads a prefab instead.
    /// </summary>
    protected virtual string AnimationName
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Variant of the animation child chosen on ASTRAL maps while masterDataManager reports
    /// isSafeMode greater than 0.
    /// </summary>
    protected virtual string AnimationNameLight
    {
        get
        {
            return null;
        }
    }

	/// <summary>
	/// Lazily resolves the map's animation object and caches it. Later calls return the cached
	/// object until it is null again, for example after OnDestroy or a setter call.
	/// </summary>
	public GameObject m_animationsPrefab {
	get{
			if(_animationsPrefab == null) {
				string animName = AnimationName;
				// On ASTRAL maps only one of the two named children may show: safe mode picks the
				// light name and hides the normal child, otherwise the light child is hidden.
				if(m_mapType == MapType.ASTRAL) {
					if( masterDataManager.Instance.isSafeMode > 0 ) {
						animName = AnimationNameLight;
						if(!string.IsNullOrEmpty( AnimationName )) {
							Transform t = m_Root.FindChild( AnimationName );
							if(t != null) {
								UIUtil.SetActive(t,false);
							}
						}
					} else if(!string.IsNullOrEmpty( AnimationNameLight )) {
						Transform t = m_Root.FindChild( AnimationNameLight );
						if(t != null) {
							UIUtil.SetActive(t,false);
						}
					}
				}
				// With no child name to use, the animation object comes from
				// WorldMapDataManager.LoadMapAnimationPrefab and is instantiated under
				// m_ObjectParent.
				if(string.IsNullOrEmpty(animName)) {

					//If on regular world map try to load from bundle
					//If not on regural world map, load from an animations script in a prefab
					
					UnityEngine.Object temp = WorldMapDataManager.LoadMapAnimationPrefab();
					if(temp == null) {
						Debug.LogWarning("COULD NOT FIND WorldMapAnimations Prefab!");
					} else {
						_animationsPrefab = GameObject.Instantiate(temp) as GameObject;
						if(_animationsPrefab != null) {
							// Assigning transform.parent keeps the world position, so the authored
							// local position is saved first and restored after reparenting.
							Vector3 temp1 = _animationsPrefab.transform.localPosition;
							_animationsPrefab.transform.parent = m_ObjectParent;
							_animationsPrefab.transform.localPosition = temp1;
							_animationsPrefab.transform.localScale = Vector3.one;
							_animationsPrefab.SetActive(true);
						}
					}
				} else {
					// A named child is activated and used as is; if it is not found, the field
					// stays null and the next access tries again.
					Transform t = m_Root.FindChild( animName );
					if( t != null ) {
						UIUtil.SetActive(t,true);
						_animationsPrefab = t.gameObject;
					}
				}			
			}
			return _animationsPrefab;
		}
		set {
			_animationsPrefab = value;
		}
	}
	/// <summary>
	/// Map kind, WORLD unless a subclass overrides it; many steps in Start, LoadMap and
	/// MovePlayerToNextLevel run only for WORLD.
	/// </summary>
	protected virtual WorldMap.MapType m_mapType {get{return MapType.WORLD;}}

    /// <summary>
    /// Event kind handed to MapEventCheckNewEvents by CheckForNewEvents.
    /// </summary>
    protected virtual MapEventCheckNewEvents.EVENT_TYPE EventType
    {
        get
        {
            return MapEventCheckNewEvents.EVENT_TYPE.ORDEAL;
        }
    }

    /// <summary>
    /// Source of path data and of the saved path and node; subclasses can supply another
    /// IWorldMapDataManager.
    /// </summary>
    protected virtual IWorldMapDataManager DataManager
    {
        get
        {
            return WorldMapDataManager.Instance;
        }
    }

    /// <summary>
    /// When false, LoadMap creates no avatar and skips the avatar setup and camera focus on it.
    /// </summary>
    protected virtual bool IsUsePlayerAvatar
    {
        get
        {
            return true;
        }
    }
	
    /// <summary>
    /// Returns null while masterDataManager.Instance is missing or no animation object resolves;
    /// reading it triggers the lazy creation in m_animationsPrefab.
    /// </summary>
    public ParticleSystem m_MapAnimations
	{
		get {
			if(masterDataManager.Instance == null) {
				return null;
			}
			if(m_animationsPrefab == null) {
				return null;
			}
			return m_animationsPrefab.GetComponent<ParticleSystem>();
		}
	}

    /// <summary>
    /// Inspector prefabs that Start replaces in place with instances parented to m_Root;
    /// GetNGUIAttachPoint indexes them by PanelType. Near panels start active and far panels start
    /// inactive; CheckCameraDistance swaps them.
    /// </summary>
    [SerializeField]
    protected GameObject[] m_nguiPanel;
    [SerializeField]
    protected GameObject[] m_nguiFarPanel;

    public Transform m_Root;

    /// <summary>
    /// Current state of Update's state machine; Start sets LOAD and Update advances it.
    /// </summary>
    [SerializeField]
    protected MapState m_State;
    
    protected bool m_touchEnabled = false;
    
    /// <summary>
    /// Values are used as indices into m_nguiPanel and m_nguiFarPanel.
    /// </summary>
    public enum PanelType
    {
        NORMAL      = 0,
        TOP         = 1,
    }

    public enum MapType
    {
        WORLD = 0,
        TOWER = 1,
        ASTRAL = 2,
        GUILD_WAR=3,
        // ステージの Type として比べられるもの（WorldStageMasterData.STAGE_TYPE の値）
        QUEST = (int)WorldStageMasterData.STAGE_TYPE.NORMAL,
        QUEST_EX = (int)WorldStageMasterData.STAGE_TYPE.TOWER,
        TOWER_MULTIPLE = (int)WorldStageMasterData.STAGE_TYPE.TOWER,
    }

    /// <summary>
    /// The numeric order matters: many methods run "if m_State &gt;= EVENT then EVENT", which
    /// forces EVENT from EVENT, FREE, OBJECT_CONTROL or EMERGENCY but leaves LOAD and
    /// WAIT_FOR_SCREEN for Update to advance.
    /// </summary>
    public enum MapState
    {
        LOAD            = 0,
        WAIT_FOR_SCREEN = 1,
        EVENT           = 2,
        FREE            = 3,
        OBJECT_CONTROL  = 4,
        EMERGENCY,
    }

    /// <summary>
    /// Paths keyed by path number, filled by LoadMap and read by RedrawPaths, UpdateMapObjects,
    /// GetAllObjectsByID and AdvancePathProgress.
    /// </summary>
    protected Dictionary<int,MapPath> m_Paths = null;                  // The collection of paths

    /// <summary>
    /// Saved path and node of the player, -1 until LoadMap reads them from DataManager.
    /// </summary>
    protected int m_lastPathUsed = -1;
    protected int m_lastNodeUsed = -1;
	
    /// <summary>
    /// Set by LoadMap; Update stays in LOAD until it is true.
    /// </summary>
    protected bool m_visibilityLoaded = false;
    /// <summary>
    /// Set by SetScreenChangeComplete and cleared by ResetWorldState; WAIT_FOR_SCREEN waits for it.
    /// </summary>
    protected bool m_screenChangeComplete = false;

    /// <summary>
    /// Counter behind GetNewUniqueObjectID and SetUniqueObjectID.
    /// </summary>
    protected int m_uniqueObjectID;

    [SerializeField]
    protected MapEvent m_currentEvent;             // The currently processing event
	/// <summary>
	/// Event taken from the head of m_mapEvents and played by Update; while set, it runs instead of
	/// m_currentEvent.
	/// </summary>
	[SerializeField]
    protected MapEvent m_currentMapEvent;
    /// <summary>
    /// Pending events in ascending SortPriority, kept ordered by AddMapEvent and consumed from
    /// index 0 by Update.
    /// </summary>
    public List<MapEvent> m_mapEvents;
    protected WorldMapEventManager m_eventManager;

    /// <summary>
    /// Advent objects keyed by world position ID, filled by InsertAdventMapObject and looked up by
    /// GetAdventMapObject.
    /// </summary>
    protected Dictionary<int,MapObject> m_adventMapObjects;
    /// <summary>
    /// Created lazily and shared by reference with every MapEventCheckNewEvents made by
    /// CheckForNewEvents.
    /// </summary>
    protected List<WorldEventInfo> m_newEventList;
    /// <summary>
    /// Path and progress just reached, recorded by MovePlayerToNextLevel so SetMapCover can hold
    /// back that cover; SetMapCover then resets both to -1.
    /// </summary>
    protected int m_openPath = -1;
    protected int m_openProgress = -1;

    /// <summary>
    /// Pairs of stage ID and party monster ID rebuilt by UpdateAvatar.
    /// </summary>
    protected List<KeyValuePair<int, int>> m_partyEvolveDropStage = new List<KeyValuePair<int,int>>();
    
    /// <summary>
    /// Objects refreshed by RefreshObjets; AddObjectToRefreshList keeps entries unique.
    /// </summary>
    protected List<MapObject> m_refreshableObjects;
   
    protected PathCreator m_pathCreator;
    protected MapTapLocator m_mapTapLocator;

    /// <summary>
    /// Objects showing a mission icon, kept unique by GetID.
    /// </summary>
    protected List<MapObject> m_missionObjects = new List<MapObject>();

    protected WorldMapAvatar m_playerAvatar;

    /// <summary>
    /// Frame of the last _UpdatePathAndPlayer run, so the move and redraw happen at most once per
    /// frame.
    /// </summary>
    protected int m_lastMovedFrame = -1;

    protected bool m_editMode = false;

    public static bool debugPopup = false;

    /// <summary>
    /// Set by LoadMap on the WORLD map during early tutorial steps; makes MovePlayerToNextLevel
    /// move even without new progress.
    /// </summary>
    protected bool m_FirstTime = false;

    /// <summary>
    /// Set by LoadMap while path 0's progress is below 3; blocks drag panning, flings and pinch
    /// zoom.
    /// </summary>
    protected bool m_LockPlayerMapControl = false;
    
    /// <summary>
    /// Copied from TutorialManager at the end of LoadMap; while true, CheckCameraDistance never
    /// enters far mode.
    /// </summary>
    protected bool m_isTutorialIsland = false;
    #region Fields
    [SerializeField]
    protected Material m_LineMaterial;
    [SerializeField]
    protected Material m_BoundMaterial
;
    protected LineRenderer m_LineRenderer;

    protected Vector3 m_TapPosition;
    #endregion
    
    #region MEM_LOG
    protected string GUI_path = "0";
    protected string GUI_path_old = "0";
    protected int GUI_prog = -1;
    protected Vector2 lastVector2 = Vector2.zero;

    public Material BoundMat
    {
        get
        {
            return m_BoundMaterial;
        }
    }

    /// <summary>
    /// Exposes the static ratio computed in Start between the new and the old root scale.
    /// </summary>
    public float RootLocalScaleFactor
    {
        get
        {
            return m_localScaleFactor;
        }
    }
    #endregion
    /// <summary>
    /// Static, so the last Start to run sets it for all instances; -1 until then. For example, an
    /// old scale of 0.002 and a new one of 0.0025 give 1.25.
    /// </summary>
    protected static float m_localScaleFactor = -1f;

    private List<Transform> _Areas;

    /// <summary>
    /// Built once from HolderNameList by finding each name under m_Root; a name that is not found
    /// leaves a null entry, which Start skips.
    /// </summary>
    protected List<Transform> Areas
    {
        get 
        {
            if (_Areas == null)
            {
                _Areas = new List<Transform>();
                foreach (string item in HolderNameList)
                {
                    _Areas.Add(m_Root.FindChild(item));
                }
            }

            return _Areas;
        }
    }
    /// <summary>
    /// Child paths under m_Root that hold area objects; subclasses can list more holders.
    /// </summary>
    protected virtual List<string> HolderNameList
    {
        get
        { 
            return new List<string> { "WorldMapAssets/AreaHolder" };
        }
    }

    #region UI Block Colliders
    /// <summary>
    /// UI colliders whose screen rectangles block map touches, checked by IsInUIArea.
    /// </summary>
    protected List<BoxCollider> m_UIBlockColliders = new List<BoxCollider>();
    #endregion

    /// <summary>
    /// True while the far panels are shown; CheckCameraDistance toggles it.
    /// </summary>
    protected bool m_farMode;
    /// <summary>
    /// Set by On_TouchStart; On_TouchDown and On_TouchUp do nothing unless it is set, and pinches
    /// and ResetTouch clear it.
    /// </summary>
    protected bool m_TouchStarted;
    /// <summary>
    /// A pending tap, set by On_TouchUp, consumed by UpdateMapObjects and cleared by Update every
    /// frame.
    /// </summary>
    protected bool m_TouchEvent;
    /// <summary>
    /// A press that has not moved far, set by On_TouchDown and checked as a long touch in
    /// UpdateMapObjects.
    /// </summary>
    protected bool m_TouchHeld;
    /// <summary>
    /// World-space point of the latest tap or hold, passed to CheckTouch and CheckLongTouch.
    /// </summary>
    protected Vector2 m_touchUpPosition;
    /// <summary>
    /// Screen position of the previous touch sample, used for pan deltas and by
    /// GetLastTouchPosition.
    /// </summary>
    protected Vector2 m_lastPosition;
    protected Vector3 m_workingVector;
    

    // Use this for initialization
    protected void Start()
    {
        // Resets the time scale to 1 so map timers and tweens run at normal speed.
        Time.timeScale = 1.0f;

        // Update holds in LOAD until LoadMap sets m_visibilityLoaded.
        m_State = MapState.LOAD;

        m_adventMapObjects = new Dictionary<int, MapObject>();

        Debug.LogWarning("Loading World map type: " + m_mapType);
        if (m_mapType == MapType.WORLD) {
            WorldMapDataManager.Instance.ResetAdventPathData();
        }

        m_refreshableObjects = new List<MapObject>();
        
        float oldScale = m_Root.localScale.x; //assumed to be uniform scale
        // Sets the root scale so one root unit maps to a fixed share of screen height, e.g. a
        // height of 1000 gives 0.002.
        m_Root.localScale = new Vector3(2f / UIUtil.ScreenHeight, 2f / UIUtil.ScreenHeight, 2f / UIUtil.ScreenHeight);
        // Ratio of the new scale to the old one, e.g. 0.002 over an authored 0.001 gives 2.
        m_localScaleFactor = m_Root.localScale.x / oldScale ;

        // Builds UVs on each direct child of each area holder that was found.
        if (Areas != null)
        {
            foreach (Transform area in Areas)
            {
                if (area == null) continue;

                foreach (Transform item in area)
                {
                    MapUVOffset.BuildUVs(item.gameObject);
                }
            }
        }

        m_pathCreator = GetComponent<PathCreator>();
        m_mapTapLocator = GetComponent<MapTapLocator>();

        // Each panel prefab is replaced in its own array slot by an instance under m_Root, so
        // later code uses the instances.
        if (m_nguiPanel != null && m_nguiPanel.Length > 0)
        {
            for (int i = 0; i < m_nguiPanel.Length; ++i)
            {
                if (m_nguiPanel[i] != null)
                {
                    m_nguiPanel[i] = GameObject.Instantiate(m_nguiPanel[i]);

                    UIUtil.SetParent(m_nguiPanel[i].transform, m_Root, false);
                    m_nguiPanel[i].SetActive(true);
                }
            }
        }
        if (m_nguiFarPanel != null && m_nguiFarPanel.Length > 0)
        {
            for (int i = 0; i < m_nguiFarPanel.Length; ++i)
            {
                if (m_nguiFarPanel[i] != null)
                {
                    m_nguiFarPanel[i] = GameObject.Instantiate(m_nguiFarPanel[i]);

                    UIUtil.SetParent(m_nguiFarPanel[i].transform, m_Root, false);
                    m_nguiFarPanel[i].SetActive(false);
                }
            }
        }

        // A no-op here; subclasses override it to start out of fever mode.
        SetFeverMode(false);


        if (m_CurrentLocationMarker != null)
        {
            // The prefab reference is replaced by a hidden instance; SetLocationMarker shows and
            // places it.
            m_CurrentLocationMarker = GameObject.Instantiate(m_CurrentLocationMarker);
            m_CurrentLocationMarker.SetActive(false);
        }

        // Rescales the zoom limits for the screen width, e.g. width 1536 gives a scale of 0.5, so
        // limits of 1 and 3 become 0.5 and 1.5.
        ZOOM_SCALE = 768.0f / (float) UIUtil.ScreenWidth;

        m_MinZoom *= ZOOM_SCALE;
        m_MaxZoom *= ZOOM_SCALE;

        m_MapCamera = m_CameraObject.GetComponent<Camera>();
       
        // The start size matches DefaultZoomToPercent, 1.2 times larger during the beginner
        // zoom-out.
        if (TutorialManager.Instance.NeedBeginnerZoomOut() == true)
        {
            m_MapCamera.orthographicSize = m_MinZoom * m_StartingZoomPercent * BEGINNER_ZOOM_OUT_PERCENT;
        }
        else
        {
            m_MapCamera.orthographicSize = m_MinZoom * m_StartingZoomPercent;
        }

        //fixes issues with moving off the map on higher resolutions
        m_CameraObject.transform.localPosition = new Vector3(m_CameraObject.transform.localPosition.x, m_CameraObject.transform.localPosition.y, -50 * (1 / m_Root.localScale.z ));

        m_workingVector = Vector3.zero;
        m_touchUpPosition = Vector2.zero;
        m_accelVector = Vector3.zero;

        // Clamps the camera's start position to the range for the new size before the first frame.
        LimitCameraMovement();

        WorldMapStaticInterface.LoadOthers();

        MapObjectEventLevel.IsEffectPlaying=false;
        // The rest of the setup runs in LoadMap as a coroutine; Update meanwhile stays in LOAD.
        StartCoroutine(LoadMap());
        

    }
    /// <summary>
    /// Loads paths, resolves where the player stands, creates and places the avatar, and queues the
    /// opening events. Returns early, leaving no avatar set up, if neither the saved path nor path
    /// 0 exists or the saved path has no object at or below the saved node.
    /// </summary>
    protected virtual System.Collections.IEnumerator LoadMap()
    {
        m_refreshableObjects.Clear();
        if(m_mapType == MapType.WORLD){
            // Tutorial sequences below 25 make MovePlayerToNextLevel move the player even without
            // new progress.
            m_FirstTime = (TutorialManager.Instance.IsTutorial && ((int)TutorialManager.Instance.Sequence) < 25);
        }

        m_visibilityLoaded = true;

        m_mapEvents = new List<MapEvent>();
        m_eventManager = GetComponent<WorldMapEventManager>();
        // The event manager must know this map before LoadEvents or StartEvent use it.
        m_eventManager.SetWorldMap(this);

        m_Paths = DataManager.LoadMapPaths(this);
        m_lastPathUsed = DataManager.GetLastPathUsed();
        m_lastNodeUsed = DataManager.GetLastNodeUsed();

        // A negative saved path or node means no saved position, so the start tile, path 0 node 1,
        // is used and stored.
        if (m_lastPathUsed < 0 || m_lastNodeUsed < 0)
        {
            // Start tile
            m_lastPathUsed = 0;
            m_lastNodeUsed = 1;
            DataManager.SetLastPathAndProgress(m_lastPathUsed, m_lastNodeUsed);
        }

        Debug.Log("Last path : " + m_lastPathUsed + " / Last Node : " + m_lastNodeUsed);

        // Locks drag and zoom on the WORLD map while path 0 has progress below 3.
        if (m_mapType == MapType.WORLD)
        {
            //Lock map if first run on tutorial island
            if (m_Paths != null && m_Paths.ContainsKey(0))
            {
                MapPath firstpath = m_Paths[0];
                if (firstpath.GetProgress() < 3)
                {
                    m_LockPlayerMapControl = true;
                }
            }
            m_eventManager.LoadEvents();
        }
        
        // An unknown saved path falls back to path 0; with no path 0 either, loading stops.
        MapPath lastPath = GetPathByNumber(m_lastPathUsed);
        if (lastPath == null) {
            m_lastPathUsed = 0;
            lastPath = GetPathByNumber(m_lastPathUsed);
        }
        if(lastPath == null) {
            yield break;
        }

        // A non-LEVEL node directly followed by a LEVEL node moves the saved node forward onto
        // that level, e.g. node 4 as an event with node 5 as a level gives 5.
        if( (lastPath.GetObjectAt(m_lastNodeUsed) != null) && (lastPath.GetObjectAt(m_lastNodeUsed).GetType() != MapObject.MapObjectType.LEVEL)
           && (lastPath.GetObjectAt(m_lastNodeUsed+1) != null) && (lastPath.GetObjectAt(m_lastNodeUsed+1).GetType() == MapObject.MapObjectType.LEVEL))
        {
            m_lastNodeUsed++;
        }

        // With no object at the saved node, steps back to the nearest existing node and stores it;
        // stops loading if none exists.
        if(lastPath.GetObjectAt(m_lastNodeUsed) == null) {
            while(m_lastNodeUsed >= 0) {
                if(lastPath.GetObjectAt(m_lastNodeUsed) != null) {
                    break;
                }
                m_lastNodeUsed--;
            }
            DataManager.SetLastPathAndProgress(m_lastPathUsed, m_lastNodeUsed);
            if(lastPath.GetObjectAt(m_lastNodeUsed) == null) {
                yield break;
            }
        }

        if(IsUsePlayerAvatar) {
            // Creates the avatar from the Resources prefab "WorldMap/PlayerAvatar".
            GameObject playerObj = GameObject.Instantiate(Resources.Load("WorldMap/PlayerAvatar")) as GameObject;
            m_playerAvatar = playerObj.GetComponent<WorldMapAvatar>();
        }


        // Walks back until the node is a LEVEL, e.g. nodes 3 (level), 4 (event) and 5 (view point)
        // with a saved node of 5 give 3; a walk below 0 is clamped to 0.
        while (m_lastNodeUsed >= 0
            && ((lastPath.GetObjectAt(m_lastNodeUsed) == null)
               || (lastPath.GetObjectAt(m_lastNodeUsed).GetType() != MapObject.MapObjectType.LEVEL)))
        {
            m_lastNodeUsed -= 1;
        }

        if (m_lastNodeUsed < 0)
        {
            m_lastNodeUsed = 0;
        }


        // If nothing sits at the clamped node, a second search starts from node 0.
        MapObject playerAtObject = lastPath.GetObjectAt(m_lastNodeUsed);
        if (playerAtObject == null)
        {
            m_lastNodeUsed = 0;
            while (m_lastNodeUsed >= 0 && lastPath.GetObjectAt(m_lastNodeUsed).GetType() != MapObject.MapObjectType.LEVEL)
            {
                m_lastNodeUsed -= 1;
            }

            if (m_lastNodeUsed < 0)
            {
                m_lastNodeUsed = 0;
            }
            playerAtObject = lastPath.GetObjectAt(m_lastNodeUsed);
        }
        

        // Reset player location if they are outside of their paths unlock progress
        MapPath playerPath = playerAtObject.GetPathObject();
        // A player standing beyond their path's unlock progress is moved back to the last LEVEL at
        // or below that progress; a negative progress switches to path 0 first. The corrected
        // position is saved.
        if (playerPath.GetProgress() < playerAtObject.GetUnlockProgress())
        {
            if (playerPath.GetProgress() < 0)
            {
                m_lastPathUsed = 0;
                playerPath = GetPathByNumber(m_lastPathUsed);
            }
            m_lastNodeUsed = playerPath.GetProgress();
            while (m_lastNodeUsed >= 0 && playerPath.GetObjectAt(m_lastNodeUsed).GetType() != MapObject.MapObjectType.LEVEL)
            {
                m_lastNodeUsed -= 1;
            }

            if (m_lastNodeUsed < 0)
            {
                m_lastNodeUsed = 0;
            }

            playerAtObject = playerPath.GetObjectAt(m_lastNodeUsed);
            DataManager.SetLastPathAndProgress(m_lastPathUsed, m_lastNodeUsed);
        }
        
        if(IsUsePlayerAvatar) {
            // Binds the avatar to the object it stands on; later camera focus uses the avatar's
            // object.
            m_playerAvatar.Setup(playerAtObject, this);
        }
        
        if(m_mapType == MapType.WORLD) {

            // Move the player to their current position
            if (WorldMapDataManager.Instance.IsCameraFocusOnPlayer())
            {
                if(IsUsePlayerAvatar) {
                    FocusCameraOnObject(m_playerAvatar.GetGameObject());
                }
            }
            else
            {
                MapPath PvpPath = GetPathByNumber(45);
                if (PvpPath != null && PvpPath.GetObjectAt(0) != null)
                {
                    MapObject focusObject = PvpPath.GetObjectAt(1);
                    if (focusObject == null)
                    {
                        focusObject =  PvpPath.GetObjectAt(0);
                    }
                    FocusCameraOnObject(focusObject.GetGameObject());
                    m_MapCamera.orthographicSize = PvPZoomToPercent();
                }
            }
            // Resets the flag so the next load focuses on the player again.
            WorldMapDataManager.Instance.SetCameraFocusOnPlayer(true);

            //if player has not yet acheived the attribute islands
            CheckForMinigachaEvents();

            CheckForTransTutorial();
        }
        else
        {
            if(IsUsePlayerAvatar) {
                FocusCameraOnObject(m_playerAvatar.GetGameObject());
            }
        }

        // Queues the new-event check before MovePlayerToNextLevel queues any path drawing or
        // avatar movement.
        CheckForNewEvents();

        // Move the player to their current position
        MovePlayerToNextLevel(lastPath , true, true);
        
        // Builds the path lines for every loaded path.
        RedrawPaths();

        if (m_mapType == MapType.WORLD) {
            m_isTutorialIsland = TutorialManager.Instance.IsTutorialIsland;
        }

    }
	
	/// <summary>
	/// Maps a stage ID to its map object. DataManager's result holds a path number at index 0 and a
	/// progress at index 1. A negative path number means the stage belongs to a world event, which
	/// is found by scanning each event's difficulties for the stage ID. The inner break only ends
	/// that event's scan, so when several events match, the last one visited wins. Returns null
	/// when nothing matches.
	/// </summary>
	public MapObject GetMapObjectFromStageId(int stageID)
	{
        List<int> result = DataManager.GetPathAndProgress(stageID);
		if (result == null)
		{
			return null;
		}
		
		MapObject mObj = null;
		MapPath path = null;
		if (result[0] >= 0)
		{
		    path = GetPathByNumber(result[0]);
		    if (path != null) {
		        mObj = path.GetObjectAt(result[1]);
		    }
		}
		else if(APIAgent.Instance != null) 
		{
			// イベントがまだ開かれていない場合、開かれていなくても、Lvに飛ばせるようにする。
		    Dictionary<int , WorldEventInfo> eventDic = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(MapType.WORLD);
		    if(eventDic != null && eventDic.Count > 0){
				foreach(KeyValuePair<int,WorldEventInfo> eventPair in eventDic)
				{
					WorldEventInfo wei = eventPair.Value;
					Dictionary<int,WorldEventDifficultyInfo> diffDic = wei.GetDifficultyInfo();
					foreach(KeyValuePair<int,WorldEventDifficultyInfo> diffPair in diffDic)
					{
		                if(diffPair.Value.WorldStageId == stageID)
						{
							mObj = GetAdventMapObject(wei.WorldPositionId);
		                    break;
						}
					}
				}
		    }
		}
		return mObj;
	}
	
    /// <summary>
    /// Jump to the level using the stage ID
    /// </summary>
    public void JumpToLevel(int stageID, bool isPiece = false, bool isHint = false, bool forceTouch = false, bool forcePublicityPopup=false, int selectedMonsterId=-1)
    {
        // Finds the object, moves the camera to it and then either opens the stage or explains why
        // it can't; with no object, falls back to popups or QuestManager.
        MapObject mObj = GetMapObjectFromStageId(stageID);
        if(mObj != null)
        {
            MapPath path = mObj.GetPathObject();

			Dictionary<string, object> eventParam = new Dictionary<string, object>();
            bool allow = false;
			// The stage is open when its unlock progress has been reached, e.g. unlock 4 on a path
			// with progress 5.
			if (mObj.GetUnlockProgress() <= path.GetProgress()) {
                allow = true;
            }

			// LEVEL objects open in normal mode; anything else must be a MapObjectEventLevel with
			// event info, otherwise the popup parameter is cleared and nothing happens.
			if(mObj.GetType() == MapObject.MapObjectType.LEVEL)
			{
                eventParam.Add("Mode", "Normal");
			}
			else
			{
                WorldEventInfo eventInfo = null;
                // A failed cast is only logged, leaving eventInfo null so the method returns
                // below.
                try
                {
                    MapObjectEventLevel genericLevel = (MapObjectEventLevel)mObj;
                    eventInfo = genericLevel.GetEventInfo();
                }
                catch (Exception e)
                {
                    Debug.Log("Failed to cast: " + e.Message);
                }

                if (eventInfo != null) 
                {
                    eventParam.Add("Mode", "Event");
                    eventParam.Add("MonsterID", eventInfo.MonsterId1);
                    eventParam.Add("Attribute", eventInfo.Attribute);
                    eventParam.Add("MonsterName", eventInfo.MonsterName);
                    
                }
                else
                {
                    masterDataManager.Instance.worldQuestData.popupNoEntryEtcParam = null;
                    return;

                }
			}


			// The stage action runs in the callback, after the camera event ends, so the popup
			// appears over the framed stage.
			MoveCameraToObject(mObj, DefaultZoomToPercent(), () => 
			                   {
                eventParam.Add("DungeonID", stageID);
                QuestManager.Instance.DungeonID = stageID;

								//ダンジョン入れるか、もしくは強制タップさせたかどうかを見る
                if(allow || forceTouch)
                {
                    // Opens the stage when it is unlocked or forceTouch asks for it.
                    mObj.ForceTouch();
					masterDataManager.Instance.worldQuestData.popupNoEntryEtcParam = null;
                }
                else
				{	

					// Otherwise places a stage arrow on the object, 0.013 in scale and raised by
					// 0.013 * 50 = 0.65, and shows PopupNoEntry with the area and stage names.
					UnityEngine.GameObject StageArrowObj = UIManager.LoadCommonWidget("StageArrow").gameObject;
					StageArrowObj = NGUITools.AddChildWithoutInstantiate(mObj.GetGameObject(), StageArrowObj);
					float size = 0.013f;
					StageArrowObj.transform.localScale = new Vector3(size, size, 1);
					Util.SetLocalY(StageArrowObj.transform, size*50);	//コライダーの下げた分だけ上げる



					string youriname = QuestManager.Instance.GetAreaName(stageID);
					string stagename = QuestManager.Instance.GetNormalQuestTitle(stageID);


                    Dictionary<string, object> Param = new Dictionary<string, object>();
					Param.Add("Area", youriname);
					Param.Add("Stage", stagename);
					if (isHint == true)
					{
						Param.Add("HintTarget", true);
					}
					else
					{
						Param.Add("NormalQuest", true);
					}
					
					if (isPiece == true)
					{
						Param.Add("isPiece", true);
					}
					
					// When the popup closes, the arrow is removed and the player is sent to an
					// accessible dungeon on the same path if there is one, otherwise the camera
					// returns to the player.
					UIManager.ShowCommonWindow("PopupNoEntry", Param, (x) =>
					{				
						if (StageArrowObj != null)
						{	UnityEngine.Object.Destroy(StageArrowObj);									
						}
						
						MapObject accessableObj = WorldMapDataManager.Instance.GetAccessableDungeon(mObj.GetPathObject());
						if(accessableObj != null)
						{
							WorldMapStaticInterface.ShowNoEntryPopup(accessableObj, () =>
							{
							});
						}
						else
						{
							MoveCameraToPlayer();
						}
					});
                }
			});

        }
        else
        {
            // With no map object, a forced publicity popup opens for positive stage IDs; otherwise
            // QuestManager opens the stage as a world event.
            if (forcePublicityPopup == true && stageID > 0)
            {
                var windowParam = new Dictionary<string, object>();
                windowParam.Add("StageMasterData", masterDataManager.Instance.getWorldStageMasterData(stageID));
                windowParam.Add("IsForceOpened", true);
                windowParam.Add("monsterId", selectedMonsterId);

                UIManager.ShowModal("PopupQuestPublicity", windowParam, (x) =>
                                                                        {
                    WindowIndicator windowIndicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
                    if (windowIndicator != null)
                    {
                        Header header = windowIndicator.header;
                        header.ResetBlur();
                    }
                }, false);
            }
            else
            {
                QuestManager.Instance.OpenWorldEvent(stageID, false, false, false);
                masterDataManager.Instance.worldQuestData.popupNoEntryEtcParam = null;
            }
            
        }
    }

    /// <summary>
    /// Called from outside once the screen change ends; releases WAIT_FOR_SCREEN in Update.
    /// </summary>
    public void SetScreenChangeComplete()
    {
        m_screenChangeComplete = true;
    }
    
    //-------------------------------------------------------
    public void ResetWorldState()
    {
        // Prepares the map to be shown again: it goes back through LOAD and WAIT_FOR_SCREEN, and
        // events marked for removal on screen change run their remove action and are destroyed.
        m_screenChangeComplete = false;
        m_State = MapState.LOAD;
        
        LimitCameraMovement();
        LimitCameraZoom();
        
        // Check map events
        try
        {
            // Walks backward so removing an event does not shift the entries still to visit.
            for (int i = m_mapEvents.Count-1; i>=0; i--)
            {
                MapEvent ev = m_mapEvents[i];
                if (ev != null && ev.IsRemoveOnScreenChange())
                {
                    System.Action removeAction = ev.GetRemoveAction();
                    if (removeAction != null)
                    {
                        removeAction();
                    }
                    m_mapEvents.Remove(ev);
                    if (ev != null)
                    {
                        Destroy(ev);
                    }
                }
            }

            // Check current map event
            if (m_currentEvent != null && m_currentEvent.IsRemoveOnScreenChange())
            {
                System.Action removeAction = m_currentEvent.GetRemoveAction();
                if (removeAction != null)
                {
                    removeAction();
                }
                Destroy(m_currentEvent);
                m_currentEvent = null;
            }

            // Check current map event
            if (m_currentMapEvent != null && m_currentMapEvent.IsRemoveOnScreenChange())
            {
                System.Action removeAction = m_currentMapEvent.GetRemoveAction();
                if (removeAction != null)
                {
                    removeAction();
                }
                Destroy(m_currentMapEvent);
                m_currentMapEvent = null;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Error destroying map event on screen change: " + e);
        }
        
    }
    
    //-------------------------------------------------------
    public void AddObjectToRefreshList(MapObject o)
    {
        // Ignores duplicates and calls made before Start creates the list.
        if (m_refreshableObjects != null && !m_refreshableObjects.Contains(o))
        {
            m_refreshableObjects.Add(o);
        }
    }
    
    //-------------------------------------------------------
    public MapType GetMapType()
    {
        return m_mapType;
    }

    //-------------------------------------------------------
    public List<KeyValuePair<int, int>> GetPartyDropLocations()
    {
        return m_partyEvolveDropStage;
    }
    
    //-------------------------------------------------------
    public GameObject GetNGUIAttachPoint(PanelType t = PanelType.NORMAL)
    {
        // Returns null when the array has no slot for the requested PanelType.
        if (m_nguiPanel != null && m_nguiPanel.Length > (int)t)
            return m_nguiPanel[(int)t];
        return null;
    }
    
    //-------------------------------------------------------
    public GameObject GetNGUIFarAttachPoint(PanelType t = PanelType.NORMAL)
    {
        if (m_nguiFarPanel != null && m_nguiFarPanel.Length > (int)t)
            return m_nguiFarPanel[(int)t];
        return null;
    }

    //-------------------------------------------------------
    public PathCreator GetPathCreator()
    {
        return m_pathCreator;
    }
    
    //-------------------------------------------------------
    public void RefreshObjets()
    {
        // Refreshes listed objects only while this map's GameObject is active in the hierarchy.
        if (base.gameObject != null && base.gameObject.activeInHierarchy && m_refreshableObjects != null && m_refreshableObjects.Count > 0)
        {
			foreach(MapObject o in m_refreshableObjects) {
				o.Refresh();
			}
        }
    }
    
    //-------------------------------------------------------
    public float DefaultZoomToPercent()
    {
        // Returns an orthographic size, not a percentage, e.g. m_MinZoom 0.5 and a start percent
        // of 1 give 0.5, or 0.6 during the beginner zoom-out.
        if (TutorialManager.Instance.NeedBeginnerZoomOut() == true)
        {
            return m_MinZoom * m_StartingZoomPercent * BEGINNER_ZOOM_OUT_PERCENT;
        }
        else
        {
            return m_MinZoom * m_StartingZoomPercent;
        }
    }

    //-------------------------------------------------------
    public float PvPZoomToPercent()
    {
        // The PVP_CAMERA_ZOOM constant is read in percent, e.g. 150 gives 1.5 times m_MinZoom;
        // without it the multiplier defaults to 1.5.
        float camera_zoom = NuruNuruMinSpeed;

        var cData = MasterDataAssets.GetConstantNumber("PVP_CAMERA_ZOOM");
        if (cData != null)
            camera_zoom = cData.Value / 100.0f;

        return m_MinZoom * camera_zoom;
    }

    //-------------------------------------------------------
    public float MirageZoomToPercent()
    {
        // Same calculation as PvPZoomToPercent, using MIRAGE_CAMERA_ZOOM.
        float camera_zoom = NuruNuruMinSpeed;

        var cData = MasterDataAssets.GetConstantNumber("MIRAGE_CAMERA_ZOOM");
        if (cData != null)
            camera_zoom = cData.Value / 100.0f;

        return m_MinZoom * camera_zoom;
    }

    //-------------------------------------------------------
    public WorldMapAvatar GetWorldmapAvatar()
    {
        return m_playerAvatar;
    }
    
    public bool IsAvatarOnScreen()
    {
        if (m_playerAvatar == null)
        {
             return false;
        }
        // Reports false when there is no avatar.
        return m_playerAvatar.IsOnScreen();
    }
    
    //-------------------------------------------------------
    public virtual void UpdateAvatar()
    {
        // Refreshes the avatar graphic, then rebuilds the list of stages that drop evolution
        // materials for the last used party.
        if (m_playerAvatar != null)
        {
            m_playerAvatar.UpdateGraphic();
        }

        // The list is cleared even when material markers are off, so no old markers stay.
        m_partyEvolveDropStage.Clear();
        if (!masterDataManager.Instance.useMapMaterialMarkers)
            return;

        if (masterDataManager.Instance != null)
        {
            int partyNum = DataAgent.Instance.LastUsedParty;
            // Only deck indices from 0 to DeckNumMax minus 1 are read; other values leave the list
            // empty.
            if(partyNum>=0 && partyNum<masterDataManager.Instance.userDataInfo.DeckNumMax)
            {
	            int[] partyMonsterIds = Singleton<MonsterManager>.Instance.GetMonsterIDsByDeck(partyNum);
	            if (partyMonsterIds == null)
	                return;
	
	            for (int monsterId = 0; monsterId < partyMonsterIds.Length; monsterId++)
	            {
	                // Empty party slots hold IDs of 0 or less and are skipped.
	                if (partyMonsterIds[monsterId] <= 0)
	                    continue;
	
	                // Only stages in userStageDataList under the key testchapter, here 1, are
	                // checked; each stage whose Type is 1 and whose material table holds the
	                // monster's material adds a stage ID and monster ID pair.
	                int matID = masterDataManager.Instance.getMonsterMasterData(partyMonsterIds[monsterId]).MaterialId;
	                int testchapter = 1;
	                
	                //check the chapter and see if materials are on this screen to show to the player
	                    if (masterDataManager.Instance.worldQuestData.userStageDataList.ContainsKey(testchapter))
	                    {
	                        foreach (int testStageNumber in masterDataManager.Instance.worldQuestData.userStageDataList[testchapter].Keys)
	                        {
	                            
	                            if (masterDataManager.Instance.worldQuestData.userStageDataList[testchapter][testStageNumber].Type == 1
	                                && masterDataManager.Instance.worldQuestData.userStageDataList[testchapter][testStageNumber].material.ContainsKey(matID))
	                            {
	                                // New Material drop found
	                                m_partyEvolveDropStage.Add(new KeyValuePair<int, int>(masterDataManager.Instance.worldQuestData.userStageDataList[testchapter][testStageNumber].StageId, partyMonsterIds[monsterId]));
	                            }
	                        }
	                    }
	
	            }
				
	  
			}
	    
        }
		
    
    }

    //-------------------------------------------------------
    public void RecheckAdventQuests()
    {
        // Refreshes each advent object's location, then queues the new-event, mini-gacha and
        // transmigration checks again.
        if (m_adventMapObjects != null)
        {
            masterDataManager.Instance.SetWorldRecommendEventInfo();
            foreach (KeyValuePair<int, MapObject> item in m_adventMapObjects)
            {
                try
                {
                    // An entry that is not a MapObjectEventLevel, or fails to refresh, is logged
                    // without stopping the others.
                    MapObjectEventLevel mol = (MapObjectEventLevel)item.Value;
                    mol.RefreshEventLocation(false);
                }
                catch
                {
                    Debug.LogWarning("Error refreshing event " + item.Key);
                }
            }
            CheckForNewEvents();
            CheckForMinigachaEvents();
            CheckForTransTutorial();
        }

    }
    
    //-------------------------------------------------------
    public MapObject GetAdventMapObject(int positionID)
    {
        // Returns null both before Start creates the dictionary and for unknown position IDs.
        if (m_adventMapObjects == null)
        {
            Debug.LogWarning("m_adventMapObjects is null");
            return null;
        }

        if (m_adventMapObjects.ContainsKey(positionID))
        {
            return m_adventMapObjects[positionID];
        }
        return null;
    }
    
    //-------------------------------------------------------
    public void InsertAdventMapObject(int positionID, MapObject obj)
    {
        // Overwrites any object at the same position; on the WORLD map the position and path are
        // also recorded in WorldMapDataManager.
        m_adventMapObjects[positionID] = obj; 
        if (m_mapType == MapType.WORLD) {
            WorldMapDataManager.Instance.AddAdventStageAndPath(positionID, obj.GetPath());
        }
    }
    
    //-------------------------------------------------------
    public List<WorldEventInfo> GetNewEventList()
    {
        return m_newEventList;
    }
    
    //-------------------------------------------------------
    public void InsertNewEvent(WorldEventInfo info)
    {
        // Adds an event to the list consumed by MapEventCheckNewEvents; null is ignored and
        // duplicates are dropped.
        if (info == null) return;
        
        if (m_newEventList == null)
        {
            m_newEventList = new List<WorldEventInfo>();
        }

        // Push-received events are first stored once in the reserved list of master data, and are
        // queued here only while their clear status is NEW.
        if (info.PushRecivedFlg == true)
        {
            List<WorldEventInfo> _wei = masterDataManager.Instance.worldQuestData.m_worldReservedEvent;
            if (!_wei.Contains(info))
            { // if first time recived, add to master data
                _wei.Add(info);
            }
            
            if (info.getEventClearStatus() == WorldEventInfo.CLEAR_STATUS.NEW && !m_newEventList.Contains(info))
            {
                m_newEventList.Add(info);
                Debug.LogWarning("INSERT EVENT : " + info.WorldEventId + " MonsterId1=" + info.MonsterId1 + "   [RESERVED]");
            }
        }
        else if (!m_newEventList.Contains(info))
        {
            m_newEventList.Add(info);
            Debug.LogWarning("INSERT EVENT : " + info.WorldEventId + " MonsterId1=" + info.MonsterId1);
        }
    }
    
    //-------------------------------------------------------
    public void SetLocationMarker(MapObject mObj)
    {
        // Only LEVEL objects with a GameObject get the marker; it becomes a child of the object,
        // centred at scale 1.
        if (mObj != null && m_CurrentLocationMarker != null && mObj.GetGameObject() != null
		    && mObj.GetType() == MapObject.MapObjectType.LEVEL)
        {
            // Move marker to location
            m_CurrentLocationMarker.SetActive(true);
            m_CurrentLocationMarker.transform.parent = mObj.GetGameObject().transform;
            m_CurrentLocationMarker.transform.localPosition = Vector3.zero;
            m_CurrentLocationMarker.transform.localScale = Vector3.one;
        }
    }
    
    //-------------------------------------------------------
    public Transform GetRootTransform()
    {
        return m_Root;
    }
    
    //-------------------------------------------------------
    public float GetRootScaleForParticles()
    {
        // Ratio of the current root scale to BASE_ROOT_SCALE, e.g. a root scale of 0.004 gives 2.
        return m_Root.localScale.x / BASE_ROOT_SCALE;
    }
    
    //-------------------------------------------------------
    public virtual void SetBackgroundAnimations(string key) { }
    
    //-------------------------------------------------------
    public virtual void SetFeverMode(bool toggle) { }

    //-------------------------------------------------------
    public void SetUniqueObjectID(int id)
    {
        m_uniqueObjectID = id;
    }
    
    //-------------------------------------------------------
    public int GetCurrentUniqueObjectID()
    {
        return m_uniqueObjectID;
    }
    
    //-------------------------------------------------------
    public int GetNewUniqueObjectID()
    {
        // Pre-increments, so after SetUniqueObjectID(10) the next ID is 11.
        return ++m_uniqueObjectID;
    }
    
    //-------------------------------------------------------
    public void RedrawPaths()
    {
        // Rebuilds every path line from scratch and then combines them; this needs m_Paths, which
        // LoadMap fills.
        m_pathCreator.ClearPaths();
        foreach (KeyValuePair<int, MapPath> path in m_Paths)
        {
            m_pathCreator.CreatePath(path.Value, this);
        }
        m_pathCreator.CombinePaths();
    }
    
    //-------------------------------------------------------
    public void Coroutine(IEnumerator routine)
    {
        StartCoroutine(routine);
    }
    
    //-------------------------------------------------------
    protected MapObject GetCameraCenterObject(MapPath usingPath)
    {
		// Finds the object the camera held before the newest progress. With new progress it starts
		// one step back, then walks back to the nearest LEVEL, stopping early at a missing node.
		// For example, progress 6 with new progress starts at 5; if 5 is an event and 4 a level,
		// it returns 4. It falls back to the path's maximum-progress object when nothing is found.
		int progress = usingPath.GetProgress();
		if(usingPath.HasNewProgress()) {
			progress--;
		}

        for (; progress >= 0 && usingPath.GetObjectAt(progress) != null; progress--) {
			if(usingPath.GetObjectAt(progress).GetType() == MapObject.MapObjectType.LEVEL) {
				break;
			}
		}
		if(progress < 0) {
			progress = 0;
		}
		
		MapObject obj = usingPath.GetObjectAt(progress);
		if(obj == null) {
			obj = usingPath.GetObjectAt(usingPath.GetMaximumProgressInPath());
		}
			
		return obj;
    }
    
    //-------------------------------------------------------
    public MapEventWaitForSeconds WaitForSeconds(float time , Action callback=null)
    {
        // Adds a timer event to the queue; the callback runs when it fires.
        MapEventWaitForSeconds s = gameObject.AddComponent<MapEventWaitForSeconds>();
        s.SetTimer(time , callback);
        AddMapEvent(s);
        
        if (m_State >= MapState.EVENT)
        {
            m_State = MapState.EVENT;
        }
        
        return s;
    }
    
    //-------------------------------------------------------
    public void WaitForPopupsToFinish(Action startAction = null)
    {
        // Only one popup-wait component exists per map. A repeat call replaces its start action,
        // and if the event is already PLAYING, runs the action at once and clears it.
        MapEventWaitForWorldmapPopup wfwp = gameObject.GetComponent<MapEventWaitForWorldmapPopup>();
        if (wfwp != null)
        {
            wfwp.SetStartAction(startAction);
            if (wfwp.GetState() == MapEvent.EventState.PLAYING)
            {
                if (startAction != null)
                {
                    startAction();
                }
                wfwp.SetStartAction(null);
            }
            return;
        }
        
        wfwp = gameObject.AddComponent<MapEventWaitForWorldmapPopup>();
        wfwp.SetStartAction(startAction);
        AddMapEvent(wfwp);
        
        if (m_State >= MapState.EVENT)
        {
            m_State = MapState.EVENT;
        }
    }
    
    //-------------------------------------------------------
    public MapEventCheckMissions CreateCheckMissionEvent(Action startAction = null)
    {
        // Queues a mission check and returns it so the caller can configure it further.
        MapEventCheckMissions cm = gameObject.AddComponent<MapEventCheckMissions>();
        cm.SetStartAction(startAction);
        AddMapEvent(cm);
        
        if (m_State >= MapState.EVENT)
        {
            m_State = MapState.EVENT;
        }
        
        return cm;
    }
    
    //-------------------------------------------------------
    public void WaitForParticleToFinish(ParticleSystem ps, Action callback = null)
    {
        MapEventWaitForParticle wfp = gameObject.AddComponent<MapEventWaitForParticle>();
        wfp.SetInfo(callback , ps);
        AddMapEvent(wfp);
        
        if (m_State >= MapState.EVENT)
        {
            m_State = MapState.EVENT;
        }
    }
    
    //-------------------------------------------------------
    public void WaitForAnimationToFinish(Animation anim, Action callback = null)
    {
        MapEventWaitForAnimation wfa = gameObject.AddComponent<MapEventWaitForAnimation>();
        wfa.SetInfo(anim, callback);
        AddMapEvent(wfa);

        if (m_State >= MapState.EVENT)
        {
            m_State = MapState.EVENT;
        }
    }
    
    
    //-------------------------------------------------------
    // Create MapEvent to wait for player's menu status
    public virtual void CheckForNewEvents()
    {
        // Unique, so an extra call while a check is already queued destroys the new component; the
        // check reads m_newEventList, which it shares by reference.
        MapEventCheckNewEvents mv = gameObject.AddComponent<MapEventCheckNewEvents>();
        if (m_newEventList == null)
        {
			m_newEventList = new List<WorldEventInfo>();
        }
        mv.SetList(m_newEventList, EventType);
        AddMapEvent(mv , true);
        
        if (m_State >= MapState.EVENT)
        {
            m_State = MapState.EVENT;
        }
    }

    /// <summary>
    /// Start the transmigration tutorial
    /// </summary>
    public virtual void CheckForTransTutorial()
    {
        // Runs only when master data holds a positive tutorial stage ID and the stage is not
        // cancelled; the previous tutorial event is deactivated before the new one registers.
        if (!masterDataManager.Instance.forceTransStageCancel && masterDataManager.Instance.transSkillTutorialStageId > 0)
        {
            Debug.LogWarning("add trans event");
            TutorialManager.Instance.DeactivateTransMapEvent();
            MapEventCheckTransTutorial mv = gameObject.AddComponent<MapEventCheckTransTutorial>();
            TutorialManager.Instance.SetTransMapEvent(mv);
            AddMapEvent(mv);

            if (m_State >= MapState.EVENT)
            {
                m_State = MapState.EVENT;
            }
        }
    }

    public virtual void CheckForMinigachaEvents()
    {
        WorldMinigachaInfo minigachaInfo = masterDataManager.Instance.worldminigachaInfo;
        if (minigachaInfo != null)
        {
            // Queues a mini-gacha focus event only when the info asks for focus, then marks the
            // focus as set.
            if (minigachaInfo.GetNeedMinigachaFocus() == true)
            {
                MapEventCheckMinigachaEvents mv = gameObject.AddComponent<MapEventCheckMinigachaEvents>();
                if (masterDataManager.Instance.worldminigachaInfo != null)
                {
                    masterDataManager.Instance.worldminigachaInfo.SetMinigachaMapEvent(mv);
                }
                AddMapEvent(mv);

                minigachaInfo.SetFocusevent();

                if (m_State >= MapState.EVENT)
                {
                    m_State = MapState.EVENT;
                }
            }
        }
    }

    public virtual void CheckForMinigachaEventsForce() 
    {
        WorldMinigachaInfo minigachaInfo = masterDataManager.Instance.worldminigachaInfo;
        if (minigachaInfo != null)
        {
            MapEventCheckMinigachaEvents mv = gameObject.AddComponent<MapEventCheckMinigachaEvents>();
            // Queues the mini-gacha event without the focus check and with lowered priority, so
            // other queued events play first.
            mv.DownPriority();
            AddMapEvent(mv);

            if (m_State >= MapState.EVENT)
            {
                m_State = MapState.EVENT;
            }
        }

    }


    //-------------------------------------------------------
    // Create MapEvent to move the camera back to the player
    public void MoveCameraToPlayer(System.Action callback = null)
    {
		// Only queues the camera move while the map is FREE and the avatar stands on an object; at
		// other times it does nothing.
		if (m_playerAvatar.GetCurrentLocation() != null && m_State == MapState.FREE) {
			MoveCameraToObject(m_playerAvatar.GetCurrentLocation(), DefaultZoomToPercent(), null, 1.0f, 0.0f);
		}
    }

    public bool IsAlreadyOpenAttributeIslands()
    {
        MapPath path = GetPathByNumber(7);//this is the attribute path for sanctuary path selection
        if (path == null)
        {
            return false;
        }
        else
        {
            int progress = path.GetProgress();
            // Any progress above 0 on that path counts as open.
            if(progress > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
    
    //-------------------------------------------------------
    public void MovePlayerToNextLevel(MapPath usingPath, bool movePlayer = true, bool forceTouchNextObject = false, bool forceMove = false)
    {
		// Queues the events that follow new progress on usingPath: drawing the new path segment
		// and, for LEVEL targets, walking the avatar there. It also records the reached path and
		// progress for SetMapCover. Without new progress, first-time mode or forceMove, it only
		// hides the location marker once the path is complete.
		MapObject lastObj = GetCameraCenterObject(usingPath);

        m_openPath = -1;
        m_openProgress = -1;

        if (usingPath.HasNewProgress()) {		//Set the last quest cleared to open the map cover
			m_openPath = usingPath.GetPathNumber();
			m_openProgress = usingPath.GetProgress();
		}

		// The target is the object at the current progress, or the path's maximum-progress object
		// when that node is empty.
		if (usingPath.HasNewProgress() || m_FirstTime || forceMove)
        {
            int progress = usingPath.GetProgress();			
            MapObject newObj = usingPath.GetObjectAt(progress);
            if(newObj == null) {
                newObj = usingPath.GetObjectAt(usingPath.GetMaximumProgressInPath());
            }

			// Nothing is queued when the target matches the current camera object, unless
			// forceMove is set, and EVENT targets get no path drawing.
			if(forceMove || lastObj != newObj) {
				// First we need to draw paths
				if(newObj.GetType() != MapObject.MapObjectType.EVENT) {
		            MapEventDrawNewPaths ep = gameObject.AddComponent<MapEventDrawNewPaths>();
					ep.SetNewProgress(usingPath.GetPathNumber(),usingPath.GetProgress());
					ep.SetMaterial(m_pathCreator.GetAdvancementPathMaterial());
					AddMapEvent(ep);
					
					if(movePlayer && (newObj.GetType() == MapObject.MapObjectType.LEVEL)) {
						// The camera follows the avatar during the path draw and the walk.
						ep.SetCameraController(m_playerAvatar.GetGameObject());

						Debug.Log("MovePlayerToNextLevel - Adding MapEventMovePlayer event");
			            MapEventMovePlayer mp = gameObject.AddComponent<MapEventMovePlayer>();
			            AddMapEvent(mp);
						
			            mp.SetCameraController(m_playerAvatar.GetGameObject());
			            mp.SetPlayerAvatar(m_playerAvatar);
						
						List<MapObject> travelPath = new List<MapObject>();
						// The walk covers the unlock range after the old object up to the target,
						// e.g. unlocks 3 to 6 visit nodes 4, 5 and 6. Event nodes, view points and
						// blocked nodes are skipped, and an empty list falls back to the old
						// object so the avatar still has a destination.
						for(int i=lastObj.GetUnlockProgress()+1; i <= newObj.GetUnlockProgress(); ++i) {
							MapObject obj = usingPath.GetObjectAt(i);
							if(obj.GetType() != MapObject.MapObjectType.EVENT 
			                    && obj.GetType() != MapObject.MapObjectType.VIEW_POINT 
			                    && !obj.IsBlocked()) { //Ensure that event nodes do not get added to the travel path as this messes up everything
								travelPath.Add(obj);
							}
						}
						
						if(travelPath.Count == 0) {
							travelPath.Add(lastObj);
						}					
			            mp.SetTravelPath(travelPath);

                        if (m_mapType == MapType.WORLD)
                        {
                            TutorialManager.NeedOpenFriendinviteWorldMap = false;
                            // A friend-invite prompt is flagged when the avatar leaves a
                            // MapObjectLevel that is a path's first boss, the attribute islands
                            // are open and friend invites are available.
                            if (((object)lastObj).GetType() == typeof(MapObjectLevel)
                                && ((MapObjectLevel)lastObj).IsPathFirstBoss()
                                && IsAlreadyOpenAttributeIslands())// path only becomes open if your elements are selected
                            {
                                if (masterDataManager.Instance.isFriendInviteAvailable())
                                {
                                    TutorialManager.NeedOpenFriendinviteWorldMap = true;
                                }
                            }
                        }
                        // Saves the new position only when the avatar actually moves.
                        DataManager.SetLastPathAndProgress(usingPath.GetPathNumber(), usingPath.GetProgress());
					}
				}				
			}
			if(m_State >= MapState.EVENT) {
				m_State = MapState.EVENT;
			}
		}
        else if(m_CurrentLocationMarker != null && usingPath.GetProgress() >= usingPath.GetPathLength())
        {
            // Hides the marker once the path's progress reaches its length.
            m_CurrentLocationMarker.SetActive(false);
        }
	}

	//-------------------------------------------------------
	public bool isEditMode() {
		return m_editMode;
	}
	
	//-------------------------------------------------------
	public void SetEditMode(bool e) {
		m_editMode = e;
	}

    //-------------------------------------------------------
    public MapPath GetPathByNumber(int p)
    {
        // Returns null when paths are not loaded or the number is unknown.
        if (m_Paths != null && m_Paths.ContainsKey(p))
        {
            return m_Paths[p];
        }
        return null;
    }
	
    //-------------------------------------------------------
    public void StartEvent(int id) {
        // IDs of 0 or below are ignored. While the map is in LOAD, the start is retried after each
        // frame end until loading ends. An event that reports done is not started again.
        if(id <= 0) {
            return;
        }
        if (m_State == MapState.LOAD)
        {
            //Delay Start for a frame
            StartCoroutine(DelayStartEvent(id));
        }
        else
        {
            GameObject go = m_eventManager.GetEventByID(id);
            if (go != null)
            {
                MapEvent me = go.GetComponent<MapEvent>();
                if (me.isDone() != true)
                {
                    m_currentEvent = me;
                    if (m_State >= MapState.EVENT)
                    {
                        m_State = MapState.EVENT;
                    }
                }
            }
            else
            {
                Debug.Log("WorldMapEvent - not found in manager");
            }
        }
    }

    //-------------------------------------------------------
    protected IEnumerator DelayStartEvent(int id)
    {
        // Waits until the end of the frame, then retries through StartEvent, which may delay
        // again.
        yield return new WaitForEndOfFrame();
        StartEvent(id);
    }
    
    //-------------------------------------------------------
    public Camera GetMapCamera()
    {
        return m_MapCamera;
    }
    
    //-------------------------------------------------------
    public void AddMapEvent(MapEvent e , bool isUnique = false)
    {
        // Only one event of this type can be running at a time
        if (isUnique)
        {
            // A unique event is dropped, and its component destroyed, when an event of the same
            // runtime type is already queued; the event currently playing is not checked.
            for (int i =0 ; i < m_mapEvents.Count; ++i)
            {
                if (m_mapEvents[i].GetType() == e.GetType())
                {
                        if (e != null)
                        {
                            Destroy(e);
                        }
                    return;
                }
            }
        }
        
        // Inserts before the first event with a strictly larger SortPriority, so equal priorities
        // keep arrival order; e.g. priorities [0, 0, 5] plus a new 0 go to index 2.
        int insertIndex = -1;
        for (int i = 0  ; i < m_mapEvents.Count; i++)
        {
            if (e.SortPriority < m_mapEvents[i].SortPriority)
            {
                insertIndex = i;
                break;
            }
        }
        if (insertIndex < 0)
        {
            insertIndex = m_mapEvents.Count;
        }
        m_mapEvents.Insert(insertIndex, e);
    }
    
    //-------------------------------------------------------
    public MapEventFocusCamera MoveCameraToObject(MapObject mobj, float targetCameraSize, Action callback = null, float timer = 1.0f, float delay = 0.0f, GameObject positioner = null)
    {
        // Queues a camera move and zoom to targetCameraSize over timer seconds after delay. The
        // camera target is positioner if given, else the object's "Camera_Position" child, else
        // the object itself. The event is returned so the caller can adjust it.
        MapEventFocusCamera mv = gameObject.AddComponent<MapEventFocusCamera>();
        mv.SetCameraSize(targetCameraSize, m_MapCamera, timer, delay);
        mv.SetCallback(callback);
        
        if (mobj != null)
        {
            Debug.Log("Move Camera To Object -> "+mobj.GetGameObject().name+"  target size: "+targetCameraSize);
            if (positioner != null)
            {
                mv.SetCameraController(positioner);
            }
            else if(mobj.GetGameObject() != null)
            {
                var cameraPosition = mobj.GetGameObject().transform.FindChild("Camera_Position");
                if (cameraPosition != null)
                {
                    mv.SetCameraController(cameraPosition.gameObject);
                }
                else
                {
                    mv.SetCameraController(mobj.GetGameObject());
                }
            }
        }
        AddMapEvent(mv);
        
        if (m_State >= MapState.EVENT)
        {
            m_State = MapState.EVENT;
        }
        
        return mv;
    }
    
    //-------------------------------------------------------
    public void MoveGameObjectToPosition(GameObject gObj, Vector3 targetLocation, float tweenTime, Action callback)
    {
        // Tweens gObj to targetLocation while the camera follows it, then calls callback.
        MapEventGameObjectToPosition mgop = gameObject.AddComponent<MapEventGameObjectToPosition>();
        mgop.SetTarget(gObj.transform, targetLocation, tweenTime);
        mgop.SetCallback(callback);
        mgop.SetCameraController(gObj);
        AddMapEvent(mgop);
        
        if (m_State >= MapState.EVENT)
        {
            m_State = MapState.EVENT;
        }
    }
    
    //-------------------------------------------------------
    // Made the offset optional for the focus on event
    public void FocusCameraOnObject(GameObject gobj, Vector3 offset = default(Vector3))
    {
        // Jumps with no smoothing: the target's world position plus m_cameraOffset, then offset
        // applied in local space.
        m_CameraObject.transform.position = gobj.transform.position + m_cameraOffset;
        m_CameraObject.transform.localPosition += offset;
    }
    
    //-------------------------------------------------------
    public float GetCameraZoomOutPercentage()
    {
        // Maps the current size onto 0–1 between the zoom limits, e.g. min 0.5, max 1.5 and size
        // 1.0 give 0.5.
        return ((m_MapCamera.orthographicSize - m_MinZoom) / (m_MaxZoom - m_MinZoom));
    }
    
    //-------------------------------------------------------
    protected void SmoothDampCamera(Vector3 dest, float speed)
    {
        // Damps x and y toward the destination with a 0.4-second smooth time, then puts back the z
        // offset from m_cameraOffset.
        Vector3 temp = m_CameraObject.transform.position;
        temp.z = 0.0f;
        dest.z = 0.0f;
        
        m_CameraObject.transform.position = Vector3.SmoothDamp( temp, dest,ref m_cameraVelocity, 0.4f);
        m_CameraObject.transform.position = m_CameraObject.transform.position + m_cameraOffset;
    }
    
    //-------------------------------------------------------
    protected void Update()
    {
        // Far mode is checked every frame before the state machine runs.
        CheckCameraDistance();

        m_touchEnabled = false;
		MapState state = m_State;
		// While another GUI has focus, an EVENT frame is handled as FREE, though m_State stays
		// EVENT, so the event queue pauses until focus returns.
		if(m_State == MapState.EVENT && WorldMapStaticInterface.IsOtherGUIFocus()) {
			state = MapState.FREE;
		}

        switch (state)
        {
            case MapState.LOAD:
                // This delays the load until after the visibility information has loaded
                if (m_visibilityLoaded)
                {
                    // Leaves LOAD once LoadMap has set m_visibilityLoaded, clamping the camera
                    // first.
                    LimitCameraMovement();
                    m_State = MapState.WAIT_FOR_SCREEN;
                }
                break;
            case MapState.WAIT_FOR_SCREEN:
                	UIUtil.changeFrameRate(UIUtil.eFrameRateType.MEDIUM, UIUtil.eFrameRateType.SUPER_LOW);
               
                // After the screen change ends, the map animation plays, and the state becomes
                // EVENT if any event is waiting and FREE otherwise.
                if (m_screenChangeComplete)
                {
                    if (m_MapAnimations != null)
                    {
                        m_MapAnimations.Play();
                    }

                    if (m_currentMapEvent != null || m_mapEvents.Count > 0 || m_currentEvent != null)
                    {
                        m_State = MapState.EVENT;
                    }
                    else
                    {
                        m_State = MapState.FREE;
                    }
                }
                break;
            case MapState.EVENT:
                	UIUtil.changeFrameRate(UIUtil.eFrameRateType.MEDIUM, UIUtil.eFrameRateType.SUPER_LOW);

                //Clear any map touch events:
                m_TouchEvent = false;
                m_TouchHeld = false;
                m_touchUpPosition = Vector2.zero; //could be user wants to touch, but control is stolen - reset
                
                // Check to see if an event is currently happening
                if(!UIManager.NextScreen().Equals(string.Empty))
                    break;

                // Takes the head of the queue and loads it before removing it from the list.
                if (m_currentMapEvent == null && m_mapEvents.Count > 0)
                {
                    m_currentMapEvent = m_mapEvents[0];
                    
                    m_currentMapEvent.Load(this);
                    
                    m_mapEvents.Remove(m_currentMapEvent);
                    
                    // Jump straight to location
                    if (m_currentMapEvent.GetCameraController() != null)
                    {
                        
                    }
                }
                
                // StartEvent and OnUpdate are called every frame while the event plays.
                if (m_currentMapEvent != null)
                {
                    m_currentMapEvent.StartEvent();
                    m_currentMapEvent.OnUpdate();
                    
                    if (m_currentMapEvent.GetCameraController() != null)
                    {
                        if (m_currentMapEvent.UseCameraSmoothing)
                        {
                            SmoothDampCamera(m_currentMapEvent.GetCameraController().transform.position, 0.4f);
                        }
                        else
                        {
                            FocusCameraOnObject(m_currentMapEvent.GetCameraController());
                        }

                        var temp = m_currentMapEvent.GetCameraController().transform;
                        SmoothDampCamera(temp.position, 0.4f);
                        
                        //for zoom
                        if (temp.localPosition.z > 0)
                        {
                            // A controller with positive local z also sets the zoom as a multiple
                            // of m_MinZoom, e.g. z 1.5 with m_MinZoom 0.5 gives size 0.75.
                            m_MapCamera.orthographicSize = m_MinZoom * temp.localPosition.z;
                        }
                    }

                    // A finished event is kept until the camera is within 0.005 units of its
                    // controller on x and y, then the camera snaps there and the event finishes.
                    if (m_currentMapEvent.isDone())
                    {
                        // check if the camera focused correctly
                        if (m_currentMapEvent.GetCameraController() != null)
                        {
                            m_workingVectorV2.Set (m_CameraObject.transform.position.x, m_CameraObject.transform.position.y);
                            m_workingVectorV2Dest.Set (m_currentMapEvent.GetCameraController().transform.position.x, m_currentMapEvent.GetCameraController().transform.position.y);

                            if (Vector2.Distance (m_workingVectorV2, m_workingVectorV2Dest) > 0.005f)
                            {
                                //if not wait until the delta is small
                                break;
                            }
                            else
                            {
                                FocusCameraOnObject(m_currentMapEvent.GetCameraController());
                            }                        
                        }
                        m_currentMapEvent.OnFinish(this);
                        // Map events are components on this GameObject, so finishing destroys the
                        // component.
                        Destroy(m_currentMapEvent);
                        m_currentMapEvent = null;
                    }
                }
                else
                {
                    //Non map-based events
                    if (m_currentEvent != null)
                    {
                        // Events from the event manager play only when no queued map event is
                        // active.
                        m_currentEvent.StartEvent();
                        m_currentEvent.OnUpdate();
                        
                        if (m_currentEvent.GetCameraController() != null)
                        {
                            if (m_currentEvent.UseCameraSmoothing)
                            {
                                SmoothDampCamera(m_currentEvent.GetCameraController().transform.position, 0.4f);
                            }
                            else
                            {
                                FocusCameraOnObject(m_currentEvent.GetCameraController());
                            }

                            var temp = m_currentEvent.GetCameraController().transform;
                            SmoothDampCamera(temp.position, 0.4f);
                            
                            //for zoom
                            if (temp.localPosition.z > 0)
                            {
                                m_MapCamera.orthographicSize = m_MinZoom * temp.localPosition.z;
                            }

                        }
                        
                    }
                    
                    
                    // A finished event is finished and cleared but not destroyed; one frame later,
                    // with no event left, the map lowers the frame rate and becomes FREE.
                    if (m_currentEvent == null || (m_currentEvent != null && m_currentEvent.isDone()))
                    {
                        if (m_currentEvent != null)
                        {
                            m_currentEvent.OnFinish(this);
                            m_currentEvent = null;
                        }
                        else
                        {
                            m_currentEvent = null;

                            	UIUtil.changeFrameRate(UIUtil.eFrameRateType.LOW,UIUtil.eFrameRateType.SUPER_LOW);

                            m_State = MapState.FREE;
                            return;
                        }
                    }
                }
                break;
            case MapState.FREE:
                // Touches and fling work only while no other GUI has focus; otherwise only the
                // frame rate is lowered.
                if (!WorldMapStaticInterface.IsOtherGUIFocus())
                {
					m_touchEnabled = true;
                    if (m_AccelFlg)
                    {
                        CameraPosAccel(); //Accel
                    }

                    LimitCameraMovement();
					UpdateMapObjects();
				}
                else
                {
                    	UIUtil.changeFrameRate(UIUtil.eFrameRateType.LOW, UIUtil.eFrameRateType.SUPER_LOW);
                }

                //Clear any map touch events (should have been consumed):
                m_TouchEvent = false;
                m_TouchHeld = false;
                break;
            case MapState.OBJECT_CONTROL:
            		// Object control runs object updates and touch checks but leaves the camera
            		// alone: no fling and no clamping.
            		UIUtil.changeFrameRate(UIUtil.eFrameRateType.MEDIUM, UIUtil.eFrameRateType.SUPER_LOW);

                if (!WorldMapStaticInterface.IsOtherGUIFocus())
				{
					
					UpdateMapObjects();
				}
				
				//Clear any map touch events (should have been consumed):
                m_TouchEvent = false;
                m_TouchHeld = false;
                break;
        }
    }
    
    //-------------------------------------------------------
    protected void CheckCameraDistance()
    {
        // Swaps the near and far panel sets around 95% of the maximum zoom; far mode applies only
        // in FREE and never on the tutorial island.
        if (m_isTutorialIsland)
        {
            return;
        }

        // Enters far mode, e.g. at size 2.85 or more when m_MaxZoom is 3.
        if (m_farMode == false && m_State == MapState.FREE && m_MapCamera.orthographicSize >= m_MaxZoom * FAR_MODE)
        {
            m_farMode = true;
            if (m_nguiPanel != null && m_nguiPanel.Length > 0)
            {
                foreach (GameObject p in m_nguiPanel)
                {
                    p.SetActive(false);
                }
            }
            if (m_nguiFarPanel != null && m_nguiFarPanel.Length > 0)
            {
                foreach (GameObject p in m_nguiFarPanel)
                {
                    p.SetActive(true);
                }
            }
        }
        else if (m_farMode)
        {
            // Leaves far mode when the map is no longer FREE or the camera zooms below the
            // threshold.
            if (m_State != MapState.FREE || m_MapCamera.orthographicSize < m_MaxZoom * FAR_MODE)
            {
                m_farMode = false;
                if (m_nguiPanel != null && m_nguiPanel.Length > 0)
                {
                    foreach (GameObject p in m_nguiPanel)
                    {
                        p.SetActive(true);
                    }
                }
                if (m_nguiFarPanel != null && m_nguiFarPanel.Length > 0)
                {
                    foreach (GameObject p in m_nguiFarPanel)
                    {
                        p.SetActive(false);
                    }
                }
            }
        }
    }
    
    //-------------------------------------------------------
    protected void DrawTapBox()
    {
    }


    protected Vector3 m_accelVector;
    //-------------------------------------------------------
    protected void CameraPosAccel()
    {
        // Moves the camera by the fling direction times CameraAccel, then multiplies CameraAccel
        // by 0.8. Starting at 15, the steps are 15, 12, 9.6 and so on. The fling stops once the
        // speed falls below 1.5, after 11 moves.
        if (m_LockPlayerMapControl)
        {
            return;
        }

        m_CameraObject.transform.localPosition -= m_accelVector * CameraAccel;

        // Reduce Accel Velocity parameter

        CameraAccel *= NuruNuruCoefficient;

        if (CameraAccel < NuruNuruMinSpeed)
        {
            CameraAccel = 0;
            m_accelVector = Vector3.zero;
            m_AccelFlg = false;
        }
    }
    
    //-------------------------------------------------------
    public void SetMapFree()
    {
        m_State = MapState.FREE;
    }
    
    //-------------------------------------------------------
    public void SetEventIfExists()
    {
        // Enters EVENT only when a map event is queued or playing; m_currentEvent alone does not
        // count.
        if (m_currentMapEvent != null || m_mapEvents.Count > 0)
        {
            m_State = MapState.EVENT;
        }
    }
    
    //-------------------------------------------------------
    public void ForceMapControl(bool control)
    {
        // Unlike SetMapObjectControl, taking control works from any state; giving it back only
        // applies from OBJECT_CONTROL.
        if (control)
        {
            m_State = MapState.OBJECT_CONTROL;
        }
        else if(!control && m_State == MapState.OBJECT_CONTROL)
        {
				UIUtil.changeFrameRate(UIUtil.eFrameRateType.LOW,UIUtil.eFrameRateType.SUPER_LOW);
            m_State = MapState.FREE;
        }
    }
    
    //-------------------------------------------------------
    public void SetMapObjectControl(bool control)
    {
		// Switches between FREE and OBJECT_CONTROL only; calls in other states change nothing.
		if(control && m_State == MapState.FREE)
		{
			m_State = MapState.OBJECT_CONTROL;
		}
		else if(!control && m_State == MapState.OBJECT_CONTROL)
		{
				UIUtil.changeFrameRate(UIUtil.eFrameRateType.LOW,UIUtil.eFrameRateType.SUPER_LOW);
			m_State = MapState.FREE;
		}
    }
    
    //-------------------------------------------------------
    public void SetMapObjectControlToggleEvent(bool control)
    {
		// Switches between EVENT and OBJECT_CONTROL, so an event can hand control to an object and
		// take it back.
		if(control && m_State == MapState.EVENT)
		{
			m_State = MapState.OBJECT_CONTROL;
		}
		else if(!control && m_State == MapState.OBJECT_CONTROL)
		{
			m_State = MapState.EVENT;
		}
    }
    
    //-------------------------------------------------------
    protected void UpdateMapObjects()
    {
        // Updates every on-screen updatable object of each path. While touch is enabled, each
        // object first gets the pending tap or long touch. The first object that consumes it turns
        // touch off for the rest of this frame, so at most one object reacts.
        foreach (KeyValuePair<int, MapPath> path in m_Paths)
        {
			List<MapObject> pathObjects = path.Value.GetUpdatableList();
			if(pathObjects != null) {
				for(int i = 0; i < pathObjects.Count; i++) {
					if(pathObjects[i] != null && pathObjects[i].IsOnScreen()) {
	                    if (m_touchEnabled)
	                    {
	                        if (m_TouchEvent)
	                        {                        
	                            bool used = pathObjects[i].CheckTouch(m_touchUpPosition);
	                            if (used == true)
	                            {
	                                m_touchEnabled = false;
	                            }
	                        }
	                        else if(m_TouchHeld)
	                        {
	                            bool held = pathObjects[i].CheckLongTouch(m_touchUpPosition);
	                            if (held == true)
	                            {
	                                m_touchEnabled = false;
	                            }
	                        }
	                    }
						pathObjects[i].UpdateObject();
					}
				}
			}
        }
    }
    //-------------------------------------------------------
    public List<MapObject> GetAllObjectsByID(int id, MapObject.MapObjectType type)
    {
        // Returns null, not an empty list, when no object on any path matches both the ID and the
        // type.
        List<MapObject> list = null;
        
        //check in our main paths
        foreach (KeyValuePair<int, MapPath> path in m_Paths)
        {
            List<MapObject> objList = path.Value.GetObjectList();

            foreach (MapObject obj in objList)
            {
                if (obj.GetID() == id && obj.GetType() == type)
                {
                    if (list == null)
                    {
                        list = new List<MapObject>();
                    }

                    list.Add(obj);
                }
            }
        }

        return list;
    }
    
    //-------------------------------------------------------
    public void AdvancePathProgress(int pathNumber, bool redrawPaths = false, bool movePlayer = true)
    {
		// Advances a path. Paths branching from it at its current progress advance first, because
		// that check must use the progress before the parent moves. For example, a branch from
		// path 2 at progress 4 advances only while path 2 is still at 4.
		if(m_Paths == null)
			return;
			
        MapPath path = GetPathByNumber(pathNumber);
        
        foreach (KeyValuePair<int, MapPath> p in m_Paths)
        {
            if (p.Value.GetBranchFromPath() == pathNumber && path.GetProgress() == p.Value.GetBranchFromProgress())
            {
                p.Value.AdvanceProgress();
            }
        }
        
        path.AdvanceProgress();
		// Outside LOAD and when asked, the redraw and move run after the frame ends; the avatar
		// only walks when the new progress lands on a LEVEL.
		if(m_State != MapState.LOAD && redrawPaths) {
	        MapObject mObj = path.GetObjectAt(path.GetProgress());
	        if(mObj==null || mObj.GetType() != MapObject.MapObjectType.LEVEL) {
	            movePlayer = false;
	        }
	        StartCoroutine(_UpdatePathAndPlayer(path, movePlayer));
		}		
    }
    
    //-------------------------------------------------------
    protected IEnumerator _UpdatePathAndPlayer(MapPath path, bool movePlayer)
    {
        yield return new WaitForEndOfFrame();

        Debug.Log("**** Update Path and player");
        // Several advances in one frame produce a single move and redraw.
        if (Time.frameCount > m_lastMovedFrame)
        {
            m_lastMovedFrame = Time.frameCount;
            MovePlayerToNextLevel(path, movePlayer);
            RedrawPaths();
        }
    }

    //-------------------------------------------------------
    public bool IsLoaded()
    {
        // True once Update has left the LOAD state.
        return (!(m_State == MapState.LOAD));
    }

    //-------------------------------------------------------
    public Transform GetObjectParent()
    {
        return m_ObjectParent;
    }

    //-------------------------------------------------------
    public WorldMap.MapState CurrentMapState
    {
        get
        {
            return m_State;
        }
    }
    
    //-------------------------------------------------------
    public Vector3 GetCameraDirectionEulerAngles()
    {
        // Returns a z rotation that points from a fixed viewport spot toward the avatar's object,
        // measured from up and reported from 0 to 360 degrees; with no avatar it returns 0.
        float angle = 0;
        if (m_playerAvatar != null)
        {

            // The spot's y is 0.43125 times width over height, capped at 0.2875, e.g. a 9:16
            // portrait screen gives 0.2426.
            float percent = 0.43125f * ((float)UIUtil.ScreenWidth / (float)UIUtil.ScreenHeight);

            percent = Mathf.Clamp(percent, 0.0f, 0.2875f);

            //point to screen conversion
            Vector3 targetCenter = m_MapCamera.ViewportToWorldPoint(new Vector3(0.9125f, percent, m_MapCamera.nearClipPlane));
            m_workingVectorV2.Set(targetCenter.x,targetCenter.y);

            //get player avatar position vector2 relative to the camera
            Vector3 pp = m_playerAvatar.GetCurrentLocation().GetGameObject().transform.position;
            m_cameraCenter.Set(pp.x, pp.y);

            //get the difference between these two and normalize
            m_workingVectorV2 = m_cameraCenter - m_workingVectorV2;
            m_workingVectorV2.Normalize();
            
            angle = Vector2.Angle(m_workingVectorV2, Vector2.up);
            // The cross product's z equals the direction's x, so targets to the right use 360
            // minus the angle, e.g. a target straight right gives 270.
            Vector3 direction = Vector3.Cross(m_workingVectorV2, Vector2.up);
            
            if (direction.z > 0)
            {
                angle = 360 - angle;
            }
        }
        return new Vector3(0, 0, angle);
    }

    public bool IsTouching()
    {
        // True between an accepted touch start and the matching touch up, a pinch or ResetTouch.
        return m_TouchStarted;
    }

    public void ResetTouch()
    {
        m_TouchStarted = false;
    }

	/// <summary>
	/// Removes the first entry with the same ID as _obj and logs when none matches; null is
	/// ignored.
	/// </summary>
	public void RemoveMissionIconObjectsList(MapObject _obj){
		if(_obj == null){
			return;
		}
		
		for(int i = 0;i < m_missionObjects.Count;i++){
			if(m_missionObjects[i].GetID() == _obj.GetID()){
				m_missionObjects.Remove(m_missionObjects[i]);
				return;
			}
		}
		Debug.Log("RemoveMissionIconObjectsList 削除対象が見つかりませんでした　ID:"+_obj.GetID());
	}
	/// <summary>
	/// Skips objects whose ID is already listed, so each ID appears once.
	/// </summary>
	public void AddMissionIconObjectsList(MapObject _obj){
		if(_obj == null){
			return;
		}
		
		for(int i = 0;i < m_missionObjects.Count;i++){
			if(m_missionObjects[i].GetID() == _obj.GetID()){
				Debug.Log("missionobjects list すでにリストに入っているため、入れない　ID:"+_obj.GetID());
				return;
			}
		}
		m_missionObjects.Add(_obj);
	}

	public void ClearAllMissionIconObjects()
	{
		// Each pass removes the icon of the first non-null entry, then restarts from the top; it
		// ends when a pass finds no non-null entry.
		for (int i = 0; i < m_missionObjects.Count; i++)
		{
			if (m_missionObjects[i] != null)
			{
				m_missionObjects[i].RemoveMissionIcon(true);
				ClearAllMissionIconObjects();
				break;
			}
		}
	}

    #region Touch


    protected void On_TouchStart(Gesture gesture)
    {
        // Starts a drag only while touch is enabled, which Update sets in FREE, with a single
        // finger, outside UI blocking colliders and while no other GUI has focus; any running
        // fling stops.
        if (WorldMapStaticInterface.IsOtherGUIFocus())
        {
            return;
        }

        if (m_touchEnabled == false || gesture.touchCount > 1)
            return;
        
        if (IsInUIArea(gesture.position)) return;

        UIUtil.changeFrameRate(UIUtil.eFrameRateType.MEDIUM, UIUtil.eFrameRateType.SUPER_LOW);
        m_lastPosition = gesture.position;
        m_accelVector = Vector3.zero;
        m_AccelFlg = false;
        m_TouchStarted = true;
    }

    protected void On_TouchDown(Gesture gesture)
    {
        if (WorldMapStaticInterface.IsOtherGUIFocus())
        {
            m_TouchStarted = false;
            return;
        }
        if (m_TouchStarted == false)
        {
            m_TouchStarted = false;
            return;
        }
        if (gesture.touchCount > 1)
        {
            m_TouchStarted = false;
            return;
        }
        // Pans by the finger's movement since the last sample scaled by the orthographic size,
        // e.g. 10 pixels at size 0.5 move the camera 5 units.
        Vector2 delta = gesture.position - m_lastPosition;
        m_lastPosition = gesture.position;
        m_workingVector.Set(delta.x, delta.y, 0);

        if (!m_LockPlayerMapControl)
        {
            m_CameraObject.transform.localPosition -= m_workingVector * m_MapCamera.orthographicSize; //Camera
        }

        // Fling speed is half of this sample's movement; the direction is a running average of
        // normalized deltas.
        CameraAccel = delta.magnitude * 0.5f; //Accel
        Vector3 temp = Vector3.zero;
        temp.Set(delta.x, delta.y, 0);
        m_accelVector = (m_accelVector + temp.normalized) * 0.5f;
        LimitCameraMovement();

        // A press that has moved no more than 2% of screen height, scaled by the size, counts as
        // held. For example, at height 1000 and size 0.5 that allows up to 40 pixels, and the
        // long-touch point is updated.
        bool isDistanceSignificant = (((gesture.startPosition - gesture.position).magnitude) * m_MapCamera.orthographicSize > UIUtil.ScreenHeight * 0.02f);
        
        if (isDistanceSignificant == false)
        {
            m_workingVector = m_MapCamera.ScreenToWorldPoint(gesture.position);
            m_touchUpPosition.Set(m_workingVector.x, m_workingVector.y);
            m_TouchHeld = true;
        }

    }

    protected void On_TouchUp(Gesture gesture)
    {
        if (WorldMapStaticInterface.IsOtherGUIFocus())
        {
            m_TouchStarted = false;
            return;
        }

        if (m_TouchStarted == false)
        {
            m_TouchStarted = false;
            return;
        }

        m_TouchStarted = false;
        m_TouchHeld = false;

        if (gesture.touchCount > 1)
            return;
     

        // The world position of the release becomes the tap point checked by UpdateMapObjects.
        m_workingVector = m_MapCamera.ScreenToWorldPoint(gesture.position);
        m_touchUpPosition.Set(m_workingVector.x, m_workingVector.y);

        Vector2 deltaPos = gesture.position - m_lastPosition;

        Vector3 temp = Vector3.zero;
        temp.Set(deltaPos.x, deltaPos.y, 0);
        m_accelVector = (m_accelVector + temp.normalized) * 0.5f;
        m_accelVector = m_accelVector.normalized;

        // Caps the fling at 40, e.g. a last delta of 100 pixels gives 50 capped to 40.
        CameraAccel = CameraAccel > NuruNuruMaxSpeed ? NuruNuruMaxSpeed : CameraAccel;
        m_AccelFlg = true;

        //control only buttons when it is panned
        bool isDistanceSignificant = (gesture.startPosition - gesture.position).magnitude > UIUtil.ScreenHeight*0.02f;
      
        // A release within 2% of screen height of the start point, e.g. 20 pixels at height 1000,
        // counts as a tap and cancels the fling.
        if (isDistanceSignificant == false)
        {
            m_TouchEvent = true;
            //kill any residual movement
            m_accelVector = Vector3.zero;
            m_AccelFlg = false;
        }

        	UIUtil.changeFrameRate(UIUtil.eFrameRateType.LOW,UIUtil.eFrameRateType.SUPER_LOW);

        //Always clear the touch position
        m_TapPosition = Vector3.zero;
    }

    protected void On_PinchIn(Gesture gesture)
    {
        if (m_touchEnabled == false)
            return;

        m_TouchStarted = false;
        // Pinching cancels any drag in progress; PINCH_SPEED turns pinch distance into size
        // change, e.g. 100 gives 0.3.
        Zoom(-gesture.deltaPinch * PINCH_SPEED, null);
    }

    protected void On_PinchOut(Gesture gesture)
    {
        if (m_touchEnabled == false)
            return;

        m_TouchStarted = false;
        Zoom(gesture.deltaPinch * PINCH_SPEED, null);
    }

    protected void On_PinchEnd(Gesture gesture)
    {
        if (m_touchEnabled == false)
        {
            return;
        }
    }

    protected void Zoom(float delta, Gesture gesture = null)
    {
        if (m_LockPlayerMapControl)
        {
            return;
        }

        if (m_touchEnabled == false)
            return;

        // Subtracting delta shrinks the orthographic size for pinch-out, which zooms in, then
        // clamps zoom and position in that order.
        m_MapCamera.orthographicSize -= delta;
        LimitCameraZoom();
        LimitCameraMovement();
    }

    protected void LimitCameraZoom()
    {
        // Keeps the orthographic size within m_MinZoom and m_MaxZoom.
        if (m_MapCamera.orthographicSize > m_MaxZoom)
        {
            m_MapCamera.orthographicSize = m_MaxZoom;
        }
        else if (m_MapCamera.orthographicSize < m_MinZoom)
        {
            m_MapCamera.orthographicSize = m_MinZoom;
        }
    }

    protected void LimitCameraMovement()
    {
		// Clamps the camera's local x and y to ranges that shrink as the view grows. With
		// ScreenWidth 768 and size 1, x stays in -2048 + 384 + 1 = -1663 to 6144 - 384 - 1 = 5759.
		float minVal =  -MAP_SIZE / 3 + UIUtil.ScreenWidth * m_MapCamera.orthographicSize * 0.5f;
        float maxVal = MAP_SIZE - UIUtil.ScreenWidth * m_MapCamera.orthographicSize * 0.5f;

        minVal += MAP_HORIZONTAL_CLAMP;
        maxVal -= MAP_HORIZONTAL_CLAMP;

        // When zoomed out so far that the range inverts, the minimum drops to the maximum and the
        // axis is pinned.
        if (minVal > maxVal)
        {
            minVal = maxVal;
        }

        if (m_CameraObject.transform.localPosition.x < minVal)
        {
            Vector3 temp = m_CameraObject.transform.localPosition;
            temp.x = minVal;
            m_CameraObject.transform.localPosition = temp;
        }

        if (m_CameraObject.transform.localPosition.x > maxVal)
        {
            Vector3 temp = m_CameraObject.transform.localPosition;
            temp.x = maxVal;
            m_CameraObject.transform.localPosition = temp;
        }
		int mapSize = MAP_SIZE;
		// The vertical lower bound starts at -1024 - 1024 = -2048; with ScreenHeight 1024 and size
		// 1, y stays in -1535 to 5631.
		minVal =  -(mapSize/6) - mapSize/6 + UIUtil.ScreenHeight * m_MapCamera.orthographicSize * 0.5f;
        maxVal = mapSize - UIUtil.ScreenHeight * m_MapCamera.orthographicSize * 0.5f;

        minVal += MAP_VERTICAL_CLAMP;
        maxVal -= MAP_VERTICAL_CLAMP;

        if (minVal > maxVal)
        {
            minVal = maxVal;
        }


        if (m_CameraObject.transform.localPosition.y < minVal)
        {
            Vector3 temp = m_CameraObject.transform.localPosition;
            temp.y = minVal;
            m_CameraObject.transform.localPosition = temp;
        }

        if (m_CameraObject.transform.localPosition.y > maxVal)
        {
            Vector3 temp = m_CameraObject.transform.localPosition;
            temp.y = maxVal;
            m_CameraObject.transform.localPosition = temp;
        }
    }
	
    protected void OnEnable()
    {
        Debug.LogWarning("WorldMap::OnEnable()");
        // Subscribes the touch and pinch handlers to EasyTouch while the map is enabled; OnDisable
        // removes them.
        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_TouchDown += On_TouchDown;
        EasyTouch.On_TouchUp += On_TouchUp;
        EasyTouch.On_PinchIn += On_PinchIn;
        EasyTouch.On_PinchOut += On_PinchOut;
        EasyTouch.On_PinchEnd += On_PinchEnd;
    }
    protected void OnDisable()
    {
        Debug.LogWarning("WorldMap::OnDisable()");
        EasyTouch.On_TouchStart -= On_TouchStart;
        EasyTouch.On_TouchDown -= On_TouchDown;
        EasyTouch.On_TouchUp -= On_TouchUp;
        EasyTouch.On_PinchIn -= On_PinchIn;
        EasyTouch.On_PinchOut -= On_PinchOut;
        EasyTouch.On_PinchEnd -= On_PinchEnd;
    }
    protected void OnDestroy()
    {
        Debug.LogWarning("WorldMap::OnDestroy()");
        // Unsubscribes again so a destroyed map receives no gestures, clears the object lists and
        // destroys the animation object.
        EasyTouch.On_TouchStart -= On_TouchStart;
        EasyTouch.On_TouchDown -= On_TouchDown;
        EasyTouch.On_TouchUp -= On_TouchUp;
        EasyTouch.On_PinchIn -= On_PinchIn;
        EasyTouch.On_PinchOut -= On_PinchOut;
        EasyTouch.On_PinchEnd -= On_PinchEnd;
        if (m_mapEvents != null)
        {
            m_mapEvents.Clear();
        }
        if (m_adventMapObjects != null)
        {
            m_adventMapObjects.Clear();
        }
        if (m_refreshableObjects != null)
        {
            m_refreshableObjects.Clear();
        }
	    if(_animationsPrefab != null) {
	        GameObject.Destroy(_animationsPrefab);
	        _animationsPrefab = null;
	    }
    }

    #endregion
    #region MEM_LOG
    public void SetMapCover()
    {
        // Shows covers whose path progress has reached their opening progress, and hides covers
        // for unknown paths or unreached progress. The cover for the path and progress just
        // recorded by MovePlayerToNextLevel is held inactive. The record is then reset to -1.
        if (m_mapCoverList == null || m_mapCoverList.Count <= 0)
        {
            return;
        }

        foreach (var m_mapCover in m_mapCoverList)
        {
            if (!m_Paths.ContainsKey(m_mapCover.OpenPath))
            {
                UIUtil.SetActive(m_mapCover, false);
                continue;
            }
            var mPath = m_Paths[m_mapCover.OpenPath];
            if(m_mapCover.OpenProgress <= mPath.GetProgress()) 
            {
                if(m_openPath != m_mapCover.OpenPath || m_openProgress != m_mapCover.OpenProgress)
                {
                    m_mapCover.SetupActive(true);
                }
                else
                {
                    m_mapCover.SetupActive(false);
                }
            }
            else
            {
                m_mapCover.SetupActive(false);
            }
        }
        m_openPath = -1;
        m_openProgress = -1;
    }

    /// <summary>
    /// Activates the covers matching path and progress; a cover already active in the hierarchy
    /// fades out, any other is set up active.
    /// </summary>
    public void FadeTargetMapCover(int path, int progress)
    {
        if (m_mapCoverList == null || m_mapCoverList.Count <= 0)
        {
            return;
        }

        foreach (var m_mapCover in m_mapCoverList)
        {
            if (m_mapCover.OpenPath == path && m_mapCover.OpenProgress == progress)
            {
                UIUtil.SetActive(m_mapCover, true);
                if (m_mapCover.gameObject.activeInHierarchy)
                {
                    m_mapCover.SetFadeOut();
                }
                else
                {
                    m_mapCover.SetupActive(true);
                }
            }
        }
    }

    public Vector2 GetLastTouchPosition()
    {
        // Converts the last touch sample from screen to world space and returns it in a reused
        // vector.
        m_workingVector = m_MapCamera.ScreenToWorldPoint(m_lastPosition);
        lastVector2.Set(m_workingVector.x, m_workingVector.y);
        return lastVector2;
    }

    /// <summary>
    /// UI Blocking
    /// </summary>
    public void AddUIMapCollider(BoxCollider box)
    {
        // Ignores null and duplicate colliders.
        if (box != null && !m_UIBlockColliders.Contains(box))
        {
            m_UIBlockColliders.Add(box);
        }
    }

    protected bool IsInUIArea(Vector3 position)
    {
        // Projects each collider's bounds through the UI camera and tests the point against that
        // screen rectangle, with edges excluded; destroyed colliders are skipped.
        Camera c = UIManager.Camera;
        for (int index = 0; index < m_UIBlockColliders.Count; index++)
        {
            BoxCollider thisCollider = m_UIBlockColliders[index];
            if (thisCollider == null) continue;

            Vector3 WorldMax = c.WorldToScreenPoint(thisCollider.bounds.max);
            Vector3 WorldMin = c.WorldToScreenPoint(thisCollider.bounds.min);

            float maxY = WorldMax.y;
            float minY = WorldMin.y;
            float maxX = WorldMax.x;
            float minX = WorldMin.x;

            if (maxY > position.y &&
                minY < position.y &&
                maxX > position.x &&
                minX < position.x) return true;
        }

        return false;
    }
    #endregion
}
