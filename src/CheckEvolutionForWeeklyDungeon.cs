/*
 * Groups dungeon entries under one stage name for evolution checking. Each dungeon entry carries
 * its own materials and monsters.
 */
using UnityEngine;

public class CheckEvolutionForWeeklyDungeon {

	// ----------------------------------------------
	//
	// コンストラクタ
	//
	// ----------------------------------------------
	#region コンストラクタ
	public CheckEvolutionForWeeklyDungeon() {
		// A fresh instance has an empty name and no dungeon entries, which is never null unless a
		// setter assigns null.
		stage_name = string.Empty;
		dungeon_items = new CheckEvolutionDungeonListItem[0];
	}
	#endregion

	// ----------------------------------------------
	//
	// プロパティ
	//
	// ----------------------------------------------
	#region プロパティ
	
	public string StageName {get { return stage_name; } set { stage_name = value; } }
	public CheckEvolutionDungeonListItem[] DungeonItems { get { return dungeon_items; } set { dungeon_items = value; } }
	
	private string stage_name;
	private CheckEvolutionDungeonListItem[] dungeon_items;
	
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
