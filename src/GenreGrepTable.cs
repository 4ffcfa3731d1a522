/*
 * Keeps the rows of one master table inside a Unity asset. Rows live in the serialized data_list
 * array. AddData appends rows one at a time, and GetAllData hands back that same array. Dump turns
 * every row of a given table into comma-separated text, writes it to the Unity log and returns it.
 * GetMasterTableName supplies the CSV file name that goes with this table.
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
public class GenreGrepTable : ScriptableObject {
	[SerializeField]
	protected GenreGrepData[] data_list = new GenreGrepData[]{};

	public GenreGrepTable()
	{
	}

	public virtual string GetMasterTableName()
	{
		return "genre_grep_m.csv";
	}

	public GenreGrepData[] GetAllData
 	{
		get
		{
		return data_list;
		}
	}

	public void AddData(GenreGrepData item)
	{
	    // Array.Resize allocates a new array and copies the old rows into it, so an array taken
	    // earlier from GetAllData does not see rows added after it.
	    Array.Resize(ref data_list, data_list.Length + 1);
		data_list[data_list.Length - 1] = item;
	}

	public string Dump(GenreGrepTable table)
	{
		IEnumerable<GenreGrepData> the_list = table.GetAllData.Select(x => x);

		string str = string.Empty;
		foreach(var elem in the_list)
		{
			str += elem.GenreGrepId + ",";
			str += elem.Type + ",";
			str += elem.ArvalBytype + ",";
			str += elem.Name + ",";
			str += elem.Sort + "" + "\n";
		}
		
		str += "\n";
		Debug.Log(str);
		return str;
	}

	[Serializable]
	[CpLuaClass("GenreGrepData")]
	public class GenreGrepData
	{
		public int genre_grep_id_ = 0;
		public int type_ = 0;
		public string arval_bytype_ = string.Empty;
		public string name_ = string.Empty;
		public int sort_ = 0;

		public int GenreGrepId { get { return genre_grep_id_; } }
		public int Type { get { return type_; } }
		public string ArvalBytype { get { return arval_bytype_; } }
		public string Name { get { return name_; } }
		public int Sort { get { return sort_; } }
	}
}
