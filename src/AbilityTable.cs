/*
 * Stores ability records in a serialized array on a Unity asset and reports the CSV sheet name
 * they belong to. Callers grow the table row by row with AddData, read the stored array directly
 * from GetAllData, and use Dump to log the rows in column order. Each row keeps its values in
 * public fields and exposes them through read-only properties.
 */
using System;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;


public class AbilityTable : ScriptableObject
{
	[SerializeField]
	protected AbilityData[] data_list = new AbilityData[] { };

	public virtual string GetMasterTableName ()
	{
		return "ability_m.csv";
	}

	public AbilityData[] GetAllData { get { return data_list; } }

	public void AddData (AbilityData item)
	{
		System.Array.Resize (ref data_list, data_list.Length + 1);
		data_list [data_list.Length - 1] = item;
	}

	/// <summary>
	/// Dump reads the table passed in, not this instance. Each row becomes eighteen values joined
	/// by commas in field order and ended by a newline, and one extra newline closes the text, so
	/// an empty table yields just "\n". Name and Description are inserted as they are, with no
	/// quoting.
	/// </summary>
	public string Dump (AbilityTable table)
	{
		var dumpInfo = table.GetAllData.Select (x => x);
		string resultStr = string.Empty;
		foreach (var data in dumpInfo) {
			resultStr += data.AbilityId + ",";
			resultStr += data.Name + ",";
			resultStr += data.Description + ",";
			resultStr += data.AbilityGroupId + ",";
			resultStr += data.Rank + ",";
			resultStr += data.Type + ",";
			resultStr += data.Attribute + ",";
			resultStr += data.Tribe + ",";
			resultStr += data.ConditionType + ",";
			resultStr += data.TriggerType + ",";
			resultStr += data.TriggerId + ",";
			resultStr += data.IconId + ",";
			resultStr += data.AnimationLevel + ",";
			resultStr += data.EffectValue + ",";
			resultStr += data.ArenaEffectValue + ",";
			resultStr += data.OptionValue + ",";
			resultStr += data.SearchGroup1 + ",";
			resultStr += data.SearchGroup2 + "\n";
		}
		resultStr += "\n";
		Debug.Log (resultStr);
		return resultStr;
	}

	[System.Serializable]
	[CpLuaClass("AbilityData")]
	public class AbilityData
	{
		public int ability_id_;
		/// <summary>
		/// Text columns start as empty strings, so a newly constructed row never holds null text.
		/// </summary>
		public string name_ = string.Empty;
		public string description_ = string.Empty;
		public int ability_group_id_;
		public int rank_;
		public int type_;
		public int attribute_;
		public int tribe_;
		public int condition_type_;
		public int trigger_type_;
		public int trigger_id_;
		public int icon_id_;
		public int animation_level_;
		public int effect_value_;
		public int arena_effect_value_;
		public int option_value_;
		public int search_group1_;
		public int search_group2_;

		/// <summary>
		/// The properties give read-only access, while the public fields stay writable and are what
		/// Unity serializes for this Serializable class.
		/// </summary>
		public int AbilityId { get { return ability_id_;}}
		public string Name { get { return name_;}}
		public string Description { get { return description_;}}
		public int AbilityGroupId { get { return ability_group_id_;}}
		public int Rank { get { return rank_;}}
		public int Type { get { return type_;}}
		public int Attribute { get { return attribute_;}}
		public int Tribe { get { return tribe_;}}
		public int ConditionType { get { return condition_type_;}}
		public int TriggerType { get { return trigger_type_;}}
		public int TriggerId { get { return trigger_id_;}}
		public int IconId { get { return icon_id_;}}
		public int AnimationLevel { get { return animation_level_;}}
		public int EffectValue { get { return effect_value_;}}
		public int ArenaEffectValue { get { return arena_effect_value_;}}
		public int OptionValue { get { return option_value_;}}
		public int SearchGroup1 { get { return search_group1_;}}
		public int SearchGroup2 { get { return search_group2_;}}
	}
}
