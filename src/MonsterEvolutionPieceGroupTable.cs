/*
 * Holds rows that link a group id to an evolution piece id and a count, kept as a serialized array
 * on a ScriptableObject. AddData appends by resizing the array, and GetAllData returns it
 * unchanged. Dump writes each row of the given table as a comma-separated line, logs the result
 * and returns it. GetMasterTableName gives the CSV name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using SELLEVIK.Zenbevan.Script;

///---------------------------------------------------
/// Tableクラス + TableDataクラス
///---------------------------------------------------
public class MonsterEvolutionPieceGroupTable : ScriptableObject {
	[SerializeField]
	protected MonsterEvolutionPieceGroupData[] data_list = new MonsterEvolutionPieceGroupData[]{};

	public MonsterEvolutionPieceGroupTable()
	{
	}

	public virtual string GetMasterTableName()
	{
		return "monster_evolution_piece_group_m.csv";
	}

	public MonsterEvolutionPieceGroupData[] GetAllData
 	{
		get
		{
		return data_list;
		}
	}

	public void AddData(MonsterEvolutionPieceGroupData item)
	{
	    Array.Resize(ref data_list, data_list.Length + 1);
		data_list[data_list.Length - 1] = item;
	}

	public string Dump(MonsterEvolutionPieceGroupTable table)
	{
		// With no rows the loop is skipped, and Dump logs and returns only "\n".
		IEnumerable<MonsterEvolutionPieceGroupData> the_list = table.GetAllData.Select(x => x);

		string str = string.Empty;
		foreach(var elem in the_list)
		{
			// Four int columns per row; ids 1, 20 and 305 with num_ 3 dump as "1,20,305,3", and a
			// row added without setting its fields dumps as "0,0,0,0".
			str += elem.MonsterEvolutionPieceGroupId + ",";
			str += elem.GroupId + ",";
			str += elem.MonsterEvolutionPieceId + ",";
			str += elem.Num + "" + "\n";
		}
		
		str += "\n";
		Debug.Log(str);
		return str;
	}

	[Serializable]
	[CpLuaClass("MonsterEvolutionPieceGroupData")]
	public class MonsterEvolutionPieceGroupData
	{
		public int monster_evolution_piece_group_id_ = 0;
		public int group_id_ = 0;
		public int monster_evolution_piece_id_ = 0;
		public int num_ = 0;

		public int MonsterEvolutionPieceGroupId { get { return monster_evolution_piece_group_id_; } }
		public int GroupId { get { return group_id_; } }
		public int MonsterEvolutionPieceId { get { return monster_evolution_piece_id_; } }
		public int Num { get { return num_; } }
	}
}
