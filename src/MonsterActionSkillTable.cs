/*
 * Holds monster action skill rows, each with 45 values, in a serialized array on a Unity
 * ScriptableObject. Rows are added one at a time by AddData and read back as the live array
 * through GetAllData. Dump walks a given table in array order, writes one comma-separated line per
 * row with columns in field order, logs the whole text and returns it. GetMasterTableName ties the
 * asset to its CSV file name.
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
public class MonsterActionSkillTable : ScriptableObject {
	/// <summary>
	/// Unity serializes this array into the asset; its element type is marked [Serializable], which
	/// lets Unity store the nested rows.
	/// </summary>
	[SerializeField]
	protected MonsterActionSkillData[] data_list = new MonsterActionSkillData[]{};

	public MonsterActionSkillTable()
	{
	}

	/// <summary>
	/// Because the method is virtual, a subclass can return a different file name.
	/// </summary>
	public virtual string GetMasterTableName()
	{
		return "monster_action_skill_m.csv";
	}

	/// <summary>
	/// Returns the stored array itself rather than a copy, so a caller that writes into it changes
	/// the table's rows.
	/// </summary>
	public MonsterActionSkillData[] GetAllData
 	{
		get
		{
		return data_list;
		}
	}

	/// <summary>
	/// Each call makes the array one longer and copies every existing row, so building n rows this
	/// way copies 0+1+…+(n-1) references, which is 4,950 for 100 rows. A null item is stored as it
	/// is and makes Dump throw when it reaches that row.
	/// </summary>
	public void AddData(MonsterActionSkillData item)
	{
	    Array.Resize(ref data_list, data_list.Length + 1);
		data_list[data_list.Length - 1] = item;
	}

	/// <summary>
	/// Reads the table passed in, not necessarily this instance, and throws NullReferenceException
	/// if that argument is null.
	/// </summary>
	public string Dump(MonsterActionSkillTable table)
	{
		// Select(x => x) only wraps the array in a lazy identity projection; the foreach below
		// still visits rows in array order.
		IEnumerable<MonsterActionSkillData> the_list = table.GetAllData.Select(x => x);

		string str = string.Empty;
		foreach(var elem in the_list)
		{
			// Writes 45 columns per row, in the same order as the fields below and separated by 44
			// commas. A default row dumps with empty columns at positions 2, 3, 7 and 16, which
			// are the four string fields, and 0 in the other 41.
			str += elem.MonsterActionSkillId + ",";
			str += elem.Name + ",";
			str += elem.Description + ",";
			str += elem.SkillLargeGroupId + ",";
			str += elem.SkillGroupId + ",";
			str += elem.IconId + ",";
			str += elem.IconText + ",";
			str += elem.CutinType + ",";
			str += elem.AnimationId + ",";
			str += elem.AnimationLevel + ",";
			str += elem.Type + ",";
			str += elem.SkillAttribute + ",";
			str += elem.TargetType + ",";
			str += elem.Width + ",";
			str += elem.Height + ",";
			str += elem.PuzzleParam + ",";
			str += elem.ChargeTurn + ",";
			str += elem.LimitNum + ",";
			str += elem.Num + ",";
			str += elem.TargetAttribute + ",";
			str += elem.SubTargetAttribute + ",";
			str += elem.TargetTribe + ",";
			str += elem.ResultAttribute + ",";
			str += elem.ResultDetail + ",";
			str += elem.Turn + ",";
			str += elem.Rate + ",";
			str += elem.Point + ",";
			str += elem.ChainAddPoint + ",";
			str += elem.SpecialConditionType + ",";
			str += elem.SpecialConditionValue + ",";
			str += elem.OptionTargetType + ",";
			str += elem.OptionTargetAttribute + ",";
			str += elem.OptionTargetTribe + ",";
			str += elem.OptionResultAttribute + ",";
			str += elem.OptionTurn + ",";
			str += elem.OptionRate + ",";
			str += elem.OptionPoint + ",";
			str += elem.OptionChainAddPoint + ",";
			str += elem.ArenaPoint + ",";
			str += elem.ArenaChainAddPoint + ",";
			str += elem.ArenaOptionPoint + ",";
			str += elem.ArenaOptionChainAddPoint + ",";
			str += elem.SearchGroup1 + ",";
			str += elem.SearchGroup2 + ",";
			str += elem.MonsterActionSkillPuzzleParamGroupId + "" + "\n";
		}
		
		// The extra newline after the last row makes the output end with a blank line; with no
		// rows the result is just "\n".
		str += "\n";
		Debug.Log(str);
		return str;
	}

	/// <summary>
	/// One CSV row made of 41 int fields and 4 strings (name_, description_, icon_text_,
	/// puzzle_param_). The fields are public so Unity serializes them, and the read-only properties
	/// below return them unchanged.
	/// </summary>
	[Serializable]
	[CpLuaClass("MonsterActionSkillData")]
	public class MonsterActionSkillData
	{
		public int monster_action_skill_id_ = 0;
		public string name_ = string.Empty;
		public string description_ = string.Empty;
		public int skill_large_group_id_ = 0;
		public int skill_group_id_ = 0;
		public int icon_id_ = 0;
		public string icon_text_ = string.Empty;
		public int cutin_type_ = 0;
		public int animation_id_ = 0;
		public int animation_level_ = 0;
		public int type_ = 0;
		public int skill_attribute_ = 0;
		public int target_type_ = 0;
		public int width_ = 0;
		public int height_ = 0;
		/// <summary>
		/// puzzle_param_ is kept as raw text; nothing in this type parses it.
		/// </summary>
		public string puzzle_param_ = string.Empty;
		public int charge_turn_ = 0;
		public int limit_num_ = 0;
		public int num_ = 0;
		public int target_attribute_ = 0;
		public int sub_target_attribute_ = 0;
		public int target_tribe_ = 0;
		public int result_attribute_ = 0;
		public int result_detail_ = 0;
		public int turn_ = 0;
		public int rate_ = 0;
		public int point_ = 0;
		public int chain_add_point_ = 0;
		public int special_condition_type_ = 0;
		public int special_condition_value_ = 0;
		public int option_target_type_ = 0;
		public int option_target_attribute_ = 0;
		public int option_target_tribe_ = 0;
		public int option_result_attribute_ = 0;
		public int option_turn_ = 0;
		public int option_rate_ = 0;
		public int option_point_ = 0;
		public int option_chain_add_point_ = 0;
		public int arena_point_ = 0;
		public int arena_chain_add_point_ = 0;
		public int arena_option_point_ = 0;
		public int arena_option_chain_add_point_ = 0;
		public int search_group1_ = 0;
		public int search_group2_ = 0;
		public int monster_action_skill_puzzle_param_group_id_ = 0;

		/// <summary>
		/// These properties only read; to change a value, set the public backing field directly.
		/// </summary>
		public int MonsterActionSkillId { get { return monster_action_skill_id_; } }
		public string Name { get { return name_; } }
		public string Description { get { return description_; } }
		public int SkillLargeGroupId { get { return skill_large_group_id_; } }
		public int SkillGroupId { get { return skill_group_id_; } }
		public int IconId { get { return icon_id_; } }
		public string IconText { get { return icon_text_; } }
		public int CutinType { get { return cutin_type_; } }
		public int AnimationId { get { return animation_id_; } }
		public int AnimationLevel { get { return animation_level_; } }
		public int Type { get { return type_; } }
		public int SkillAttribute { get { return skill_attribute_; } }
		public int TargetType { get { return target_type_; } }
		public int Width { get { return width_; } }
		public int Height { get { return height_; } }
		public string PuzzleParam { get { return puzzle_param_; } }
		public int ChargeTurn { get { return charge_turn_; } }
		public int LimitNum { get { return limit_num_; } }
		public int Num { get { return num_; } }
		public int TargetAttribute { get { return target_attribute_; } }
		public int SubTargetAttribute { get { return sub_target_attribute_; } }
		public int TargetTribe { get { return target_tribe_; } }
		public int ResultAttribute { get { return result_attribute_; } }
		public int ResultDetail { get { return result_detail_; } }
		public int Turn { get { return turn_; } }
		public int Rate { get { return rate_; } }
		public int Point { get { return point_; } }
		public int ChainAddPoint { get { return chain_add_point_; } }
		public int SpecialConditionType { get { return special_condition_type_; } }
		public int SpecialConditionValue { get { return special_condition_value_; } }
		public int OptionTargetType { get { return option_target_type_; } }
		public int OptionTargetAttribute { get { return option_target_attribute_; } }
		public int OptionTargetTribe { get { return option_target_tribe_; } }
		public int OptionResultAttribute { get { return option_result_attribute_; } }
		public int OptionTurn { get { return option_turn_; } }
		public int OptionRate { get { return option_rate_; } }
		public int OptionPoint { get { return option_point_; } }
		public int OptionChainAddPoint { get { return option_chain_add_point_; } }
		public int ArenaPoint { get { return arena_point_; } }
		public int ArenaChainAddPoint { get { return arena_chain_add_point_; } }
		public int ArenaOptionPoint { get { return arena_option_point_; } }
		public int ArenaOptionChainAddPoint { get { return arena_option_chain_add_point_; } }
		public int SearchGroup1 { get { return search_group1_; } }
		public int SearchGroup2 { get { return search_group2_; } }
		public int MonsterActionSkillPuzzleParamGroupId { get { return monster_action_skill_puzzle_param_group_id_; } }
	}
}
