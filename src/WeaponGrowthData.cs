using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Weapon growth rows in insertion order; several rows can share the same WeaponId, since nothing
/// checks for duplicates.
/// </summary>
public class WeaponGrowthTable : ScriptableObject
{
	[SerializeField]
	protected WeaponGrowthData[] data_list = new WeaponGrowthData[0];
	public virtual string GetMasterTableName()
	{
		return "weapon_growth_m.csv";
	}

	public WeaponGrowthData[] GetAllData
	{
		get
		{
			return data_list;
		}
	}

	public void AddData(WeaponGrowthData item)
	{
		// Grows by one per call, which makes bulk loading quadratic.
		System.Array.Resize(ref data_list, data_list.Length + 1);

		data_list[data_list.Length - 1] = item;
	}

	/// <summary>
	/// Seven columns per row, with WeaponName fourth although it is declared last among the fields.
	/// Ends with an extra blank line.
	/// </summary>
	public string Dump(WeaponGrowthTable table)
	{
		var datas = table.GetAllData.Select(x => x);
		string output = string.Empty;
		foreach(var data in datas)
		{
		output += data.WeaponGrowthId + ",";
		output += data.WeaponId + ",";
		output += data.Soul + ",";
		// The name is written unquoted, so a comma in it misaligns the ImgId column.
		output += data.WeaponName + ",";
		output += data.WeaponSkillId + ",";
		output += data.AbilityId + ",";
		output += data.ImgId + "\n";
		}
		output += "\n";
		Debug.Log(output);
		return output;
	}

	[System.Serializable]
	[SELLEVIK.Zenbevan.Script.CpLuaClass("WeaponGrowthData")]
	public class WeaponGrowthData
	{
		public int weapon_growth_id_;
		public int weapon_id_;
		public int soul_;
		public int weapon_skill_id_;
		public int ability_id_;
		public int img_id_;
		public string weapon_name_ = string.Empty;

		public int WeaponGrowthId { get { return weapon_growth_id_; } }
		public int WeaponId { get { return weapon_id_; } }
		public int Soul { get { return soul_; } }
		public string WeaponName { get { return weapon_name_; } }
		public int WeaponSkillId { get { return weapon_skill_id_; } }
		public int AbilityId { get { return ability_id_; } }
		public int ImgId { get { return img_id_; } }
	}
}
