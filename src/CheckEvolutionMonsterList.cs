/*
 * Wraps an array of evolution monster entries. It is used inside dungeon entries, check results
 * and material items.
 */
using UnityEngine;

public class CheckEvolutionMonsterList {
	// ----------------------------------------------
	//
	// コンストラクタ
	//
	// ----------------------------------------------
	#region コンストラクタ
	public CheckEvolutionMonsterList()
	{
		// Starts with an empty array, never null, so callers can read Monsters.Length on a new
		// list.
		monsters = new CheckEvolutionMonsterListItem[0];
	}
	#endregion

	// ----------------------------------------------
	//
	// プロパティ
	//
	// ----------------------------------------------
	#region プロパティ
	public CheckEvolutionMonsterListItem[] Monsters { get { return monsters; } set { monsters = value; } }

	private CheckEvolutionMonsterListItem[] monsters;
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
