/*
 * Adds a material list to the shared evolution monster entry base. Because a material item also
 * holds a monster list, monsters and materials can nest to any depth.
 */
using UnityEngine;

public class CheckEvolutionMonsterListItem : BaseEvolutionMonsterListItem {

	// ----------------------------------------------
	//
	// コンストラクタ
	//
	// ----------------------------------------------
	#region コンストラクタ
	public CheckEvolutionMonsterListItem() {
		// A new entry always has a material list object, which starts with an empty Materials
		// array.
		material_list = new CheckEvolutionMaterialList();
	}
		#endregion
	
	// ----------------------------------------------
	//
	// プロパティ
	//
	// ----------------------------------------------
	#region プロパティ

	public CheckEvolutionMaterialList materialList { get { return material_list; } set { material_list = value; } }
	
	private CheckEvolutionMaterialList material_list;
		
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
