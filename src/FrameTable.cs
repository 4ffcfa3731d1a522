/*
 * Stores frame rows, each with an id, a name, an icon id, detail text, a grade name and a clear
 * count, in a serialized array on a Unity asset named for its CSV sheet. Rows are appended with
 * AddData and written out by Dump.
 */
using System;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;


public class FrameTable : ScriptableObject
{
	[SerializeField]
	protected FrameData[] data_list = new FrameData[] { };

	public virtual string GetMasterTableName ()
	{
		return "frame_m.csv";
	}

	public FrameData[] GetAllData { get { return data_list; } }

	public void AddData (FrameData item)
	{
		System.Array.Resize (ref data_list, data_list.Length + 1);
		data_list [data_list.Length - 1] = item;
	}

	public string Dump (FrameTable table)
	{
		var dumpInfo = table.GetAllData.Select (x => x);
		string resultStr = string.Empty;
		foreach (var data in dumpInfo) {
			resultStr += data.FrameId + ",";
			resultStr += data.FrameName + ",";
			resultStr += data.FrameIconId + ",";
			resultStr += data.FrameDetail + ",";
			resultStr += data.FrameGradeName + ",";
			resultStr += data.ClearNum + "\n";
		}
		resultStr += "\n";
		Debug.Log (resultStr);
		return resultStr;
	}

	[System.Serializable]
	[CpLuaClass("FrameData")]
	public class FrameData
	{
		public int frame_id_;
		/// <summary>
		/// Three of the six columns are text and start as empty strings, so Dump prints an unfilled
		/// row as "0,,0,,,0".
		/// </summary>
		public string frame_name_ = string.Empty;
		public int frame_icon_id_;
		public string frame_detail_ = string.Empty;
		public string frame_grade_name_ = string.Empty;
		public int clear_num_;

		public int FrameId { get { return frame_id_;}}
		public string FrameName { get { return frame_name_;}}
		public int FrameIconId { get { return frame_icon_id_;}}
		public string FrameDetail { get { return frame_detail_;}}
		public string FrameGradeName { get { return frame_grade_name_;}}
		public int ClearNum { get { return clear_num_;}}
	}
}
