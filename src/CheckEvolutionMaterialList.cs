/*
 * Wraps an array of material items that belongs to one evolution monster entry. It is a plain
 * container with no logic of its own.
 */
using UnityEngine;

public class CheckEvolutionMaterialList {

	// ----------------------------------------------
	//
	// コンストラクタ
	//
	// ----------------------------------------------
	#region コンストラクタ
	public CheckEvolutionMaterialList() {
		// Starts with an empty array, so loops over Materials run zero times on a new list.
		materials = new CheckEvolutionMaterialListItem[0];
	}
	#endregion

	// ----------------------------------------------
	//
	// プロパティ
	//
	// ----------------------------------------------
	#region プロパティ
	public CheckEvolutionMaterialListItem[] Materials { get { return materials; } set { materials = value; } }
	private CheckEvolutionMaterialListItem[] materials;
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
