using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// One row per enhancement level entry, kept in insertion order.
/// </summary>
public class UserEnhanceTable : ScriptableObject
{
	[SerializeField]
	protected UserEnhanceData[] data_list = new UserEnhanceData[0];
	public virtual string GetMasterTableName()
	{
		return "user_enhance_m.csv";
	}

	public UserEnhanceData[] GetAllData
	{
		get
		{
			return data_list;
		}
	}

	public void AddData(UserEnhanceData item)
	{
		// Resizing by one on every add makes bulk loading quadratic in the row count.
		System.Array.Resize(ref data_list, data_list.Length + 1);

		data_list[data_list.Length - 1] = item;
	}

	/// <summary>
	/// Works on the argument table rather than this one. Three rows produce three lines plus a
	/// final empty line, and the same text is also logged.
	/// </summary>
	public string Dump(UserEnhanceTable table)
	{
		var datas = table.GetAllData.Select(x => x);
		string output = string.Empty;
		foreach(var data in datas)
		{
		output += data.UserEnhanceId + ",";
		output += data.Level + ",";
		output += data.AssetCategoryId + ",";
		output += data.AssetValue + ",";
		output += data.AssetNum + "\n";
		}
		output += "\n";
		Debug.Log(output);
		return output;
	}

	[System.Serializable]
	[SELLEVIK.Zenbevan.Script.CpLuaClass("UserEnhanceData")]
	public class UserEnhanceData
	{
		public int user_enhance_id_;
		public int level_;
		public int asset_category_id_;
		public int asset_value_;
		public int asset_num_;

		public int UserEnhanceId { get { return user_enhance_id_; } }
		public int Level { get { return level_; } }
		public int AssetCategoryId { get { return asset_category_id_; } }
		public int AssetValue { get { return asset_value_; } }
		public int AssetNum { get { return asset_num_; } }
	}
}
