using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Skill genre rows, with the same shape and ParentId linkage as the ability genre table, kept in
/// insertion order.
/// </summary>
public class WikiSkillGenreTable : ScriptableObject
{
	[SerializeField]
	protected WikiSkillGenreData[] data_list = new WikiSkillGenreData[0];
	public virtual string GetMasterTableName()
	{
		return "wiki_skill_genre_m.csv";
	}

	public WikiSkillGenreData[] GetAllData
	{
		get
		{
			return data_list;
		}
	}

	public void AddData(WikiSkillGenreData item)
	{
		// Each add allocates a new array one element longer and copies the old rows.
		System.Array.Resize(ref data_list, data_list.Length + 1);

		data_list[data_list.Length - 1] = item;
	}

	/// <summary>
	/// Dumps the passed table, not this one; the output has five unquoted columns per row and ends
	/// with an extra newline.
	/// </summary>
	public string Dump(WikiSkillGenreTable table)
	{
		var datas = table.GetAllData.Select(x => x);
		string output = string.Empty;
		foreach(var data in datas)
		{
		output += data.WikiSkillGenreId + ",";
		output += data.Name + ",";
		output += data.ParentId + ",";
		output += data.Priority + ",";
		output += data.RelationFlg + "\n";
		}
		output += "\n";
		Debug.Log(output);
		return output;
	}

	[System.Serializable]
	[SELLEVIK.Zenbevan.Script.CpLuaClass("WikiSkillGenreData")]
	public class WikiSkillGenreData
	{
		public int wiki_skill_genre_id_;
		public int parent_id_;
		public int priority_;
		public int relation_flg_;
		public string name_ = string.Empty;

		public int WikiSkillGenreId { get { return wiki_skill_genre_id_; } }
		public string Name { get { return name_; } }
		public int ParentId { get { return parent_id_; } }
		public int Priority { get { return priority_; } }
		public int RelationFlg { get { return relation_flg_; } }
	}
}
