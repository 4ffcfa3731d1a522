/*
 * Holds the result of an evolution check for a dungeon: an array of monster ids and a monster
 * list. Both start empty, not null.
 */
using UnityEngine;

public class CheckEvolutionForDungeonResult {
	// ----------------------------------------------
	//
	// コンストラクタ
	//
	// ----------------------------------------------
	#region コンストラクタ
	public CheckEvolutionForDungeonResult() {
		// The empty array and empty list let callers iterate the result straight away, even when
		// nothing was filled in.
		monster_ids = new int[0];
		monster_list = new CheckEvolutionMonsterList();
	}
	#endregion

	// ----------------------------------------------
	//
	// プロパティ
	//
	// ----------------------------------------------
	#region プロパティ
	public int[]	MonsterIds { get { return monster_ids; } set { monster_ids = value; } }
	public CheckEvolutionMonsterList	MonsterList { get { return monster_list; } set { monster_list = value; } }

	private int[]	monster_ids;
	private CheckEvolutionMonsterList	monster_list;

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
