using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Weapon master rows, kept in insertion order; GetAllData returns the backing array itself, not a
/// copy.
/// </summary>
public class WeaponTable : ScriptableObject
{
	[SerializeField]
	protected WeaponData[] data_list = new WeaponData[0];
	public virtual string GetMasterTableName()
	{
		return "weapon_m.csv";
	}

	public WeaponData[] GetAllData
	{
		get
		{
			return data_list;
		}
	}

	public void AddData(WeaponData item)
	{
		// Every add reallocates and copies the array, and a reference obtained earlier from
		// GetAllData goes stale after it.
		System.Array.Resize(ref data_list, data_list.Length + 1);

		data_list[data_list.Length - 1] = item;
	}

	/// <summary>
	/// Fifteen columns per row in property order, so the strings Name, Description and MovieUrl are
	/// interleaved with the numbers. An empty table still returns "\n" and logs it.
	/// </summary>
	public string Dump(WeaponTable table)
	{
		var datas = table.GetAllData.Select(x => x);
		string output = string.Empty;
		foreach(var data in datas)
		{
		output += data.WeaponId + ",";
		output += data.Name + ",";
		output += data.Description + ",";
		output += data.CategoryId + ",";
		output += data.Rarity + ",";
		output += data.Attribute + ",";
		output += data.EquipType + ",";
		output += data.EquipValue + ",";
		output += data.MonsterCategoryId + ",";
		output += data.AssetCategory + ",";
		output += data.AssetValue + ",";
		output += data.AssetNum + ",";
		output += data.SoulItemGroupId + ",";
		// MovieUrl and the other strings go out unescaped, so a comma in any of them shifts the
		// following columns.
		output += data.MovieUrl + ",";
		output += data.ReleaseFlg + "\n";
		}
		output += "\n";
		Debug.Log(output);
		return output;
	}

	[System.Serializable]
	[SELLEVIK.Zenbevan.Script.CpLuaClass("WeaponData")]
	public class WeaponData
	{
		public int weapon_id_;
		public int category_id_;
		public int rarity_;
		public int attribute_;
		public int equip_type_;
		public int equip_value_;
		public int monster_category_id_;
		public int asset_category_;
		public int asset_value_;
		public int asset_num_;
		public int soul_item_group_id_;
		public int release_flg_;
		public string name_ = string.Empty;
		public string description_ = string.Empty;
		public string movie_url_ = string.Empty;

		public int WeaponId { get { return weapon_id_; } }
		public string Name { get { return name_; } }
		public string Description { get { return description_; } }
		public int CategoryId { get { return category_id_; } }
		public int Rarity { get { return rarity_; } }
		public int Attribute { get { return attribute_; } }
		public int EquipType { get { return equip_type_; } }
		public int EquipValue { get { return equip_value_; } }
		public int MonsterCategoryId { get { return monster_category_id_; } }
		public int AssetCategory { get { return asset_category_; } }
		public int AssetValue { get { return asset_value_; } }
		public int AssetNum { get { return asset_num_; } }
		public int SoulItemGroupId { get { return soul_item_group_id_; } }
		public string MovieUrl { get { return movie_url_; } }
		public int ReleaseFlg { get { return release_flg_; } }
	}
}
