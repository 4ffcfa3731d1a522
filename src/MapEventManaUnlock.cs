/*
 * Runs the mana well unlock sequence on the world map as a per-frame state machine driven by
 * OnUpdate. StartEvent finds the well from the "Action:Mana_Well" action's required path and
 * progress, and ends the event at once if the well already has a grade above zero. Otherwise the
 * machine waits a second, levels the well to 1 and idles until the well calls WellFinished, which
 * advances path progress and saves. It then waits for the tutorial touch, pauses 1.5 seconds in a
 * coroutine, shows a tip overlay, and on tap moves the player onward and finishes.
 */
using UnityEngine;
using System.Collections;

public class MapEventManaUnlock : MapEvent
{
    /// <summary>
    /// Steps of OnUpdate; WAIT_FOR_WELL, WAITING_EFFECT and WAIT_SHOW_TIPS do nothing themselves
    /// and are left only through the well callback, the coroutine or the overlay tap.
    /// </summary>
    private enum BridgeState
    {
        START_ZOOM_OUT,
        LEVEL_UP_WELL,
        WAIT_FOR_WELL,
        GET_MANA_WELL,
        WAITING_TOUCH,
        WAITING_EFFECT,
        SHOW_TIPS,
        WAIT_SHOW_TIPS,
        FINISHED,
    }

    /// <summary>
    /// Seconds accumulated during START_ZOOM_OUT; reset to zero on leaving that step.
    /// </summary>
    private float m_timer;
    private BridgeState m_bridgeState;
    private int WellPath = 1, WellNode;
    private GameObject Cursor = null;
	private WorldMap m_map = null;
	/// <summary>
	/// Well found in StartEvent; WAITING_TOUCH reads it, and a null value lets that step pass at
	/// once.
	/// </summary>
	private MapObject_Glotama_ManaWell m_manaWell = null;
	private TutorialOverlayManager TOM = null;

    /// <summary>
    /// Seconds the WaitingEffect coroutine waits before switching to the tips step.
    /// </summary>
    private const float DRAW_SPEED = 1.5f;

    public override void OnFinish(WorldMap world)
    {
        Debug.Log("MapEventTutorial Bridges - OnFinish");
    }

    public override void StartEvent()
    {
        if(m_state == EventState.READY)
        {
            WorldMapAction WMA = WorldMapDataManager.Instance.GetActionByTag("Action:Mana_Well");
            WellPath = WMA.RequiredPath;
            WellNode = WMA.RequiredProgress;
            MapPath WellTreePath = m_world.GetPathByNumber(WellPath);
            MapObject WellTreeMO = WellTreePath.GetObjectAt(WellNode);

			m_map = WorldMapManager.GetNowWorldMap ();
			// The cast throws InvalidCastException if the object at that node is not a mana well,
			// so the action data must point at one.
			m_manaWell = (MapObject_Glotama_ManaWell)m_map.GetPathByNumber (WellPath).GetObjectAt (WellNode);

            // A grade above zero means the well is already unlocked, so the event is marked
            // finished without playing.
            if (m_manaWell.GetWellGrade() > 0)
            {
                m_state = EventState.FINISHED;
            }
            else
            {
                m_state = EventState.PLAYING;
                m_timer = 0f;
                m_bridgeState = BridgeState.START_ZOOM_OUT;
            }

        }
    }

    /// <summary>
    /// Passed to SetToLevel as the completion callback; it is the only way out of WAIT_FOR_WELL.
    /// </summary>
    public void WellFinished()
    {
        OnZoomOutFinish();
        m_bridgeState = BridgeState.GET_MANA_WELL;
    }

    public override void OnUpdate()
    {
        if(m_state == EventState.PLAYING)
        {
            switch (m_bridgeState)
            {
                case BridgeState.START_ZOOM_OUT:
                    {
                        m_timer += Time.deltaTime;
                        // The strict comparison moves on at the first frame whose running total
                        // exceeds one second.
                        if(m_timer > 1f)
                        {
                            m_timer = 0f;
                            m_bridgeState = BridgeState.LEVEL_UP_WELL;
                        }
                    }
                    break;
                case BridgeState.LEVEL_UP_WELL:
                    {
						WorldMap map = WorldMapManager.GetNowWorldMap();
						WorldMapAction WMA = WorldMapDataManager.Instance.GetActionByTag("Action:Mana_Well");
						int iWellPath = WMA.RequiredPath;
						int iWellNode = WMA.RequiredProgress;
						// Resolves the well again from the current map through the same action
						// lookup that StartEvent uses.
						MapObject_Glotama_ManaWell mowell = (MapObject_Glotama_ManaWell)map.GetPathByNumber(iWellPath).GetObjectAt(iWellNode);
						// The state changes right after, so this call is issued once; WellFinished
						// later sets GET_MANA_WELL.
						mowell.SetToLevel(1, WellFinished);
						m_bridgeState = BridgeState.WAIT_FOR_WELL;
                    }
                    break;
                case BridgeState.WAIT_FOR_WELL:
                    {

                    }
                    break;
                case BridgeState.GET_MANA_WELL:
                    {
                        // The state changes before OnZoomInFinish so that, whatever the well does
                        // in the pretap, the next frame starts checking for the tutorial touch.
                        m_bridgeState = BridgeState.WAITING_TOUCH;
                        OnZoomInFinish();      
                    }
                    break;
                case BridgeState.WAITING_TOUCH:
                    {
						// Returning leaves the state unchanged, so this check repeats each frame
						// until the well stops waiting for the touch.
						if (m_manaWell != null && m_manaWell.GetWaitingTutorialTouch())
						{
							return;
						}

                        // The state leaves WAITING_TOUCH before the coroutine starts, so only one
                        // coroutine is started.
                        m_bridgeState = BridgeState.WAITING_EFFECT;
                        StartCoroutine(WaitingEffect());
                    }
                    break;
                case BridgeState.WAITING_EFFECT:
                    {

                    }
                    break;
                case BridgeState.SHOW_TIPS:
                    {
                        // Moving to WAIT_SHOW_TIPS first means the overlay is opened once; the
                        // machine then idles until the tap handler sets FINISHED.
                        m_bridgeState = BridgeState.WAIT_SHOW_TIPS;

                        GameObject overlay = UIManager.ShowOverlay("TutorialOverlay");
                        TOM = overlay.GetComponent<TutorialOverlayManager>();

						string leader = "tutorial_manaWell";
						TOM.ShowCommonBoardSmall(leader, UIManager.LocalizeKey("TUTORIAL_MANATOWER_RELEASE_2"));

                        // Tapping the board closes the overlay and lets the next update run the
                        // FINISHED step.
                        TOM.OnTap = () =>
                                {
                                    m_bridgeState = BridgeState.FINISHED;
                                    UIManager.CloseOverlay("TutorialOverlay");
                                };

                    }
                    break;
                case BridgeState.FINISHED:
                    // Moves the player along path 0, then ends the event, after which OnUpdate
                    // does nothing more.
                    m_world.MovePlayerToNextLevel(m_world.GetPathByNumber(0), true, false, true);
                    m_state = EventState.FINISHED;
                    break;
                default:
                    break;
            }
        }
    }

    IEnumerator WaitingEffect()
    {
        yield return new WaitForSeconds(DRAW_SPEED);
        m_bridgeState = BridgeState.SHOW_TIPS;
    }

    /// <summary>
    /// Reached through WellFinished: advances the event's own path (m_mainInfo.Path) and saves
    /// world map data in the background.
    /// </summary>
    private void OnZoomOutFinish()
    {
        m_world.AdvancePathProgress(m_mainInfo.Path);
        WorldMapDataManager.Instance.SaveDataInBackground();
    }

    private void OnZoomInFinish()
    {
        // The Fountain sub-tutorial flag decides whether the well's pretap tutorial is shown; once
        // the flag is set it is skipped.
        bool isDone = DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.Fountain];
        Debug.LogWarning("OnZoomInFinish - is subtutorial done? " + isDone);
        if (isDone == false)
        {
			WorldMap map = WorldMapManager.GetNowWorldMap();
			WorldMapAction WMA = WorldMapDataManager.Instance.GetActionByTag("Action:Mana_Well");
			int iWellPath = WMA.RequiredPath;
			int iWellNode = WMA.RequiredProgress;
			MapObject_Glotama_ManaWell mowell = (MapObject_Glotama_ManaWell)map.GetPathByNumber(iWellPath).GetObjectAt(iWellNode);
			mowell.TutorialManaTowerPretap();
        }
    }

    /// <summary>
    /// Attaches a cursor widget as a child of the well's game object, scaled to 0.0039 and lowered
    /// by 0.0039 × 70 = 0.273 local units.
    /// </summary>
    private void TutorialManaTower2()
    {
        WorldMapAction WMA = WorldMapDataManager.Instance.GetActionByTag("Action:Mana_Well");
        WellPath = WMA.RequiredPath;
        WellNode = WMA.RequiredProgress;
        MapPath WellTreePath = m_map.GetPathByNumber(WellPath);
        MapObject WellTreeMO = WellTreePath.GetObjectAt(WellNode);
        GameObject mapObject = WellTreeMO.GetGameObject();
        GameObject CursorPrefab = Resources.Load("UIWidgets/CursorHolder") as GameObject;
        Cursor = NGUITools.AddChild(mapObject, CursorPrefab);
        Cursor.name = "T1Cursor";
        float scale = 0.0039f;
        Cursor.transform.localScale = new Vector3(scale, scale, 1f);
        float yOffset = scale * -70f;
        Util.SetLocalY(Cursor.transform, yOffset);
    }
}
