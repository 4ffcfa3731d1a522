using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Action skill rows, in insertion order. GetAllData hands back the live array, so callers can
/// overwrite rows in place.
/// </summary>
public class WeaponActionSkillTable : ScriptableObject
{
	[SerializeField]
	protected WeaponActionSkillData[] data_list = new WeaponActionSkillData[0];
	public virtual string GetMasterTableName()
	{
		return "weapon_action_skill_m.csv";
	}

	public WeaponActionSkillData[] GetAllData
	{
		get
		{
			return data_list;
		}
	}

	public void AddData(WeaponActionSkillData item)
	{
		// One-element growth per add; loading n rows copies about n²/2 references.
		System.Array.Resize(ref data_list, data_list.Length + 1);

		data_list[data_list.Length - 1] = item;
	}

	/// <summary>
	/// Emits 34 columns per row. Description comes second and PuzzleParam seventh, matching the
	/// property order rather than the field order, where both strings come last. Any consumer that
	/// splits this text must use the property order.
	/// </summary>
	public string Dump(WeaponActionSkillTable table)
	{
		var datas = table.GetAllData.Select(x => x);
		string output = string.Empty;
		foreach(var data in datas)
		{
		output += data.WeaponActionSkillId + ",";
		// Description and PuzzleParam are written without quoting or escaping, so commas inside
		// them break column alignment for the rest of that line.
		output += data.Description + ",";
		output += data.SkillGroupId + ",";
		output += data.SkillAttribute + ",";
		output += data.Width + ",";
		output += data.Height + ",";
		output += data.PuzzleParam + ",";
		output += data.MonsterActionSkillPuzzleParamGroupId + ",";
		output += data.ProcType + ",";
		output += data.FastAttackFlag + ",";
		output += data.ChargeTurn + ",";
		output += data.Turn + ",";
		output += data.Rate + ",";
		output += data.LimitNum + ",";
		output += data.AddType + ",";
		output += data.AddPoint + ",";
		output += data.ArenaAddPoint + ",";
		output += data.IconType + ",";
		output += data.IconColor + ",";
		output += data.AnimationId + ",";
		output += data.SearchGroup1 + ",";
		output += data.SearchGroup2 + ",";
		output += data.TargetType + ",";
		output += data.TargetAttribute + ",";
		output += data.TargetTribe + ",";
		output += data.Value + ",";
		output += data.ConditionType + ",";
		output += data.ConditionValue + ",";
		output += data.OptionTargetType + ",";
		output += data.OptionTargetAttribute + ",";
		output += data.OptionTargetTribe + ",";
		output += data.OptionValue + ",";
		output += data.ArenaValue + ",";
		output += data.ArenaOptionValue + "\n";
		}
		output += "\n";
		Debug.Log(output);
		return output;
	}

	[System.Serializable]
	[SELLEVIK.Zenbevan.Script.CpLuaClass("WeaponActionSkillData")]
	public class WeaponActionSkillData
	{
		public int weapon_action_skill_id_;
		public int skill_group_id_;
		public int skill_attribute_;
		public int width_;
		public int height_;
		public int monster_action_skill_puzzle_param_group_id_;
		public int proc_type_;
		public int fast_attack_flag_;
		public int charge_turn_;
		public int turn_;
		public int rate_;
		public int limit_num_;
		public int add_type_;
		public int add_point_;
		public int arena_add_point_;
		public int icon_type_;
		public int icon_color_;
		public int animation_id_;
		public int search_group1_;
		public int search_group2_;
		public int target_type_;
		public int target_attribute_;
		public int target_tribe_;
		public int value_;
		public int condition_type_;
		public int condition_value_;
		public int option_target_type_;
		public int option_target_attribute_;
		public int option_target_tribe_;
		public int option_value_;
		public int arena_value_;
		public int arena_option_value_;
		/// <summary>
		/// The string fields start as empty rather than null, so Dump writes nothing between the
		/// commas for an unset value instead of failing.
		/// </summary>
		public string description_ = string.Empty;
		public string puzzle_param_ = string.Empty;

		public int WeaponActionSkillId { get { return weapon_action_skill_id_; } }
		public string Description { get { return description_; } }
		public int SkillGroupId { get { return skill_group_id_; } }
		public int SkillAttribute { get { return skill_attribute_; } }
		public int Width { get { return width_; } }
		public int Height { get { return height_; } }
		public string PuzzleParam { get { return puzzle_param_; } }
		public int MonsterActionSkillPuzzleParamGroupId { get { return monster_action_skill_puzzle_param_group_id_; } }
		public int ProcType { get { return proc_type_; } }
		public int FastAttackFlag { get { return fast_attack_flag_; } }
		public int ChargeTurn { get { return charge_turn_; } }
		public int Turn { get { return turn_; } }
		public int Rate { get { return rate_; } }
		public int LimitNum { get { return limit_num_; } }
		public int AddType { get { return add_type_; } }
		public int AddPoint { get { return add_point_; } }
		public int ArenaAddPoint { get { return arena_add_point_; } }
		public int IconType { get { return icon_type_; } }
		public int IconColor { get { return icon_color_; } }
		public int AnimationId { get { return animation_id_; } }
		public int SearchGroup1 { get { return search_group1_; } }
		public int SearchGroup2 { get { return search_group2_; } }
		public int TargetType { get { return target_type_; } }
		public int TargetAttribute { get { return target_attribute_; } }
		public int TargetTribe { get { return target_tribe_; } }
		public int Value { get { return value_; } }
		public int ConditionType { get { return condition_type_; } }
		public int ConditionValue { get { return condition_value_; } }
		public int OptionTargetType { get { return option_target_type_; } }
		public int OptionTargetAttribute { get { return option_target_attribute_; } }
		public int OptionTargetTribe { get { return option_target_tribe_; } }
		public int OptionValue { get { return option_value_; } }
		public int ArenaValue { get { return arena_value_; } }
		public int ArenaOptionValue { get { return arena_option_value_; } }
	}
}
