/*
 * Holds banner rows in a serialized array on a Unity asset tied to a CSV sheet name. AddData
 * appends a row, GetAllData returns the stored array, and Dump logs and returns the rows as
 * comma-separated text.
 */
using System;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;


public class BannerTable : ScriptableObject
{
	[SerializeField]
	protected BannerData[] data_list = new BannerData[] { };

	public virtual string GetMasterTableName ()
	{
		return "banner_m.csv";
	}

	public BannerData[] GetAllData { get { return data_list; } }

	public void AddData (BannerData item)
	{
		System.Array.Resize (ref data_list, data_list.Length + 1);
		data_list [data_list.Length - 1] = item;
	}

	public string Dump (BannerTable table)
	{
		var dumpInfo = table.GetAllData.Select (x => x);
		string resultStr = string.Empty;
		foreach (var data in dumpInfo) {
			resultStr += data.BannerId + ",";
			resultStr += data.Type + ",";
			resultStr += data.ManageId + ",";
			// DlPath is the last column, so it carries the row's newline; a banner with id 3, type
			// 1, manage id 7 and path "a/b" dumps as "3,1,7,a/b".
			resultStr += data.DlPath + "\n";
		}
		resultStr += "\n";
		Debug.Log (resultStr);
		return resultStr;
	}

	[System.Serializable]
	[CpLuaClass("BannerData")]
	public class BannerData
	{
		public int banner_id_;
		public int type_;
		public int manage_id_;
		public string dl_path_ = string.Empty;

		public int BannerId { get { return banner_id_;}}
		public int Type { get { return type_;}}
		public int ManageId { get { return manage_id_;}}
		public string DlPath { get { return dl_path_;}}
	}
}
