/*
 * Holds the world lecture master rows in a Unity asset: each row names a stage and eight monster
 * slots, each an ID with a level, stored as separate numbered fields rather than a list. Rows are
 * appended with AddData, returned in insertion order by GetAllData, and logged by Dump as
 * comma-separated lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;

public class WorldLectureTable : ScriptableObject
{
    [SerializeField]
    protected WorldLectureData[] data_list = new WorldLectureData[0];

	//マスタCSVのファイル名取得
	public virtual string GetMasterTableName() { return "world_lecture_m.csv"; }

	/// <summary>
	/// Exposes the live array; indexing it by position follows the order rows were added.
	/// </summary>
	public WorldLectureData[] GetAllData { get { return data_list; } }

	//データの追加
	public void AddData(WorldLectureData item)
	{
		// Writing at Length - 1 after the resize fills the new last slot, so rows stay in the
		// order they were added.
		Array.Resize(ref data_list, data_list.Length + 1);
		data_list[data_list.Length - 1] = item;
	}

	/** デバッグログにCSV内容の一覧を出力する */
	public string Dump(WorldLectureTable table) {
		IEnumerable<WorldLectureData> src = table.GetAllData.Select (x => x);

		// Builds the text with repeated string concatenation; each += copies the text built so far
		// into a new string.
		string dumpStr = string.Empty;
		foreach (WorldLectureData item in src) {
		dumpStr += item.WorldLectureId + ",";
		dumpStr += item.StageId + ",";
		// Each monster ID is followed by its level, so slot k occupies columns 2k+1 and 2k+2 after
		// the lecture and stage IDs; slot 1 is columns 3 and 4, slot 8 is columns 17 and 18.
		dumpStr += item.MonsterId1 + ",";
		dumpStr += item.Level1 + ",";
		dumpStr += item.MonsterId2 + ",";
		dumpStr += item.Level2 + ",";
		dumpStr += item.MonsterId3 + ",";
		dumpStr += item.Level3 + ",";
		dumpStr += item.MonsterId4 + ",";
		dumpStr += item.Level4 + ",";
		dumpStr += item.MonsterId5 + ",";
		dumpStr += item.Level5 + ",";
		dumpStr += item.MonsterId6 + ",";
		dumpStr += item.Level6 + ",";
		dumpStr += item.MonsterId7 + ",";
		dumpStr += item.Level7 + ",";
		dumpStr += item.MonsterId8 + ",";
		dumpStr += item.Level8 + "\n";
		}
		dumpStr += "\n";
		Debug.Log (dumpStr);
		return dumpStr;

	}


	// CSV内 world_lecture_m のデータクラス定義
	[Serializable]
	[CpLuaClass( "WorldLectureData" )]
	public class WorldLectureData
	{
		public int       world_lecture_id_ = new int();
		public int       stage_id_ = new int();
		public int       monster_id1_ = new int();
		/// <summary>
		/// Level fields carry an underscore before the digit, unlike the monster ID fields; the
		/// Level1 to Level8 properties hide this difference.
		/// </summary>
		public int       level_1_ = new int();
		public int       monster_id2_ = new int();
		public int       level_2_ = new int();
		public int       monster_id3_ = new int();
		public int       level_3_ = new int();
		public int       monster_id4_ = new int();
		public int       level_4_ = new int();
		public int       monster_id5_ = new int();
		public int       level_5_ = new int();
		public int       monster_id6_ = new int();
		public int       level_6_ = new int();
		public int       monster_id7_ = new int();
		public int       level_7_ = new int();
		/// <summary>
		/// A slot that was never set reads as monster ID 0 at level 0, because every field starts
		/// at 0.
		/// </summary>
		public int       monster_id8_ = new int();
		public int       level_8_ = new int();
		//講義ID
		public int WorldLectureId
		{
			get {
				return world_lecture_id_;
			}
		}
		//ステージID
		public int StageId
		{
			get {
				return stage_id_;
			}
		}
		//モンスターID1
		public int MonsterId1
		{
			get {
				return monster_id1_;
			}
		}
		//モンスターレベル1
		public int Level1
		{
			get {
				return level_1_;
			}
		}
		//モンスターID2
		public int MonsterId2
		{
			get {
				return monster_id2_;
			}
		}
		//モンスターレベル2
		public int Level2
		{
			get {
				return level_2_;
			}
		}
		//モンスターID3
		public int MonsterId3
		{
			get {
				return monster_id3_;
			}
		}
		//モンスターレベル3
		public int Level3
		{
			get {
				return level_3_;
			}
		}
		//モンスターID4
		public int MonsterId4
		{
			get {
				return monster_id4_;
			}
		}
		//モンスターレベル4
		public int Level4
		{
			get {
				return level_4_;
			}
		}
		//モンスターID5
		public int MonsterId5
		{
			get {
				return monster_id5_;
			}
		}
		//モンスターレベル5
		public int Level5
		{
			get {
				return level_5_;
			}
		}
		//モンスターID6
		public int MonsterId6
		{
			get {
				return monster_id6_;
			}
		}
		//モンスターレベル6
		public int Level6
		{
			get {
				return level_6_;
			}
		}
		//モンスターID7
		public int MonsterId7
		{
			get {
				return monster_id7_;
			}
		}
		//モンスターレベル7
		public int Level7
		{
			get {
				return level_7_;
			}
		}
		//モンスターID8
		public int MonsterId8
		{
			get {
				return monster_id8_;
			}
		}
		//モンスターレベル8
		public int Level8
		{
			get {
				return level_8_;
			}
		}
	}
}
