/*
 * Stores one hidden-area master record: its id, parent area, priority, name, description and
 * prerequisite hidden area. Instances come only from makeInstance, which reads camelCase JSON keys
 * for server data and snake_case keys for local data. The values are read-only after creation.
 */
using UnityEngine;

public class WorldHiddenAreaMasterData
{
    int world_hidden_area_id; 
    int world_area_id; 
    int priority;
    string name; 
    string description;                         
    int prerequisite_world_hidden_area_id; 

    /// <summary>
    /// The private constructor forces every instance to be built through makeInstance.
    /// </summary>
    private WorldHiddenAreaMasterData() { }

    public int WorldHiddenAreaId { get { return world_hidden_area_id; } }
    public int WorldAreaId { get { return world_area_id; } }
    public int Priority { get { return priority; } }
    public string Name { get { return name; } }
    public string Description { get { return description; } }
    public int PrerequisiteWorldHiddenAreaId { get{ return prerequisite_world_hidden_area_id;}}
    
    /// <summary>
    /// The index argument i is not read here. The two branches differ only in key spelling.
    /// </summary>
    public static WorldHiddenAreaMasterData makeInstance(JSONObject json, bool isFromServer, int i)
    {
        WorldHiddenAreaMasterData instance = new WorldHiddenAreaMasterData();
        if (isFromServer)
        {
            instance.world_hidden_area_id = json.GetInt("worldHiddenAreaId");
            instance.world_area_id = json.GetInt("worldAreaId");
            instance.priority = json.GetInt("priority");
            instance.name = json.GetString("name");
            instance.description = json.GetString("description");
            instance.prerequisite_world_hidden_area_id = json.GetInt("prerequisiteWorldHiddenAreaId");
        }
        else
        {
            instance.world_hidden_area_id = json.GetInt("world_hidden_area_id");
            instance.world_area_id = json.GetInt("world_area_id");
            instance.priority = json.GetInt("priority");
            instance.name = json.GetString("name");
            instance.description = json.GetString("description");
            instance.prerequisite_world_hidden_area_id = json.GetInt("prerequisite_world_hidden_area_id");
        }
        return instance;
    }

    /// <summary>
    /// Has an empty body, so calling it produces no output.
    /// </summary>
    public void DumpLog(int i)
    {
    }
}
