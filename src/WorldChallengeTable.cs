/*
 * Holds the world challenge master rows in a Unity asset. Each row ties a challenge to a world
 * stage value and carries up to three patterns, each an int ID with a text name and a text value,
 * plus up to two prizes, each a category, value and count. AddData appends rows, GetAllData
 * returns them in insertion order, and Dump logs them as comma-separated lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;

public class WorldChallengeTable : ScriptableObject
{
    [SerializeField]
    protected WorldChallengeData[] data_list = new WorldChallengeData[0];

	//マスタCSVのファイル名取得
	public virtual string GetMasterTableName() { return "world_challenge_m.csv"; }

	/// <summary>
	/// Callers that cache this array must fetch it again after AddData, because the resize replaces
	/// the field with a new array.
	/// </summary>
	public WorldChallengeData[] GetAllData { get { return data_list; } }

	//データの追加
	public void AddData(WorldChallengeData item)
	{
		// Each call grows the array by exactly one; a duplicate or null item is stored as given,
		// since nothing checks IDs or nulls.
		Array.Resize(ref data_list, data_list.Length + 1);
		data_list[data_list.Length - 1] = item;
	}

	/** デバッグログにCSV内容の一覧を出力する */
	public string Dump(WorldChallengeTable table) {
		IEnumerable<WorldChallengeData> src = table.GetAllData.Select (x => x);

		string dumpStr = string.Empty;
		foreach (WorldChallengeData item in src) {
		dumpStr += item.WorldChallengeId + ",";
		dumpStr += item.WorldStageId + ",";
		// The dump interleaves each pattern's ID, name and value, following property order rather
		// than the order the fields are declared in, where all ints come before all strings.
		dumpStr += item.WorldChallengePatternId1 + ",";
		dumpStr += item.WorldChallengePatternName1 + ",";
		dumpStr += item.WorldChallengePatternValue1 + ",";
		dumpStr += item.WorldChallengePatternId2 + ",";
		dumpStr += item.WorldChallengePatternName2 + ",";
		dumpStr += item.WorldChallengePatternValue2 + ",";
		dumpStr += item.WorldChallengePatternId3 + ",";
		dumpStr += item.WorldChallengePatternName3 + ",";
		dumpStr += item.WorldChallengePatternValue3 + ",";
		dumpStr += item.PrizeCategory1 + ",";
		dumpStr += item.PrizeValue1 + ",";
		dumpStr += item.PrizeNum1 + ",";
		dumpStr += item.PrizeCategory2 + ",";
		dumpStr += item.PrizeValue2 + ",";
		// The last column ends the line with a newline instead of a comma, so a row of 17 values
		// has 16 commas.
		dumpStr += item.PrizeNum2 + "\n";
		}
		dumpStr += "\n";
		// Logs the whole text once rather than per row, and also returns it.
		Debug.Log (dumpStr);
		return dumpStr;

	}


	// CSV内 world_challenge_m のデータクラス定義
	[Serializable]
	[CpLuaClass( "WorldChallengeData" )]
	public class WorldChallengeData
	{
		/// <summary>
		/// Ints are declared before strings; the properties and Dump regroup them per pattern and
		/// per prize.
		/// </summary>
		public int       world_challenge_id_ = new int();
		public int       world_stage_id_ = new int();
		public int       world_challenge_pattern_id1_ = new int();
		public int       world_challenge_pattern_id2_ = new int();
		public int       world_challenge_pattern_id3_ = new int();
		public int       prize_category1_ = new int();
		public int       prize_value1_ = new int();
		public int       prize_num1_ = new int();
		public int       prize_category2_ = new int();
		public int       prize_value2_ = new int();
		public int       prize_num2_ = new int();
		/// <summary>
		/// Pattern names and values are plain strings; a pattern with no text keeps the empty
		/// string.
		/// </summary>
		public String    world_challenge_pattern_name1_ = string.Empty;
		public String    world_challenge_pattern_value1_ = string.Empty;
		public String    world_challenge_pattern_name2_ = string.Empty;
		public String    world_challenge_pattern_value2_ = string.Empty;
		public String    world_challenge_pattern_name3_ = string.Empty;
		public String    world_challenge_pattern_value3_ = string.Empty;
		//チャレンジID
		public int WorldChallengeId
		{
			get {
				return world_challenge_id_;
			}
		}
		//ワールドステージID
		public int WorldStageId
		{
			get {
				return world_stage_id_;
			}
		}
		//パターン1（世界観つたえるチャレンジ）
		public int WorldChallengePatternId1
		{
			get {
				return world_challenge_pattern_id1_;
			}
		}
		//解説オブジェクト名
		public String WorldChallengePatternName1
		{
			get {
				return world_challenge_pattern_name1_;
			}
		}
		//値
		public String WorldChallengePatternValue1
		{
			get {
				return world_challenge_pattern_value1_;
			}
		}
		//パターン2（世界観に沿ったチャレンジ）
		public int WorldChallengePatternId2
		{
			get {
				return world_challenge_pattern_id2_;
			}
		}
		//解説オブジェクト名
		public String WorldChallengePatternName2
		{
			get {
				return world_challenge_pattern_name2_;
			}
		}
		//値
		public String WorldChallengePatternValue2
		{
			get {
				return world_challenge_pattern_value2_;
			}
		}
		//パターン3（そのステージにちなんだチャレンジ）
		public int WorldChallengePatternId3
		{
			get {
				return world_challenge_pattern_id3_;
			}
		}
		//解説オブジェクト名
		public String WorldChallengePatternName3
		{
			get {
				return world_challenge_pattern_name3_;
			}
		}
		//値
		public String WorldChallengePatternValue3
		{
			get {
				return world_challenge_pattern_value3_;
			}
		}
		//報酬1素材種別
		public int PrizeCategory1
		{
			get {
				return prize_category1_;
			}
		}
		//報酬1素材ID
		public int PrizeValue1
		{
			get {
				return prize_value1_;
			}
		}
		//報酬1個数
		public int PrizeNum1
		{
			get {
				return prize_num1_;
			}
		}
		//報酬2素材種別
		public int PrizeCategory2
		{
			get {
				return prize_category2_;
			}
		}
		//報酬2素材ID
		public int PrizeValue2
		{
			get {
				return prize_value2_;
			}
		}
		//報酬2個数
		public int PrizeNum2
		{
			get {
				return prize_num2_;
			}
		}
	}
}
