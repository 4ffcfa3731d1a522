/*
 * Stores named constant values, each with an id, a type, a name and an integer value, in a
 * serialized array on a Unity asset named for its CSV sheet. AddData appends rows, GetAllData
 * returns the stored array, and Dump writes the rows out as text.
 */
using System;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;


public class ConstantNumberTable : ScriptableObject
{
	[SerializeField]
	protected ConstantNumberData[] data_list = new ConstantNumberData[] { };

	public virtual string GetMasterTableName ()
	{
		return "constant_number_m.csv";
	}

	public ConstantNumberData[] GetAllData { get { return data_list; } }

	public void AddData (ConstantNumberData item)
	{
		System.Array.Resize (ref data_list, data_list.Length + 1);
		data_list [data_list.Length - 1] = item;
	}

	public string Dump (ConstantNumberTable table)
	{
		var dumpInfo = table.GetAllData.Select (x => x);
		string resultStr = string.Empty;
		foreach (var data in dumpInfo) {
			resultStr += data.ConstantNumberId + ",";
			resultStr += data.Type + ",";
			resultStr += data.Name + ",";
			// Value is written last, along with the newline; a row with id 5, type 1, name "Max"
			// and value 30 dumps as "5,1,Max,30".
			resultStr += data.Value + "\n";
		}
		resultStr += "\n";
		Debug.Log (resultStr);
		return resultStr;
	}

	[System.Serializable]
	[CpLuaClass("ConstantNumberData")]
	public class ConstantNumberData
	{
		public int constant_number_id_;
		public int type_;
		public string name_ = string.Empty;
		public int value_;

		public int ConstantNumberId { get { return constant_number_id_;}}
		public int Type { get { return type_;}}
		public string Name { get { return name_;}}
		public int Value { get { return value_;}}
	}
}
