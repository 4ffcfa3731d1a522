/*
 * Stores monster chunk rows as a serialized array inside a Unity asset. AddData extends the array
 * by one row per call, and GetAllData returns the array itself. Dump prints the rows of whichever
 * table it is given as comma-separated lines to the log and returns that text. GetMasterTableName
 * names the CSV file for these rows.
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
public class MonsterChunkTable : ScriptableObject {
	[SerializeField]
	protected MonsterChunkData[] data_list = new MonsterChunkData[]{};

	public MonsterChunkTable()
	{
	}

	public virtual string GetMasterTableName()
	{
		return "monster_chunk_m.csv";
	}

	public MonsterChunkData[] GetAllData
 	{
		get
		{
		return data_list;
		}
	}

	public void AddData(MonsterChunkData item)
	{
	    // Resize copies the rows into a new array, so an array read from GetAllData before this
	    // call keeps the old length.
	    Array.Resize(ref data_list, data_list.Length + 1);
		data_list[data_list.Length - 1] = item;
	}

	public string Dump(MonsterChunkTable table)
	{
		IEnumerable<MonsterChunkData> the_list = table.GetAllData.Select(x => x);

		string str = string.Empty;
		foreach(var elem in the_list)
		{
			// Six columns per row; monster_chunk_id_ 2, sort_id_ 1, monster_id_ 40 and need_num_
			// 10, with both strings left empty, dump as "2,1,,,40,10".
			str += elem.MonsterChunkId + ",";
			str += elem.SortId + ",";
			str += elem.Name + ",";
			str += elem.Description + ",";
			str += elem.MonsterId + ",";
			str += elem.NeedNum + "" + "\n";
		}
		
		str += "\n";
		Debug.Log(str);
		return str;
	}

	[Serializable]
	[CpLuaClass("MonsterChunkData")]
	public class MonsterChunkData
	{
		public int monster_chunk_id_ = 0;
		public int sort_id_ = 0;
		public string name_ = string.Empty;
		public string description_ = string.Empty;
		public int monster_id_ = 0;
		public int need_num_ = 0;

		public int MonsterChunkId { get { return monster_chunk_id_; } }
		public int SortId { get { return sort_id_; } }
		public string Name { get { return name_; } }
		public string Description { get { return description_; } }
		public int MonsterId { get { return monster_id_; } }
		public int NeedNum { get { return need_num_; } }
	}
}
