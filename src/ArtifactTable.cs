/*
 * Stores artifact records in a serialized array on a Unity asset and names the CSV sheet they
 * match. Rows are added one by one with AddData, which reallocates the array each time, and
 * GetAllData hands out that same array. Dump turns a table's rows into comma-separated lines and
 * sends them to the Unity log as well as returning them.
 */
using System;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;


public class ArtifactTable : ScriptableObject
{
	[SerializeField]
	protected ArtifactData[] data_list = new ArtifactData[] { };

	public virtual string GetMasterTableName ()
	{
		return "artifact_m.csv";
	}

	public ArtifactData[] GetAllData { get { return data_list; } }

	public void AddData (ArtifactData item)
	{
		System.Array.Resize (ref data_list, data_list.Length + 1);
		data_list [data_list.Length - 1] = item;
	}

	/// <summary>
	/// Each row is written as sixteen values in field order: three text columns after the id, then
	/// the numeric columns, with ArtifactExperienceType last and followed by a newline. An extra
	/// newline ends the whole text, and a table with no rows dumps as "\n".
	/// </summary>
	public string Dump (ArtifactTable table)
	{
		var dumpInfo = table.GetAllData.Select (x => x);
		string resultStr = string.Empty;
		foreach (var data in dumpInfo) {
			resultStr += data.ArtifactId + ",";
			resultStr += data.ArtifactName + ",";
			resultStr += data.ArtifactDescription + ",";
			resultStr += data.ArtifactSimpleDescription + ",";
			resultStr += data.ArtifactCategory + ",";
			resultStr += data.Rarity + ",";
			resultStr += data.Type + ",";
			resultStr += data.Attribute + ",";
			resultStr += data.Tribe + ",";
			resultStr += data.ConditionType + ",";
			resultStr += data.ArenaOnly + ",";
			resultStr += data.EffectValueMin + ",";
			resultStr += data.EffectValueMax + ",";
			resultStr += data.OptionValue + ",";
			resultStr += data.MaxLevel + ",";
			resultStr += data.ArtifactExperienceType + "\n";
		}
		resultStr += "\n";
		Debug.Log (resultStr);
		return resultStr;
	}

	[System.Serializable]
	[CpLuaClass("ArtifactData")]
	public class ArtifactData
	{
		public int artifact_id_;
		/// <summary>
		/// The three text fields default to empty strings, so an unfilled row never holds null
		/// text.
		/// </summary>
		public string artifact_name_ = string.Empty;
		public string artifact_description_ = string.Empty;
		public string artifact_simple_description_ = string.Empty;
		public int artifact_category_;
		public int rarity_;
		public int type_;
		public int attribute_;
		public int tribe_;
		public int condition_type_;
		public int arena_only_;
		public int effect_value_min_;
		public int effect_value_max_;
		public int option_value_;
		public int max_level_;
		public int artifact_experience_type_;

		/// <summary>
		/// Read-only properties mirror the public fields one to one.
		/// </summary>
		public int ArtifactId { get { return artifact_id_;}}
		public string ArtifactName { get { return artifact_name_;}}
		public string ArtifactDescription { get { return artifact_description_;}}
		public string ArtifactSimpleDescription { get { return artifact_simple_description_;}}
		public int ArtifactCategory { get { return artifact_category_;}}
		public int Rarity { get { return rarity_;}}
		public int Type { get { return type_;}}
		public int Attribute { get { return attribute_;}}
		public int Tribe { get { return tribe_;}}
		public int ConditionType { get { return condition_type_;}}
		public int ArenaOnly { get { return arena_only_;}}
		public int EffectValueMin { get { return effect_value_min_;}}
		public int EffectValueMax { get { return effect_value_max_;}}
		public int OptionValue { get { return option_value_;}}
		public int MaxLevel { get { return max_level_;}}
		public int ArtifactExperienceType { get { return artifact_experience_type_;}}
	}
}
