/*
 * Holds the world stage chunk master rows in a Unity asset; each row pairs a world stage value
 * with an asset category, value and count plus a lot value, and rows are appended, read back in
 * order and logged by Dump.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;

public class WorldStageChunkTable : ScriptableObject
{
    [SerializeField]
    protected WorldStageChunkData[] data_list = new WorldStageChunkData[0];

	//マスタCSVのファイル名取得
	public virtual string GetMasterTableName() { return "world_stage_chunk_m.csv"; }

	public WorldStageChunkData[] GetAllData { get { return data_list; } }

	//データの追加
	public void AddData(WorldStageChunkData item)
	{
		Array.Resize(ref data_list, data_list.Length + 1);
		// Stores the item by reference, so later changes to that object show in the table.
		data_list[data_list.Length - 1] = item;
	}

	/** デバッグログにCSV内容の一覧を出力する */
	public string Dump(WorldStageChunkTable table) {
		// Select(x => x) only wraps the array; iteration still visits rows in stored order.
		IEnumerable<WorldStageChunkData> src = table.GetAllData.Select (x => x);

		string dumpStr = string.Empty;
		foreach (WorldStageChunkData item in src) {
		dumpStr += item.WorldStageChunkId + ",";
		dumpStr += item.WorldStageId + ",";
		dumpStr += item.AssetCategory + ",";
		dumpStr += item.AssetValue + ",";
		dumpStr += item.AssetNum + ",";
		// Lot ends each line, so the six values of a row are joined by five commas.
		dumpStr += item.Lot + "\n";
		}
		dumpStr += "\n";
		Debug.Log (dumpStr);
		return dumpStr;

	}


	// CSV内 world_stage_chunk_m のデータクラス定義
	[Serializable]
	[CpLuaClass( "WorldStageChunkData" )]
	public class WorldStageChunkData
	{
		public int       world_stage_chunk_id_ = new int();
		public int       world_stage_id_ = new int();
		public int       asset_category_ = new int();
		public int       asset_value_ = new int();
		public int       asset_num_ = new int();
		/// <summary>
		/// Lot is a bare int; nothing in this class normalizes it or checks its range.
		/// </summary>
		public int       lot_ = new int();
		//ステージチャンクID
		public int WorldStageChunkId
		{
			get {
				return world_stage_chunk_id_;
			}
		}
		//ワールドステージマスタID
		public int WorldStageId
		{
			get {
				return world_stage_id_;
			}
		}
		//アセットカテゴリ
		public int AssetCategory
		{
			get {
				return asset_category_;
			}
		}
		//アセット値
		public int AssetValue
		{
			get {
				return asset_value_;
			}
		}
		//アセット数
		public int AssetNum
		{
			get {
				return asset_num_;
			}
		}
		//確率
		public int Lot
		{
			get {
				return lot_;
			}
		}
	}
}
