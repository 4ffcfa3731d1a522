/*
 * Holds one row of the substory detail master, linking a detail to its parent substory and
 * carrying its priority, text, a prerequisite detail id and a hidden area id. The private
 * constructor means instances come only from makeInstance, and every field is exposed through a
 * read-only property. The same row can arrive in two JSON shapes, and makeInstance chooses the key
 * spelling from the source flag.
 */
using UnityEngine;

/// <summary>
/// 世界観 Substoryの概要マスター.
/// </summary>
public class WorldSubStoryDetailMasterData
{
    /// <summary>世界観ストーリー詳細No.</summary>
    private int world_substory_detail_id;

    /// <summary>世界観ストーリーNo.</summary>
    private int world_substory_id;

    /// <summary>優先順位.</summary>
    private int priority;

    /// <summary>名前.</summary>
    private string name;

    /// <summary>詳細.</summary>
    private string description;

    /// <summary>前提条件World_Substory_Detail_Id.</summary>
    private int prerequisite_world_substory_detail_id;

    /// <summary>Unlock_World_Hidden_Area_Id.</summary>
    private int unlock_world_hidden_area_id;

    /// <summary>
    /// プライベートコンストラクタ（Builderからのみ呼び出し可能）.
    /// </summary> 
    private WorldSubStoryDetailMasterData() { }

    /// <summary>世界観ストーリー詳細No.</summary>
    public int WorldSubstoryDetailId { get { return this.world_substory_detail_id; } }

    /// <summary>世界観ストーリーNo.</summary>
    public int WorldSubstoryId { get { return this.world_substory_id; } }

    /// <summary>優先順位.</summary>
    public int Priority { get { return this.priority; } }

    /// <summary>名前.</summary>
    public string Name { get { return this.name; } }

    /// <summary>詳細.</summary>
    public string Description { get { return this.description; } }

    /// <summary>前提条件World_Substory_Detail_Id.</summary>
    public int PrerequisiteWorldSubstoryDetailId { get { return this.prerequisite_world_substory_detail_id; } }

    /// <summary>Unlock_World_Hidden_Area_Id.</summary>
    public int UnlockWorldHiddenAreaId { get { return this.unlock_world_hidden_area_id; } }

    /// <summary>
    /// 世界観 Substoryの概要マスターデータを作る.
    /// </summary>
    public static WorldSubStoryDetailMasterData makeInstance( JSONObject json, bool isFromServer, int i )
    {
        // Both branches fill the same fields and differ only in key spelling: camelCase for server
        // data, snake_case for files. A missing key leaves 0 or an empty string, so an absent
        // prerequisite id cannot be told apart from an explicit 0.
        WorldSubStoryDetailMasterData result = new WorldSubStoryDetailMasterData();

        // isFromServer must match the real source; with the wrong value the multi-word keys do not
        // match, those fields silently fall back to their defaults, and no error is raised.
        if( isFromServer )
        {
            // サーバからくる形式の時.
            result.world_substory_detail_id = json.GetInt( "worldSubstoryDetailId", 0 );
            result.world_substory_id = json.GetInt( "worldSubstoryId", 0 );
            result.priority = json.GetInt( "priority", 0 );
            result.name = json.GetString( "name", string.Empty );
            result.description = json.GetString( "description", string.Empty );
            result.prerequisite_world_substory_detail_id = json.GetInt( "prerequisiteWorldSubstoryDetailId", 0 );
            result.unlock_world_hidden_area_id = json.GetInt( "unlockWorldHiddenAreaId", 0 );
        } else
        {
            // フォルダから読み込む形式の時.
            result.world_substory_detail_id = json.GetInt( "world_substory_detail_id", 0 );
            result.world_substory_id = json.GetInt( "world_substory_id", 0 );
            result.priority = json.GetInt( "priority", 0 );
            result.name = json.GetString( "name", string.Empty );
            result.description = json.GetString( "description", string.Empty );
            result.prerequisite_world_substory_detail_id = json.GetInt( "prerequisite_world_substory_detail_id", 0 );
            result.unlock_world_hidden_area_id = json.GetInt( "unlock_world_hidden_area_id", 0 );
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
