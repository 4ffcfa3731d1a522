/*
 * Keeps monster evolution piece rows in a serialized array that belongs to a Unity asset. New rows
 * go through AddData, which grows the array by one per call. GetAllData hands out the stored
 * array, and Dump produces comma-separated text for any table passed to it, sends that text to the
 * log and returns it. GetMasterTableName supplies the CSV file name.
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
public class MonsterEvolutionPieceTable : ScriptableObject {
	[SerializeField]
	protected MonsterEvolutionPieceData[] data_list = new MonsterEvolutionPieceData[]{};

	public MonsterEvolutionPieceTable()
	{
	}

	public virtual string GetMasterTableName()
	{
		return "monster_evolution_piece_m.csv";
	}

	public MonsterEvolutionPieceData[] GetAllData
 	{
		get
		{
		return data_list;
		}
	}

	public void AddData(MonsterEvolutionPieceData item)
	{
	    Array.Resize(ref data_list, data_list.Length + 1);
		data_list[data_list.Length - 1] = item;
	}

	public string Dump(MonsterEvolutionPieceTable table)
	{
		// GetAllData is read on the table passed in, so calling Dump on one instance with another
		// table logs the other table's rows.
		IEnumerable<MonsterEvolutionPieceData> the_list = table.GetAllData.Select(x => x);

		string str = string.Empty;
		foreach(var elem in the_list)
		{
			// Six columns per row; monster_evolution_piece_id_ 9 with rank_ 4, name_ left empty
			// and the other ints at 0 dumps as "9,,4,0,0,0".
			str += elem.MonsterEvolutionPieceId + ",";
			str += elem.Name + ",";
			str += elem.Rank + ",";
			str += elem.Attribute + ",";
			str += elem.Tribe + ",";
			str += elem.ExchangeCrystalNum + "" + "\n";
		}
		
		str += "\n";
		Debug.Log(str);
		return str;
	}

	[Serializable]
	[CpLuaClass("MonsterEvolutionPieceData")]
	public class MonsterEvolutionPieceData
	{
		public int monster_evolution_piece_id_ = 0;
		public string name_ = string.Empty;
		public int rank_ = 0;
		public int attribute_ = 0;
		public int tribe_ = 0;
		public int exchange_crystal_num_ = 0;

		public int MonsterEvolutionPieceId { get { return monster_evolution_piece_id_; } }
		public string Name { get { return name_; } }
		public int Rank { get { return rank_; } }
		public int Attribute { get { return attribute_; } }
		public int Tribe { get { return tribe_; } }
		public int ExchangeCrystalNum { get { return exchange_crystal_num_; } }
	}
}
