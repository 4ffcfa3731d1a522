/*
 * Records where a monster drops. It holds a daily dungeon or event type, an area name, a dungeon
 * name and an attribute number.
 */
using UnityEngine;

public class CheckMonsterDropInfo {
	// ----------------------------------------------
	//
	// コンストラクタ
	//
	// ----------------------------------------------
	#region コンストラクタ
	public CheckMonsterDropInfo() {
		// The numbers start at 0 and the names start empty, so an unfilled record has no null
		// strings.
		daily_dungeon_type = 0;
		stage_name = string.Empty;
		dungeon_name = string.Empty;
		tribe_type = 0;
	}
	#endregion

	// ----------------------------------------------
	//
	// プロパティ
	//
	// ----------------------------------------------
	#region プロパティ

	public int DailyDungeonType { get { return daily_dungeon_type; } set { daily_dungeon_type = value; } }
	public string StageName { get { return stage_name; } set { stage_name = value; } }
	public string DungeonName { get { return dungeon_name; } set { dungeon_name = value; } }
	public int TribeType { get { return tribe_type; } set { tribe_type = value; } }
		
	/// <summary>
	/// Daily dungeon type tells a daily dungeon from an event. The dungeon name keeps any spaces as
	/// given, and the attribute is stored as a number.
	/// </summary>
	private int daily_dungeon_type;	//デイリーダンジョンorイベントか
	private string stage_name;		//エリア名			
	private string dungeon_name;	//ダンジョン名 (スペースはそのまんま)
	private int tribe_type;			//属性数値
		
	#endregion

	// ----------------------------------------------
	//
	// public メソッド
	//
	// ----------------------------------------------
	#region public メソッド

	/// <summary>
	/// デバックログ出力
	/// </summary>
	public void DumpLog() {
	}

	#endregion
}
