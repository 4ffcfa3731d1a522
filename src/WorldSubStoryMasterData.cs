/*
 * Holds one row of the top-level substory master: its id, priority, name, description and the id
 * of a prerequisite substory. The only way to create it is makeInstance, which reads either server
 * or file JSON key spellings and leaves the fields read-only afterwards.
 */
using UnityEngine;

/// <summary>
/// 世界観 Substoryマスター.
/// </summary>
public class WorldSubStoryMasterData
{
    /// <summary>世界観ストーリーNo.</summary>
    private int world_substory_id;

    /// <summary>優先順位.</summary>
    private int priority;

    /// <summary>名前.</summary>
    private string name;

    /// <summary>詳細.</summary>
    private string description;

    /// <summary>前提条件World_Substory_Id.</summary>
    private int prerequisite_world_substory_id;

    /// <summary>
    /// プライベートコンストラクタ（Builderからのみ呼び出し可能）.
    /// </summary> 
    private WorldSubStoryMasterData() { }

    /// <summary>世界観ストーリーNo.</summary>
    public int WorldSubstoryId { get { return this.world_substory_id; } }

    /// <summary>優先順位.</summary>
    public int Priority { get { return this.priority; } }

    /// <summary>名前.</summary>
    public string Name { get { return this.name; } }

    /// <summary>詳細.</summary>
    public string Description { get { return this.description; } }

    /// <summary>前提条件World_Substory_Id.</summary>
    public int PrerequisiteWorldSubstoryId { get { return this.prerequisite_world_substory_id; } }

    /// <summary>
    /// 世界観 Substoryについてのマスターデータを作る.
    /// </summary>
    public static WorldSubStoryMasterData makeInstance( JSONObject json, bool isFromServer, int i )
    {
        // Missing keys default to 0 or an empty string, so a row without a prerequisite key
        // reports PrerequisiteWorldSubstoryId 0. With the wrong isFromServer value, both id fields
        // fall back to 0 while the one-word keys still load.
        WorldSubStoryMasterData result = new WorldSubStoryMasterData();

        if( isFromServer )
        {
            // サーバからくる形式の時.
            result.world_substory_id = json.GetInt( "worldSubstoryId", 0 );
            result.priority = json.GetInt( "priority", 0 );
            result.name = json.GetString( "name", string.Empty );
            result.description = json.GetString( "description", string.Empty );
            result.prerequisite_world_substory_id = json.GetInt( "prerequisiteWorldSubstoryId", 0 );
        } else
        {
            // フォルダから読み込む形式の時.
            result.world_substory_id = json.GetInt( "world_substory_id", 0 );
            result.priority = json.GetInt( "priority", 0 );
            result.name = json.GetString( "name", string.Empty );
            result.description = json.GetString( "description", string.Empty );
            result.prerequisite_world_substory_id = json.GetInt( "prerequisite_world_substory_id", 0 );
        }

        return result;
    }

    /// <summary>
    /// ﾃﾞﾊﾞﾘ用.
    /// </summary>
    public void DumpLog( int i )
    {

    }
}
