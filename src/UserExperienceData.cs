using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Rows pairing a level with an experience amount, kept in insertion order.
/// </summary>
public class UserExperienceTable : ScriptableObject
{
	[SerializeField]
	protected UserExperienceData[] data_list = new UserExperienceData[0];
	public virtual string GetMasterTableName()
	{
		return "user_experience_m.csv";
	}

	public UserExperienceData[] GetAllData
	{
		get
		{
			return data_list;
		}
	}

	public void AddData(UserExperienceData item)
	{
		// Each add copies the whole array into a new one of length + 1.
		System.Array.Resize(ref data_list, data_list.Length + 1);

		data_list[data_list.Length - 1] = item;
	}

	/// <summary>
	/// Writes id, level and experience per line; with two rows the result is "a,b,c\nd,e,f\n\n".
	/// </summary>
	public string Dump(UserExperienceTable table)
	{
		var datas = table.GetAllData.Select(x => x);
		string output = string.Empty;
		foreach(var data in datas)
		{
		output += data.UserExperienceId + ",";
		output += data.Level + ",";
		output += data.ExperienceNum + "\n";
		}
		output += "\n";
		Debug.Log(output);
		return output;
	}

	[System.Serializable]
	[SELLEVIK.Zenbevan.Script.CpLuaClass("UserExperienceData")]
	public class UserExperienceData
	{
		public int user_experience_id_;
		public int level_;
		public int experience_num_;

		public int UserExperienceId { get { return user_experience_id_; } }
		public int Level { get { return level_; } }
		public int ExperienceNum { get { return experience_num_; } }
	}
}
