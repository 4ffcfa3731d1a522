/*
 * Keeps frame condition rows, which tie a frame id to a condition type, a description, a condition
 * value and a sort id, in a serialized array on a Unity asset named for its CSV sheet. AddData
 * appends rows, GetAllData exposes the array, and Dump renders it as comma-separated text.
 */
using System;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;


public class FrameConditionTable : ScriptableObject
{
	[SerializeField]
	protected FrameConditionData[] data_list = new FrameConditionData[] { };

	public virtual string GetMasterTableName ()
	{
		return "frame_condition_m.csv";
	}

	public FrameConditionData[] GetAllData { get { return data_list; } }

	public void AddData (FrameConditionData item)
	{
		System.Array.Resize (ref data_list, data_list.Length + 1);
		data_list [data_list.Length - 1] = item;
	}

	public string Dump (FrameConditionTable table)
	{
		// Rows come out in the order they were stored, not by SortId; each row has six values,
		// with Description written unquoted in the fourth position, and an extra newline closes
		// the text.
		var dumpInfo = table.GetAllData.Select (x => x);
		string resultStr = string.Empty;
		foreach (var data in dumpInfo) {
			resultStr += data.FrameConditionId + ",";
			resultStr += data.FrameId + ",";
			resultStr += data.FrameConditionType + ",";
			resultStr += data.Description + ",";
			resultStr += data.ConditionValue + ",";
			resultStr += data.SortId + "\n";
		}
		resultStr += "\n";
		Debug.Log (resultStr);
		return resultStr;
	}

	[System.Serializable]
	[CpLuaClass("FrameConditionData")]
	public class FrameConditionData
	{
		public int frame_condition_id_;
		public int frame_id_;
		public int frame_condition_type_;
		public string description_ = string.Empty;
		public int condition_value_;
		public int sort_id_;

		public int FrameConditionId { get { return frame_condition_id_;}}
		public int FrameId { get { return frame_id_;}}
		public int FrameConditionType { get { return frame_condition_type_;}}
		public string Description { get { return description_;}}
		public int ConditionValue { get { return condition_value_;}}
		public int SortId { get { return sort_id_;}}
	}
}
