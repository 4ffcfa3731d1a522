/*
 * Holds one row of the substory event master, a single message step tied to a substory detail by
 * id and carrying its display type, priority, frame position, NPC id, name and text. Instances
 * exist only through makeInstance, because the constructor is private, and the values cannot be
 * changed after creation. makeInstance reads either server-style or file-style JSON keys,
 * depending on the flag it is given.
 */
using UnityEngine;
using System;

/// <summary>
/// 世界観 Substoryの本編マスター.
/// </summary>
public class WorldSubStoryEventMasterData
{
    /// <summary>世界観ストーリーNo.</summary>
    private int world_substory_event_id;

    /// <summary>世界観ストーリー詳細No.</summary>
    private int world_substory_detail_id;

    /// <summary>初期表示種別. 1:UI表示("EventMessageWindow"),2:演出表示（"EventDirection"）.</summary>
    private int type;

    /// <summary>優先順位.</summary>
    private int priority;

    /// <summary>表示位置.</summary>
    private int frame_position;

    /// <summary>表示NPC.</summary>
    private int npc_id;

    /// <summary>名称.</summary>
    private string name;

    /// <summary>本文.</summary>
    private string message;

    /// <summary>
    /// プライベートコンストラクタ（Builderからのみ呼び出し可能）.
    /// </summary>
    private WorldSubStoryEventMasterData() { }

    /// <summary>世界観ストーリーNo.</summary>
    public int WorldSubstoryEventId { get { return this.world_substory_event_id; } }

    /// <summary>世界観ストーリー詳細No.</summary>
    public int WorldSubstoryDetailId { get { return this.world_substory_detail_id; } }

    /// <summary>初期表示種別. 1:UI表示("EventMessageWindow"),2:演出表示（"EventDirection"）.</summary>
    public int Type { get { return this.type; } }

    /// <summary>優先順位.</summary>
    public int Priority { get { return this.priority; } }

    /// <summary>表示位置.</summary>
    public int FramePosition { get { return this.frame_position; } }

    /// <summary>表示NPC.</summary>
    public int NpcId { get { return this.npc_id; } }

    /// <summary>名称.</summary>
    public string Name { get { return this.name; } }

    /// <summary>本文.</summary>
    public string Message { get { return this.message; } }

    /// <summary>
    /// 世界観 Substoryの本編マスターデータを作る.
    /// </summary>
    public static WorldSubStoryEventMasterData makeInstance( JSONObject json, bool isFromServer, int i )
    {
        // Fields absent from the JSON become 0 for numbers and an empty string for text, so a row
        // with no "type" key yields Type 0, which matches neither display kind listed in the field
        // comment.
        WorldSubStoryEventMasterData result = new WorldSubStoryEventMasterData();

        // Server keys are camelCase, such as "framePosition" and "npcId", and file keys are
        // snake_case, such as "frame_position" and "npc_id". The one-word keys "type", "priority",
        // "name" and "message" are the same in both, so only those survive a mismatched flag.
        if( isFromServer )
        {
            // サーバからくる形式の時.
            result.world_substory_event_id = json.GetInt( "worldSubstoryEventId", 0 );
            result.world_substory_detail_id = json.GetInt( "worldSubstoryDetailId", 0 );
            result.type = json.GetInt( "type", 0 );
            result.priority = json.GetInt( "priority", 0 );
            result.frame_position = json.GetInt( "framePosition", 0 );
            result.npc_id = json.GetInt( "npcId", 0 );
            result.name = json.GetString( "name", string.Empty );
            result.message = json.GetString( "message", string.Empty );
        } else
        {
            // フォルダから読み込む形式の時.
            result.world_substory_event_id = json.GetInt( "world_substory_event_id", 0 );
            result.world_substory_detail_id = json.GetInt( "world_substory_detail_id", 0 );
            result.type = json.GetInt( "type", 0 );
            result.priority = json.GetInt( "priority", 0 );
            result.frame_position = json.GetInt( "frame_position", 0 );
            result.npc_id = json.GetInt( "npc_id", 0 );
            result.name = json.GetString( "name", string.Empty );
            result.message = json.GetString( "message", string.Empty );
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
