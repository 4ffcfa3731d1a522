/*
 * Runs a map event, made of a main event object and sub-event objects, through the states
 * UNLOADED, READY, PLAYING and FINISHED. Load binds the world map. If the main path has not yet
 * passed the event's finish progress, it sets READY and hides the sub-events; otherwise it sets
 * FINISHED and shows only the sub-events whose own paths have not reached their finish progress.
 * StartEvent plays the main animation, OnUpdate marks the event FINISHED when that animation
 * stops, and OnFinish advances path progress, saves, swaps the main event for the sub-events and
 * moves the player on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapEvent : MonoBehaviour
{
    public enum EventState
    {
        UNLOADED,
        READY,
        PLAYING,
        FINISHED
    }

    [SerializeField]
    protected EventState m_state;

    public GameObject m_MainEvent;
    public GameObject m_CameraNode;
    public int SortPriority = 1;
    protected MapEventInfo m_mainInfo;

    public GameObject[] m_SubEvents;

    public bool UseCameraSmoothing;

    protected WorldMap m_world;
    /// <summary>
    /// 画面が切り変わったら自身を除去するかどうか
    /// </summary>
    [SerializeField]
    protected bool m_removeOnScreenChange;
    /// <summary>
    /// 除去時に呼ばれるデリゲート
    /// </summary>
    protected Action m_removeAction;

    void Awake()
    {
        // Resets SortPriority to 1, overriding any serialized value.
        SortPriority = 1;
    }

    public void SetCameraController(GameObject go)
    {
        m_CameraNode = go;
    }

    public GameObject GetCameraController()
    {
        return m_CameraNode;
    }

    public EventState GetState()
    {
        return this.m_state;
    }

    public virtual bool isDone()
    {
        return m_state == EventState.FINISHED;
    }

    /// <summary>
    /// 削除フラグ取得
    /// </summary>
    public bool IsRemoveOnScreenChange()
    {
        return m_removeOnScreenChange;
    }

    /// <summary>
    /// 除去時コールしたいメソッド取得
    /// </summary>
    public Action GetRemoveAction()
    {
        return m_removeAction;
    }

    /// <summary>
    /// 削除フラグを立てる
    /// </summary>
    public void SetRemoveOnScreenChange(bool rm, Action rmAction = null)
    {
        m_removeOnScreenChange = rm;
        m_removeAction = rmAction;
    }

    public virtual void OnFinish(WorldMap world)
    {
        Debug.Log("MapEvent - OnFinish");

        // Needs Load to have run first, because m_mainInfo is set there.
        world.AdvancePathProgress(m_mainInfo.Path, false, true);
        WorldMapDataManager.Instance.SaveDataInBackground();

        m_MainEvent.SetActive(false);
        foreach (GameObject subEvent in m_SubEvents)
        {
            subEvent.SetActive(true);
            if (subEvent.animation != null)
            {
                subEvent.animation.Play();
            }
        }
        // Progress is advanced and saved before the player is moved and the paths are redrawn.
        world.MovePlayerToNextLevel(world.GetPathByNumber(m_mainInfo.Path), true, false, false);
        world.RedrawPaths();
    }

    /// <summary>
    /// Loads the Event_&lt;ID&gt; prefab and maps each path used by its main event and sub-events
    /// to the highest FinishAtProgress found among them. Example: a main event on path 1 at 4 and
    /// sub-events on path 1 at 6 and path 2 at 3 give {1: 6, 2: 3}.
    /// </summary>
    public static Dictionary<int, int> BuildLoadConditions(MapObject o)
    {
        Dictionary<int, int> pathMaximums = new Dictionary<int, int>();
        GameObject go = Resources.Load("WorldMap/MapEvents/Event_" + o.GetID()) as GameObject;
        MapEvent me = go.GetComponent<MapEvent>();
        if (me != null)
        {
            MapEventInfo mei = me.m_MainEvent.GetComponent<MapEventInfo>();
            // Add throws on a duplicate key, but the dictionary is still empty at this point.
            pathMaximums.Add(mei.Path, mei.FinishAtProgress);
            foreach (GameObject sub in me.m_SubEvents)
            {
                MapEventInfo subMei = sub.GetComponent<MapEventInfo>();
                if (pathMaximums.ContainsKey(subMei.Path))
                {
                    if (pathMaximums[subMei.Path] < subMei.FinishAtProgress)
                        pathMaximums[subMei.Path] = subMei.FinishAtProgress;
                }
                else
                {
                    pathMaximums.Add(subMei.Path, subMei.FinishAtProgress);
                }
            }
        }
        return pathMaximums;
    }

    public virtual void StartEvent()
    {
        // Calls in any other state are ignored, so an event starts at most once per Load.
        if (m_state == EventState.READY)
        {
            Debug.Log("Starting event!");
            m_MainEvent.SetActive(true);
            m_state = EventState.PLAYING;
            if (m_MainEvent.animation != null)
            {
                m_MainEvent.animation.Play();
            }
        }
    }

    public virtual void OnUpdate()
    {
        if (m_state == EventState.PLAYING)
        {
            // With no Animation component, the event finishes on the first update after it starts.
            if (m_MainEvent.animation == null || m_MainEvent.animation.isPlaying == false)
            {
                m_state = EventState.FINISHED;
            }
        }
    }

    public virtual void Load(WorldMap world)
    {
        m_state = EventState.READY;
        m_MainEvent.SetActive(false);
        m_world = world;
        m_mainInfo = m_MainEvent.GetComponent<MapEventInfo>();
        MapPath path = world.GetPathByNumber(m_mainInfo.Path);

        // Progress at or below FinishAtProgress means the event has not happened yet: with a
        // finish value of 3, progress 3 stays READY and progress 4 makes the event FINISHED.
        if (path.GetProgress() <= m_mainInfo.FinishAtProgress)
        {
            foreach (GameObject subEvent in m_SubEvents)
            {
                subEvent.SetActive(false);
            }
        }
        else
        {
            m_state = EventState.FINISHED;
            foreach (GameObject subEvent in m_SubEvents)
            {
                MapEventInfo subMei = subEvent.GetComponent<MapEventInfo>();
                MapPath subPath = world.GetPathByNumber(subMei.Path);
                // A sub-event is hidden once its path reaches its FinishAtProgress; this check
                // uses >=, unlike the <= used for the main event.
                if (subPath.GetProgress() >= subMei.FinishAtProgress)
                {
                    subEvent.SetActive(false);
                }
                else
                {
                    subEvent.SetActive(true);
                    if (subEvent.animation != null)
                    {
                        subEvent.animation.Play();
                    }
                }
            }
        }
    }
}
