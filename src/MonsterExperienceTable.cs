/*
 * Holds rows of four ints, an id, an experience type, a level and an experience amount, in a
 * serialized array on a Unity ScriptableObject. AddData appends rows one at a time, and GetAllData
 * returns the live array. Dump lists a given table's rows as comma-separated lines, logs them and
 * returns the text. GetMasterTableName names the CSV file behind the table.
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
public class MonsterExperienceTable : ScriptableObject {
	[SerializeField]
	protected MonsterExperienceData[] data_list = new MonsterExperienceData[]{};

	public MonsterExperienceTable()
	{
	}

	public virtual string GetMasterTableName()
	{
		return "monster_experience_m.csv";
	}

	public MonsterExperienceData[] GetAllData
 	{
		get
		{
		return data_list;
		}
	}

	public void AddData(MonsterExperienceData item)
	{
	    Array.Resize(ref data_list, data_list.Length + 1);
		data_list[data_list.Length - 1] = item;
	}

	public string Dump(MonsterExperienceTable table)
	{
		IEnumerable<MonsterExperienceData> the_list = table.GetAllData.Select(x => x);

		string str = string.Empty;
		foreach(var elem in the_list)
		{
			// A row with monster_experience_id_ 1, experience_type_ 2, level_ 10 and
			// experience_num_ 500 is written as "1,2,10,500".
			str += elem.MonsterExperienceId + ",";
			str += elem.ExperienceType + ",";
			str += elem.Level + ",";
			str += elem.ExperienceNum + "" + "\n";
		}
		
		// Debug.Log receives all rows as one message joined by newlines, and the same string is
		// returned to the caller.
		str += "\n";
		Debug.Log(str);
		return str;
	}

	[Serializable]
	[CpLuaClass("MonsterExperienceData")]
	public class MonsterExperienceData
	{
		public int monster_experience_id_ = 0;
		public int experience_type_ = 0;
		public int level_ = 0;
		public int experience_num_ = 0;

		public int MonsterExperienceId { get { return monster_experience_id_; } }
		public int ExperienceType { get { return experience_type_; } }
		public int Level { get { return level_; } }
		public int ExperienceNum { get { return experience_num_; } }
	}
}
