/*
 * Holds one read-only hidden stage record, filled only by makeInstance from a JSONObject, with 0
 * or an empty string for any missing key.
 */
using System;
using UnityEngine;

/// ステージマスタデータ.
public class WorldHiddenStageMasterData
{
	private int world_hidden_stage_id;
	private int world_hidden_area_id;
	private int priority;
	private string name;
	private string description;
	private int type;
	private int prerequisite_world_hidden_stage_id;

	private WorldHiddenStageMasterData(){}

	/// ステージID.
	public int WorldHiddenStageId { get { return world_hidden_stage_id; } }

	/// <summary>
	/// Links the stage to its area, and is 0 when the key is missing from the JSON.
	/// </summary>
	public int WorldHiddenAreaId { get { return world_hidden_area_id; } }

	/// 表示ナンバー.
	public int Priority { get { return priority; } }

	/// 名前.
	public string Name { get { return name; } }

	/// 説明.
	public string Description { get { return description; } }

	public int Type { get { return type; } }

	/// <summary>
	/// Read from a different key in each branch, so it is 0 if the JSON uses the other naming.
	/// </summary>
	public int PrerequisiteWorldHiddenStageId { get { return prerequisite_world_hidden_stage_id; } }

	/// <summary>
	/// Server data uses camelCase keys, while the other source uses snake_case for the stage, area
	/// and prerequisite ids. Priority, name, description and type share one key in both branches.
	/// Reading JSON through the branch with the other spelling leaves those three ids at 0.
	/// </summary>
	public static WorldHiddenStageMasterData makeInstance( JSONObject json, bool isFromServer, int i )
	{
		WorldHiddenStageMasterData instance = new WorldHiddenStageMasterData();
		if ( isFromServer )
		{
			instance.world_hidden_stage_id = json.GetInt( "worldHiddenStageId", 0 );
			instance.world_hidden_area_id = json.GetInt( "worldHiddenAreaId", 0 );
			instance.priority = json.GetInt( "priority", 0 );
			instance.name = json.GetString( "name", string.Empty );
			instance.description = json.GetString( "description", string.Empty );
			instance.type = json.GetInt( "type", 0 );
			instance.prerequisite_world_hidden_stage_id = json.GetInt( "prerequisiteWorldHiddenStageId", 0 );
		}
		else
		{
			instance.world_hidden_stage_id = json.GetInt( "world_hidden_stage_id", 0 );
			instance.world_hidden_area_id = json.GetInt( "world_hidden_area_id", 0 );
			instance.priority = json.GetInt( "priority", 0 );
			instance.name = json.GetString( "name", string.Empty );
			instance.description = json.GetString( "description", string.Empty );
			instance.type = json.GetInt( "type", 0 );
			instance.prerequisite_world_hidden_stage_id = json.GetInt( "prerequisite_world_hidden_stage_id", 0 );
		}
		return instance;
	}

	/// ダンプ. for debug.
	public void DumpLog( int i )
	{
	}
}
