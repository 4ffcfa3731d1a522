/*
 * Carries one dungeon entry for evolution checking. It stores an id, a name and a level string,
 * plus the material items and the monster list tied to that dungeon. Each property reads and
 * writes its backing field directly, with no validation.
 */
using UnityEngine;

public class CheckEvolutionDungeonListItem {

	// ----------------------------------------------
	//
	// コンストラクタ
	//
	// ----------------------------------------------
	#region コンストラクタ
	public CheckEvolutionDungeonListItem() {
		// Every field starts at zero, empty strings or empty collections, so a fresh instance can
		// be read and looped over without null checks. Only a setter given null can bring nulls
		// back.
		dungeon_id = 0;
		dungeon_name = string.Empty;
		level = string.Empty;
		material_items = new CheckEvolutionMaterialListItem[0];
		monster_list = new CheckEvolutionMonsterList();
	}
	#endregion

	// ----------------------------------------------
	//
	// プロパティ
	//
	// ----------------------------------------------
	#region プロパティ

	public int DungeonId { get { return dungeon_id; } set { dungeon_id = value; } }
	public string DungeonName { get { return dungeon_name; } set { dungeon_name = value; } }
	public string Level { get { return level; } set { level = value; } }
	public CheckEvolutionMaterialListItem[] MaterialItems { get { return material_items; } set { material_items = value; } }
	public CheckEvolutionMonsterList MonsterList { get { return monster_list; } set { monster_list = value; } }

	private int	dungeon_id;
	private string	dungeon_name;
	private string	level;
	private CheckEvolutionMaterialListItem[] material_items;
	private CheckEvolutionMonsterList monster_list;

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
	public void DumpLog(int id) {
	}

	#endregion
}
