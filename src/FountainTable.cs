/*
 * Holds fountain rows, each with an id, a grade, a per-minute flow and a maximum flow, in a
 * serialized array on a Unity asset named for its CSV sheet. Rows are added with AddData and
 * listed by Dump as comma-separated text.
 */
using System;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;


public class FountainTable : ScriptableObject
{
	[SerializeField]
	protected FountainData[] data_list = new FountainData[] { };

	public virtual string GetMasterTableName ()
	{
		return "fountain_m.csv";
	}

	public FountainData[] GetAllData { get { return data_list; } }

	/// <summary>
	/// Each call copies every existing row into a new array, so adding n rows one at a time copies
	/// about n²/2 references in total.
	/// </summary>
	public void AddData (FountainData item)
	{
		System.Array.Resize (ref data_list, data_list.Length + 1);
		data_list [data_list.Length - 1] = item;
	}

	public string Dump (FountainTable table)
	{
		var dumpInfo = table.GetAllData.Select (x => x);
		string resultStr = string.Empty;
		foreach (var data in dumpInfo) {
			resultStr += data.FountainId + ",";
			resultStr += data.Grade + ",";
			resultStr += data.FlowPerMinutes + ",";
			resultStr += data.MaxFlow + "\n";
		}
		resultStr += "\n";
		Debug.Log (resultStr);
		return resultStr;
	}

	[System.Serializable]
	[CpLuaClass("FountainData")]
	public class FountainData
	{
		public int fountain_id_;
		public int grade_;
		public int flow_per_minutes_;
		public int max_flow_;

		public int FountainId { get { return fountain_id_;}}
		public int Grade { get { return grade_;}}
		public int FlowPerMinutes { get { return flow_per_minutes_;}}
		public int MaxFlow { get { return max_flow_;}}
	}
}
