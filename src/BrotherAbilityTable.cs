/*
 * Holds brother ability rows, each linking a group id and a name to an ability id, in a serialized
 * array on a Unity asset tied to a CSV sheet name. Rows are appended with AddData, read back
 * through GetAllData, and logged by Dump as comma-separated lines.
 */
using System;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;


public class BrotherAbilityTable : ScriptableObject
{
	[SerializeField]
	protected BrotherAbilityData[] data_list = new BrotherAbilityData[] { };

	public virtual string GetMasterTableName ()
	{
		return "brother_ability_m.csv";
	}

	public BrotherAbilityData[] GetAllData { get { return data_list; } }

	public void AddData (BrotherAbilityData item)
	{
		System.Array.Resize (ref data_list, data_list.Length + 1);
		data_list [data_list.Length - 1] = item;
	}

	public string Dump (BrotherAbilityTable table)
	{
		// The loop walks the argument's array, so calling Dump on one asset and passing another
		// table prints the other table's rows.
		var dumpInfo = table.GetAllData.Select (x => x);
		string resultStr = string.Empty;
		foreach (var data in dumpInfo) {
			resultStr += data.BrotherAbilityId + ",";
			resultStr += data.BrotherAbilityGroupId + ",";
			resultStr += data.Name + ",";
			resultStr += data.AbilityId + "\n";
		}
		resultStr += "\n";
		Debug.Log (resultStr);
		return resultStr;
	}

	[System.Serializable]
	[CpLuaClass("BrotherAbilityData")]
	public class BrotherAbilityData
	{
		public int brother_ability_id_;
		public int brother_ability_group_id_;
		public string name_ = string.Empty;
		public int ability_id_;

		public int BrotherAbilityId { get { return brother_ability_id_;}}
		public int BrotherAbilityGroupId { get { return brother_ability_group_id_;}}
		public string Name { get { return name_;}}
		public int AbilityId { get { return ability_id_;}}
	}
}
