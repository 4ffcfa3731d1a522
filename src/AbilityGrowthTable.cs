/*
 * Holds ability growth records as a serialized array inside a Unity asset, tagged with the CSV
 * sheet name it corresponds to. Rows are appended one at a time with AddData and read back as the
 * live array through GetAllData. Dump renders any table's rows as comma-separated text and logs
 * it.
 */
using System;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;


public class AbilityGrowthTable : ScriptableObject
{
	[SerializeField]
	protected AbilityGrowthData[] data_list = new AbilityGrowthData[] { };

	public virtual string GetMasterTableName ()
	{
		return "ability_growth_m.csv";
	}

	public AbilityGrowthData[] GetAllData { get { return data_list; } }

	public void AddData (AbilityGrowthData item)
	{
		// Array.Resize allocates a new array one longer and copies the old rows into it, so an
		// array fetched earlier through GetAllData does not see the added item.
		System.Array.Resize (ref data_list, data_list.Length + 1);
		data_list [data_list.Length - 1] = item;
	}

	public string Dump (AbilityGrowthTable table)
	{
		var dumpInfo = table.GetAllData.Select (x => x);
		string resultStr = string.Empty;
		foreach (var data in dumpInfo) {
			resultStr += data.AbilityGrowthId + ",";
			resultStr += data.AbilityGroupId + ",";
			resultStr += data.MonsterId + ",";
			resultStr += data.GrowthPoint + ",";
			resultStr += data.AbilityId + "\n";
		}
		resultStr += "\n";
		Debug.Log (resultStr);
		return resultStr;
	}

	[System.Serializable]
	[CpLuaClass("AbilityGrowthData")]
	public class AbilityGrowthData
	{
		public int ability_growth_id_;
		public int ability_group_id_;
		public int monster_id_;
		public int growth_point_;
		public int ability_id_;

		public int AbilityGrowthId { get { return ability_growth_id_;}}
		public int AbilityGroupId { get { return ability_group_id_;}}
		public int MonsterId { get { return monster_id_;}}
		public int GrowthPoint { get { return growth_point_;}}
		public int AbilityId { get { return ability_id_;}}
	}
}
