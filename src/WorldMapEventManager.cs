/*
 * Reads the event table and spawns each map event whose path progress conditions are met. Each row
 * of the table is "eventID,path,progress": the first row for an ID is its start condition, and any
 * later rows are extra conditions that must all hold too. Every spawned event is parented under
 * the scene's "MapEvents" object, loaded with the world map and stored by ID for GetEventByID.
 * SetWorldMap must be called before LoadEvents, which reads path progress from that map.
 */
using UnityEngine;
using System.Collections.Generic;

// Map events are read here at the loading of the map screen.

public class WorldMapEventManager : MonoBehaviour
{
    private const bool DEBUG_LOAD_ALL = false;

    private WorldMap m_world = null;
    public List<GameObject> m_loadedEvents;
    /// <summary>
    /// Spawned event objects keyed by event ID; Add throws if an ID is spawned twice, for example
    /// by a second LoadEvents call.
    /// </summary>
    private Dictionary<int, GameObject> m_eventDict;

    void Awake()
    {
        m_eventDict = new Dictionary<int, GameObject>();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetWorldMap(WorldMap w)
    {
        m_world = w;
    }

    // Loading Event List from EventData.csv File, then loading individual events accordingly.
    public void LoadEvents()
    {
        // Existing scene object that becomes the parent of every spawned event.
        GameObject oldEventRoot = GameObject.Find("MapEvents");

        // Loading All Events.
        Dictionary<int, Dictionary<int, int>> mustLoad = new Dictionary<int, Dictionary<int, int>>();
        Dictionary<int, Dictionary<int, int>> optional = new Dictionary<int, Dictionary<int, int>>();
        TextAsset eventData;
        // Without an APIAgent, or with asset bundles in use, the table comes from the bundle and
        // falls back to Resources when the bundle lacks it.
        if(APIAgent.Instance != null && APIAgent.Instance.IsUseAssetBundle == false)
        {
            eventData = Resources.Load("EventData") as TextAsset;
        }
        else
        {
            eventData = AssetManager.LoadGameObject("WorldMap/WorldMapData", "EventData", typeof(TextAsset)) as TextAsset;
            if(eventData == null)
            {
                eventData = Resources.Load("EventData") as TextAsset;
            }
        }
        string line = eventData.text.Trim();
        if (!string.IsNullOrEmpty(line))
        {
            // int.Parse accepts a trailing carriage return, but a blank line inside the text makes
            // it throw, and a line with fewer than three fields throws an index error.
            string[] lines = line.Split('\n');
            foreach(string l in lines)
            {
                string[] buff = l.Split(',');
                int eventID = int.Parse(buff[0]);

                // The first row for an ID becomes its only start condition, so each mustLoad entry
                // holds exactly one path-progress pair.
                if(!mustLoad.ContainsKey(eventID))
                {
                    Dictionary<int, int> dictBuff = new Dictionary<int, int>();
                    dictBuff.Add(int.Parse(buff[1]), int.Parse(buff[2]));
                    mustLoad.Add(eventID, dictBuff);
                }
                else
                {
                    if (! optional.ContainsKey(eventID))
                    {
                        Dictionary<int, int> dictBuff = new Dictionary<int, int>();
                        optional.Add(eventID, dictBuff);
                    }

                    // A second optional row for the same ID and path makes Add throw.
                    optional[eventID].Add(int.Parse(buff[1]), int.Parse(buff[2]));
                }
            }
        }

        foreach(KeyValuePair<int, Dictionary<int, int>> kv in mustLoad)
        {
            foreach (KeyValuePair<int, int> buff in kv.Value)
            {
                // Example: rows "5,0,3" and "5,2,1" spawn event 5 only when path 0 progress is at
                // least 3 and path 2 progress is at least 1.
                MapPath p = m_world.GetPathByNumber(buff.Key);
                // When DEBUG_LOAD_ALL is set, every event in the table is spawned
                // regardless of path progress.
                if (p.GetProgress() >= buff.Value || DEBUG_LOAD_ALL)
                {
                    Dictionary<int, int> optionals;
                    bool isFail = false;
                    // isFail is computed from the optional conditions and stops the spawn below.
                    if (optional.TryGetValue(kv.Key, out optionals))
                    {
                        foreach(KeyValuePair<int, int> o in optionals)
                        {
                            MapPath optP = m_world.GetPathByNumber(o.Key);
                            if (optP.GetProgress() < o.Value)
                            {
                                isFail = true;
                            }
                        }
                    }

                    if (isFail && !DEBUG_LOAD_ALL)
                    {
                        Debug.Log("Event " + kv.Key + " FAILS optional conditions");
                        // Each inner dictionary holds one pair, so this break skips only the
                        // current event.
                        break;
                    }

                    // The prefab name is built from the ID, so ID 5 needs an Event_5 prefab under
                    // WorldMap/MapEvents.
                    GameObject go = Instantiate(Resources.Load("WorldMap/MapEvents/Event_" + kv.Key)) as GameObject;
                    go.transform.parent = oldEventRoot.transform;
                    // Centers the event on the root in x and y while keeping the prefab's own
                    // depth.
                    go.transform.localPosition = new Vector3(0f, 0f, go.transform.localPosition.z);
                    go.transform.localScale = Vector3.one;
                    go.name = "Event_" + kv.Key;

                    MapEvent eventBuff = go.GetComponent<MapEvent>();
                    eventBuff.Load(m_world);

                    m_eventDict.Add(kv.Key, go);
                }
                else
                {
                    Debug.Log("Event " + kv.Key + " FAILS start conditions");
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns null for IDs that were never spawned.
    /// </summary>
    public GameObject GetEventByID(int id)
    {
        if (m_eventDict.ContainsKey(id))
        {
            return m_eventDict[id];
        }

        return null;
    }
}
