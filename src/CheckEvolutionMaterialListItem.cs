/*
 * Describes one evolution material. It holds its kind, rarity, experience, a description, whether
 * it dropped, and the monsters linked to it. It extends the shared material item base type.
 */
using System;
using UnityEngine;

public class CheckEvolutionMaterialListItem : BaseEvolutionMaterialListItem {

	public enum MATERIAL_TYPE {
		/// <summary>
		/// NONE is 0, and the later kinds take 1 to 4 in the order listed.
		/// </summary>
		NONE = 0,
		EVOLUTION,
		ENHANCE,
		SALE,
		SKILL_EVOLUTION
	}


	// ----------------------------------------------
	//
	// コンストラクタ
	//
	// ----------------------------------------------
	#region コンストラクタ
	public CheckEvolutionMaterialListItem() {
		// Description is not set here, so it stays null until assigned, unlike the other fields,
		// which start at false, NONE, 0 or an empty list.
		is_dropped = false;
		type = MATERIAL_TYPE.NONE;
		rare = 0;
		exp = 0;
		monster_list = new CheckEvolutionMonsterList();
	}
	#endregion

	// ----------------------------------------------
	//
	// プロパティ
	//
	// ----------------------------------------------
	#region プロパティ

	public bool IsDropped { get { return is_dropped; } set { is_dropped = value; } }
	/// <summary>
	/// True only when the material has dropped and the inherited IsNumShortage flag is false. If
	/// either condition fails, IsFocused is false.
	/// </summary>
	public bool IsFocused { get { return is_dropped && IsNumShortage == false; } }
	public string Description { get { return description; } set { description = value; } }
	public MATERIAL_TYPE Type { get { return type; } set { type = value; } }
	public int Rare { get { return rare; } set { rare = value; } }
	public int Exp { get { return exp; } set { exp = value; } }
	public CheckEvolutionMonsterList MonsterList { get { return monster_list; } set { monster_list = value; } }

	private bool	is_dropped;
	private string	description;
	private MATERIAL_TYPE	type;
	private int	rare;
	private int	exp;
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
	public void DumpLog(int id) {
	}

	#endregion
}
