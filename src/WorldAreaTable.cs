/*
 * Holds the world area master rows in a Unity asset, appended one at a time and read back in
 * insertion order, with Dump writing them to the Unity console one comma-separated line per row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;

public class WorldAreaTable : ScriptableObject
{
    /// <summary>
    /// Starts as an empty array rather than null, so GetAllData and Dump work before any row is
    /// added.
    /// </summary>
    [SerializeField]
    protected WorldAreaData[] data_list = new WorldAreaData[0];

	//マスタCSVのファイル名取得
	public virtual string GetMasterTableName() { return "world_area_m.csv"; }

	public WorldAreaData[] GetAllData { get { return data_list; } }

	//データの追加
	public void AddData(WorldAreaData item)
	{
		Array.Resize(ref data_list, data_list.Length + 1);
		data_list[data_list.Length - 1] = item;
	}

	/** デバッグログにCSV内容の一覧を出力する */
	public string Dump(WorldAreaTable table) {
		IEnumerable<WorldAreaData> src = table.GetAllData.Select (x => x);

		string dumpStr = string.Empty;
		foreach (WorldAreaData item in src) {
		// Columns follow the property order; a row stored as null would throw a
		// NullReferenceException when its first property is read.
		dumpStr += item.WorldAreaId + ",";
		dumpStr += item.Type + ",";
		dumpStr += item.Priority + ",";
		dumpStr += item.Name + ",";
		dumpStr += item.OpenTime + ",";
		dumpStr += item.CloseTime + ",";
		dumpStr += item.PrerequisiteStageIds + ",";
		dumpStr += item.ViewStageIds + "\n";
		}
		dumpStr += "\n";
		Debug.Log (dumpStr);
		return dumpStr;

	}


	// CSV内 world_area_m のデータクラス定義
	[Serializable]
	[CpLuaClass( "WorldAreaData" )]
	public class WorldAreaData
	{
		public int       world_area_id_ = new int();
		public int       type_ = new int();
		public int       priority_ = new int();
		public String    name_ = string.Empty;
		/// <summary>
		/// Open and close times are kept as raw text; nothing here parses or compares them.
		/// </summary>
		public String    open_time_ = string.Empty;
		public String    close_time_ = string.Empty;
		/// <summary>
		/// Held as a single int; nothing in this class looks the stage up.
		/// </summary>
		public int       prerequisite_stage_ids_ = new int();
		public int       view_stage_ids_ = new int();
		//エリアID
		public int WorldAreaId
		{
			get {
				return world_area_id_;
			}
		}
		//エリアタイプ
		public int Type
		{
			get {
				return type_;
			}
		}
		//優先度
		public int Priority
		{
			get {
				return priority_;
			}
		}
		//エリアの名前
		public String Name
		{
			get {
				return name_;
			}
		}
		//オープン時間
		public String OpenTime
		{
			get {
				return open_time_;
			}
		}
		//終了時間
		public String CloseTime
		{
			get {
				return close_time_;
			}
		}
		//事前ステージ
		public int PrerequisiteStageIds
		{
			get {
				return prerequisite_stage_ids_;
			}
		}
		//ステージ表示
		public int ViewStageIds
		{
			get {
				return view_stage_ids_;
			}
		}
	}
}
