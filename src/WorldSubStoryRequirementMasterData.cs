/*
 * Holds one start condition for a substory detail, naming a dungeon by type and id, a reward
 * category and value, and a required clear count. It is created only through makeInstance, which
 * maps server camelCase or file snake_case keys onto the private fields. Several detail rows may
 * point at the same detail id; this class holds one row and does not group them.
 */
using UnityEngine;
using System;

/// <summary>
/// 世界観 Substory開始条件マスター.
/// </summary>
public class WorldSubStoryRequirementMasterData
{
    /// <summary>世界観ストーリー必須条件No.</summary>
    private int world_substory_requirement_id;

    /// <summary>世界観ストーリー詳細No.</summary>
    private int world_substory_detail_id;

    ///<summary>必須条件種別IDステージを指定する想定で”１”固定. 1:easyダンジョン、2:normalダンジョン、... </summary>
    private int type;

    ///<summary>ステージ分類.</summary>
    private int dungeon_type;

    ///<summary>ステージ種別 .</summary>
    private int dungeon_id;

    ///<summary>ドロップ報酬分類（enum ASSET_CATEGORY）値を指定する想定で”２（ガチャチケット）”で固定. . </summary>
    private int requirement_category;

    ///<summary>アイテムID。ASSET_CATEGORYが2の場合固定値2を設定. </summary>
    private int requirement_value;

    ///<summary>必須ステージクリア回数.</summary>
    private int requirement_num;

    /// <summary>
    /// プライベートコンストラクタ（Builderからのみ呼び出し可能）.
    /// </summary>
    private WorldSubStoryRequirementMasterData() { }

    /// <summary>世界観ストーリー必須条件No</summary>
    public int WorldSubstoryRequirementId { get { return this.world_substory_requirement_id; } }

    /// <summary>世界観ストーリー詳細No</summary>
    public int WorldSubstoryDetailId { get { return this.world_substory_detail_id; } }

    /// <summary>必須条件種別IDステージを指定する想定で”１”固定. 1:easyダンジョン、2:normalダンジョン、..</summary>
    public int Type { get { return this.type; } }

    /// <summary>ステージ分類</summary>
    public int DungeonType { get { return this.dungeon_type; } }

    /// <summary>ステージ種別</summary>
    public int DungeonId { get { return this.dungeon_id; } }

    /// <summary>ドロップ報酬分類（enum ASSET_CATEGORY）値を指定する想定で”２（ガチャチケット）”で固定.</summary>
    public int RequirementCategory { get { return this.requirement_category; } }

    /// <summary>アイテムID。ASSET_CATEGORYが2の場合固定値2を設定.</summary>
    public int RequirementValue { get { return this.requirement_value; } }

    /// <summary>必須ステージクリア回数</summary>
    public int RequirementNum { get { return this.requirement_num; } }

    /// <summary>
    /// 世界観 Substory開始条件マスターデータを作る.
    /// </summary>
    public static WorldSubStoryRequirementMasterData makeInstance( JSONObject json, bool isFromServer, int i )
    {
        // Type and category are stored as the data gives them; nothing here forces them to the
        // fixed values the field comments describe. Absent keys give 0, so a row missing
        // "requirementNum" needs zero clears.
        WorldSubStoryRequirementMasterData result = new WorldSubStoryRequirementMasterData ();

        // The two branches must stay in step: adding a field means adding both its camelCase and
        // its snake_case read, or one data source will leave it at 0.
        if( isFromServer )
        {
            // サーバからくる形式の時.
            result.world_substory_requirement_id = json.GetInt( "worldSubstoryRequirementId", 0 );
            result.world_substory_detail_id = json.GetInt( "worldSubstoryDetailId", 0 );
            result.type = json.GetInt( "type", 0 );
            result.dungeon_type = json.GetInt( "dungeonType", 0 );
            result.dungeon_id = json.GetInt( "dungeonId", 0 );
            result.requirement_category = json.GetInt( "requirementCategory", 0 );
            result.requirement_value = json.GetInt( "requirementValue", 0 );
            result.requirement_num = json.GetInt( "requirementNum", 0 );
        } else
        {
            // フォルダから読み込む形式の時.
            result.world_substory_requirement_id = json.GetInt( "world_substory_requirement_id", 0 );
            result.world_substory_detail_id = json.GetInt( "world_substory_detail_id", 0 );
            result.type = json.GetInt( "type", 0 );
            result.dungeon_type = json.GetInt( "dungeon_type", 0 );
            result.dungeon_id = json.GetInt( "dungeon_id", 0 );
            result.requirement_category = json.GetInt( "requirement_category", 0 );
            result.requirement_value = json.GetInt( "requirement_value", 0 );
            result.requirement_num = json.GetInt( "requirement_num", 0 );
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
