/*
 * Keeps mapping rows that pair a brother ability group with counts and five attribute slots, in a
 * serialized array on a Unity asset named for its CSV sheet. AddData grows the array by one per
 * call, GetAllData returns the array itself, and Dump prints every row as ten comma-separated
 * values followed by a newline.
 */
using System;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;


public class BrotherAbilityMappingTable : ScriptableObject
{
	[SerializeField]
	protected BrotherAbilityMappingData[] data_list = new BrotherAbilityMappingData[] { };

	public virtual string GetMasterTableName ()
	{
		return "brother_ability_mapping_m.csv";
	}

	public BrotherAbilityMappingData[] GetAllData { get { return data_list; } }

	/// <summary>
	/// A null item is stored as given; Dump would then throw NullReferenceException when it reads
	/// that row's properties.
	/// </summary>
	public void AddData (BrotherAbilityMappingData item)
	{
		System.Array.Resize (ref data_list, data_list.Length + 1);
		data_list [data_list.Length - 1] = item;
	}

	public string Dump (BrotherAbilityMappingTable table)
	{
		var dumpInfo = table.GetAllData.Select (x => x);
		string resultStr = string.Empty;
		foreach (var data in dumpInfo) {
			resultStr += data.BrotherAbilityMappingId + ",";
			resultStr += data.BrotherAbilityGroupId + ",";
			resultStr += data.BrotherNum + ",";
			resultStr += data.GuestsNum + ",";
			resultStr += data.KindNum + ",";
			resultStr += data.Attribute1 + ",";
			resultStr += data.Attribute2 + ",";
			resultStr += data.Attribute3 + ",";
			resultStr += data.Attribute4 + ",";
			resultStr += data.Attribute5 + "\n";
		}
		resultStr += "\n";
		Debug.Log (resultStr);
		return resultStr;
	}

	[System.Serializable]
	[CpLuaClass("BrotherAbilityMappingData")]
	public class BrotherAbilityMappingData
	{
		public int brother_ability_mapping_id_;
		public int brother_ability_group_id_;
		public int brother_num_;
		public int guests_num_;
		public int kind_num_;
		/// <summary>
		/// The five attribute slots are separate numbered fields rather than an array, and Dump
		/// writes them in order 1 to 5 as the last five columns.
		/// </summary>
		public int attribute_1_;
		public int attribute_2_;
		public int attribute_3_;
		public int attribute_4_;
		public int attribute_5_;

		public int BrotherAbilityMappingId { get { return brother_ability_mapping_id_;}}
		public int BrotherAbilityGroupId { get { return brother_ability_group_id_;}}
		public int BrotherNum { get { return brother_num_;}}
		public int GuestsNum { get { return guests_num_;}}
		public int KindNum { get { return kind_num_;}}
		public int Attribute1 { get { return attribute_1_;}}
		public int Attribute2 { get { return attribute_2_;}}
		public int Attribute3 { get { return attribute_3_;}}
		public int Attribute4 { get { return attribute_4_;}}
		public int Attribute5 { get { return attribute_5_;}}
	}
}
