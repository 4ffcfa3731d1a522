using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Ability genre rows in insertion order. ParentId points at another row's id, but nothing here
/// checks that the parent exists or that the links form no cycle.
/// </summary>
public class WikiAbilityGenreTable : ScriptableObject
{
	[SerializeField]
	protected WikiAbilityGenreData[] data_list = new WikiAbilityGenreData[0];
	public virtual string GetMasterTableName()
	{
		return "wiki_ability_genre_m.csv";
	}

	public WikiAbilityGenreData[] GetAllData
	{
		get
		{
			return data_list;
		}
	}

	public void AddData(WikiAbilityGenreData item)
	{
		// Resizes by one each call, so loading cost is quadratic.
		System.Array.Resize(ref data_list, data_list.Length + 1);

		data_list[data_list.Length - 1] = item;
	}

	/// <summary>
	/// Five columns per row followed by a trailing empty line; a comma inside Name breaks the
	/// column split.
	/// </summary>
	public string Dump(WikiAbilityGenreTable table)
	{
		var datas = table.GetAllData.Select(x => x);
		string output = string.Empty;
		foreach(var data in datas)
		{
		output += data.WikiAbilityGenreId + ",";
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
	[SELLEVIK.Zenbevan.Script.CpLuaClass("WikiAbilityGenreData")]
	public class WikiAbilityGenreData
	{
		public int wiki_ability_genre_id_;
		public int parent_id_;
		public int priority_;
		public int relation_flg_;
		public string name_ = string.Empty;

		public int WikiAbilityGenreId { get { return wiki_ability_genre_id_; } }
		public string Name { get { return name_; } }
		public int ParentId { get { return parent_id_; } }
		public int Priority { get { return priority_; } }
		public int RelationFlg { get { return relation_flg_; } }
	}
}
