/*
 * Runs a world map tutorial as a MapEvent. StartEvent either finishes at once, when path 7 already
 * has progress, or enters PLAYING, and OnUpdate then handles one BridgeState case per frame. The
 * sequence moves the camera to the first object of path 45 and may show an arena tutorial with a
 * pointing hand. It then zooms out, force-touches the objects of the tagged bridge action,
 * advances the main path and plays the main event animation. Last, it shows a world tutorial board
 * and, after a tap, zooms back to the avatar and moves the player on path 4. Camera callbacks and
 * overlay taps write m_bridgeState directly, so several states only idle or poll.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapEventTutorialBridges : MapEvent {
    enum BridgeState
    {
        START_MOVE_TO_PVP,
        WAIT_MOVE_TO_PVP,

        SHOW_PVP_TUTO,
        WAITING_PVP_TUTO,

        START_ZOOM_OUT,
        LEVEL_UP_WELL,
        WAIT_FOR_WELL,
        WAIT_FOR_CLOUDS,

        SHOW_WORLD,
        GET_MANA_WELL,
        FINISHED,
    }
    
    private const float DRAW_SPEED = 1.5f;
    
    /// <summary>
    /// Seconds counted in the timed states START_ZOOM_OUT and WAIT_FOR_CLOUDS. It is reset to zero
    /// when a playing run starts and each time a one-second wait passes.
    /// </summary>
    private float m_timer;
    
    /// <summary>
    /// First object of path 45, cached by StartEvent; WellFinished zooms the camera out to it.
    /// </summary>
    private MapObject m_pvpArena;
    
    private TutorialOverlayManager TOM;
    private WorldMap m_map;
    /// <summary>
    /// The serialized start value only matters until StartEvent, because a playing run always
    /// resets it to START_MOVE_TO_PVP.
    /// </summary>
    [SerializeField] BridgeState m_bridgeState = BridgeState.START_ZOOM_OUT;

    public override void OnFinish(WorldMap world)
    {
		
        Debug.Log("MapEventTutorial Bridges - OnFinish");
		WorldMapDataManager.Instance.SaveDataInBackground();
    }
    
    /// <summary>
    /// A missing path 7 counts as not open; otherwise any progress above zero means the bridges
    /// were already handled.
    /// </summary>
    bool IsAlreadyOpen()
    {
        MapPath path7 = m_map.GetPathByNumber(7);
        if (path7 == null) {
            return false;
        }
        int progress = path7.GetProgress();
        if(progress > 0)
        {
            return true;
        }
        return false;
    }
    
    //イベントスタート
    public override void StartEvent ()
    {
        // Only a READY event starts; calls in any other state do nothing.
        if (m_state == EventState.READY)
        {
            m_map = WorldMapManager.GetNowWorldMap();
            var pvpArena = m_map.GetPathByNumber(45);
            // Path 45 is dereferenced without a check, so StartEvent needs that path to exist on
            // the current map.
            m_pvpArena = pvpArena.GetObjectAt(0);
            // When already open, the event is marked FINISHED but OnZoomOutFinish still runs once,
            // touching the bridge action objects and advancing the main path. The WAIT_FOR_CLOUDS
            // it sets is never polled, because OnUpdate acts only while PLAYING.
            if(IsAlreadyOpen())
            {
                m_state = EventState.FINISHED;
                OnZoomOutFinish();
            }
            else
            {
                m_state = EventState.PLAYING;
                m_timer = 0.0f;

                m_bridgeState = BridgeState.START_MOVE_TO_PVP;
            }
        }
    }
    
    private MapObject_Glotama_BattleArena m_BattleArenaMapObject;

    //;ゲームループ
    public override void OnUpdate()
    {
        // While the mission position is shown the whole sequence pauses, timers included, since no
        // deltaTime is added.
        if (MissionManager.IsShowMissionPositionNow)
        {
            return;
        }
        
        if (m_state == EventState.PLAYING)
        {
            switch (m_bridgeState)
            {
                case BridgeState.START_MOVE_TO_PVP:
                    {
                        // State is set before MoveToPvp, because without an arena object it
                        // sets SHOW_PVP_TUTO at once.
                        m_bridgeState = BridgeState.WAIT_MOVE_TO_PVP;
                        MoveToPvp();
                    }
                    break;
                // MoveToPvp's camera callback sets SHOW_PVP_TUTO when the move ends.
                case BridgeState.WAIT_MOVE_TO_PVP:
                    {
                        // 何もしない
                    }
                    break;
                case BridgeState.SHOW_PVP_TUTO:
                    {
                        // The arena tutorial needs both a PVP battle arena event item in the user
                        // data and an arena tutorial reported by the PvP system. Otherwise any
                        // shown hand is removed and the zoom-out starts.
                        bool hasArena = false;
                        if (masterDataManager.Instance.userEtcData != null && masterDataManager.Instance.userEtcData.GetEventItemFromEventType(EventData.EVENT_TYPE.PVP_BATTLE_ARENA_EVENT) != null)
                        {
                            hasArena = true;
                        }

                        if (hasArena && PvPSystem.Instance.IsExistArenaTutorial())
                        {
                            m_bridgeState = BridgeState.WAITING_PVP_TUTO;
                            // StartArenaTutorial may overwrite the state with START_ZOOM_OUT at
                            // once, so WAITING_PVP_TUTO must be set before the call.
                            StartArenaTutorial();
                        }
                        else
                        {
                            m_bridgeState = BridgeState.START_ZOOM_OUT;
                            if (m_BattleArenaMapObject != null)
                            {
                                m_BattleArenaMapObject.RemoveHand();
                            }
                        }
                    }
                    break;
                case BridgeState.WAITING_PVP_TUTO:
                    {
                        // Polls each frame until the PvP system stops reporting an arena tutorial,
                        // then removes the hand and moves on.
                        if (!PvPSystem.Instance.IsExistArenaTutorial())
                        {
                            m_bridgeState = BridgeState.START_ZOOM_OUT;
                            if (m_BattleArenaMapObject != null)
                            {
                                m_BattleArenaMapObject.RemoveHand();
                            }
                        }
                    }
                    break;
                case BridgeState.START_ZOOM_OUT:
                    {
                        m_timer += Time.deltaTime;

                        // The timer must exceed one second, not just reach it, so the step runs on
                        // the first frame past that mark.
                        if (m_timer > 1.0f) {
                            m_timer = 0.0f;

                            // WellFinished only starts the camera move. WAIT_FOR_WELL then idles
                            // until the camera callback OnZoomOutFinish sets WAIT_FOR_CLOUDS.
                            WellFinished();
                            m_bridgeState = BridgeState.WAIT_FOR_WELL;
                        }
                    }
                    break;
				case BridgeState.WAIT_FOR_WELL:
				break;
				case BridgeState.WAIT_FOR_CLOUDS:
					{
						// A second one-second pause, after the zoom-out, before the main event
						// animation plays.
						m_timer += Time.deltaTime;
						
						if (m_timer > 1.0f) {
							m_timer = 0.0f;
							
							m_bridgeState = BridgeState.SHOW_WORLD;
							
							// Without an animation the main event is neither activated nor made
							// the camera node, and SHOW_WORLD passes on the next frame.
							if (m_MainEvent.animation != null)
							{
								m_MainEvent.SetActive(true);
								m_CameraNode = m_MainEvent;
								
								m_MainEvent.animation.Play();
							}
						}
					}
					break;
				case BridgeState.SHOW_WORLD:
					{
						// Waits until the animation stops playing; a null animation passes
						// straight through.
						if (m_MainEvent.animation == null || !m_MainEvent.animation.isPlaying)
						{
							// The board is shown once, because the state moves to GET_MANA_WELL in
							// this same frame. The tap handler therefore runs later, outside the
							// state machine.
							TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
							
							string text = UIManager.LocalizeKey("TUTORIAL_SHOW_WORLD");
							
							TOM.ShowCommonBoardSmall("tutorial_world", text);
							// On tap the overlay closes and the camera moves to the avatar's
							// current location at the default zoom, with OnZoomInFinish as its
							// completion callback.
							TOM.OnTap = () => {
								UIManager.CloseOverlay("TutorialOverlay");
								
								m_map.MoveCameraToObject(m_world.GetWorldmapAvatar().GetCurrentLocation(), m_map.DefaultZoomToPercent(), OnZoomInFinish, 2.0f);
							};
							
							m_bridgeState = BridgeState.GET_MANA_WELL;
						}
					}
					break;
				// GET_MANA_WELL and FINISHED each take one frame, so the event is FINISHED two
				// frames after the board appears, whether or not it has been tapped.
				case BridgeState.GET_MANA_WELL:
					{
						// 泉のゲットは手動で。
						
						m_bridgeState = BridgeState.FINISHED;
					}
					break;
				case BridgeState.FINISHED:
					{
						m_state = EventState.FINISHED;
					}
					break;
            }
	    }
    }

    /// <summary>
    /// When the attribute islands are already open, the arena message is skipped and the zoom-out
    /// starts instead. Otherwise a message overlay is shown, with a literal text passed to
    /// LocalizeKey beside the key.
    /// </summary>
    private void StartArenaTutorial()
    {
        if (m_map.IsAlreadyOpenAttributeIslands())
        {
            m_bridgeState = BridgeState.START_ZOOM_OUT;
            return;
        }
        
        string tutorialText = UIManager.LocalizeKey("ARENA_TUTORIAL_WORLDMAP", "バトルアリーナで遊んでみましょう");
        TutorialOverlayManager tom = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
        tom.ShowMessage(tutorialText, TutorialOverlayManager.Middle);
        // Tapping closes the overlay and shows the hand. The state stays WAITING_PVP_TUTO until
        // the PvP system stops reporting the tutorial.
        tom.OnTap = () => {
            UIManager.CloseOverlay("TutorialOverlay");
            ShowHandInWorldMap();
        };
    }

    private void ShowHandInWorldMap()
    {
        // The as cast yields null when the PvP object is missing or of another type, and the
        // zoom-out then starts without a hand.
        m_BattleArenaMapObject = WorldMapDataManager.Instance.GetPVPMapObject() as MapObject_Glotama_BattleArena;
        if (m_BattleArenaMapObject != null)
        {
            m_BattleArenaMapObject.ShowHand();
        }
        else
        {
            m_bridgeState = BridgeState.START_ZOOM_OUT;
        }
    }

    /// <summary>
    /// Camera callback after the zoom-out, also called directly by StartEvent for an already opened
    /// map. It force-touches every REQUIRED_ACTION object whose ID matches the action tagged
    /// Action:Tutorial_Bridge, then advances the main path once.
    /// </summary>
    void OnZoomOutFinish()
    {
        WorldMapAction action = WorldMapDataManager.Instance.GetActionByTag("Action:Tutorial_Bridge");
		// The tagged action must exist, since its ID is read without a null check.
		int id = action.ID;
 		
        List<MapObject> mapObjects = m_world.GetAllObjectsByID(id, MapObject.MapObjectType.REQUIRED_ACTION);
        foreach (MapObject obj in mapObjects)
        {
            obj.ForceTouch();
        }
        m_world.AdvancePathProgress(m_mainInfo.Path, false);
		
		m_bridgeState = BridgeState.WAIT_FOR_CLOUDS;
    }

	public void WellFinished()
	{
		// Moves the world camera to the cached path-45 object at maximum zoom and calls
		// OnZoomOutFinish when done.
		m_world.MoveCameraToObject(m_pvpArena, m_world.m_MaxZoom, OnZoomOutFinish, 1.0f, 0.1f);
	}

    private void MoveToPvp()
    {
        // Path 45 is read again here instead of using m_pvpArena. With no object at index 0 the
        // camera move is skipped and SHOW_PVP_TUTO is set synchronously.
        var pvpArena = m_map.GetPathByNumber(45);
        var pvpObject = pvpArena.GetObjectAt(0);
        if (pvpObject != null)
        {
            m_map.MoveCameraToObject(pvpObject, m_map.DefaultZoomToPercent(), () => {
                m_bridgeState = BridgeState.SHOW_PVP_TUTO;
            }, 1.0f);
        }
        else
        {
            m_bridgeState = BridgeState.SHOW_PVP_TUTO;
        }
    }

    void OnZoomInFinish()
    {
        // 泉をスタート地点に移動
        MapPath manaWell = m_world.GetPathByNumber(4);
        m_world.MovePlayerToNextLevel(manaWell, true, false, true);
        
        
        // 泉を発見させる
        m_world.CheckForMinigachaEventsForce();
        m_world.CheckForTransTutorial();

        // Walks back from the current progress to the nearest TILE_SYSTEM_EVENT object; the walk
        // also stops at a null slot, and index 0 is used if it runs past the start. Example: with
        // progress 5 and such an object at index 3, indices 5 and 4 are passed over and 3 is
        // chosen.
        int progress = manaWell.GetProgress();

        // GetType here is the map object's own method returning its MapObjectType, compared
        // against the enum.
        while(progress >= 0 && manaWell.GetObjectAt(progress) != null && manaWell.GetObjectAt(progress).GetType() != MapObject.MapObjectType.TILE_SYSTEM_EVENT)
        {
            progress--;
        }
        if(progress < 0)
        {
            progress = 0;
        }

        MapObject manaWellObject = manaWell.GetObjectAt(progress);
        // The slide-up popup is requested only when the world map screen is current and an object
        // was found.
        if( UIManager.CurrentScreen().GetType() == typeof(ScreenWorldMap) && manaWellObject != null)
        {
            ScreenWorldMap screen = (ScreenWorldMap)UIManager.CurrentScreen();
            screen.SetPopSlideUpper(manaWellObject.GetID());
        }
    }
}
