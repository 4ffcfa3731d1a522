/*
 * Keeps the rows of the world advice result master table in a Unity asset: AddData appends each
 * row to a serialized array, GetAllData hands the array back in insertion order, and Dump writes
 * every row to the Unity console as comma-separated text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;

public class WorldAdviceResultTable : ScriptableObject
{
    [SerializeField]
    protected WorldAdviceResultData[] data_list = new WorldAdviceResultData[0];

	//マスタCSVのファイル名取得
	public virtual string GetMasterTableName() { return "world_advice_result_m.csv"; }

	/// <summary>
	/// Returns the stored array itself, not a copy; after a later AddData it is a stale array that
	/// lacks the new row.
	/// </summary>
	public WorldAdviceResultData[] GetAllData { get { return data_list; } }

	//データの追加
	public void AddData(WorldAdviceResultData item)
	{
		// Array.Resize allocates a new array one longer and copies the old rows over, so adding 4
		// rows one at a time copies 0+1+2+3 = 6 elements.
		Array.Resize(ref data_list, data_list.Length + 1);
		data_list[data_list.Length - 1] = item;
	}

	/** デバッグログにCSV内容の一覧を出力する */
	public string Dump(WorldAdviceResultTable table) {
		// Reads the table passed in rather than this instance; the identity Select keeps array
		// order.
		IEnumerable<WorldAdviceResultData> src = table.GetAllData.Select (x => x);

		string dumpStr = string.Empty;
		foreach (WorldAdviceResultData item in src) {
		dumpStr += item.WorldAdviceResultId + ",";
		dumpStr += item.Type + ",";
		dumpStr += item.Title + ",";
		dumpStr += item.SubTitle + ",";
		dumpStr += item.Description + ",";
		dumpStr += item.ButtonText + ",";
		dumpStr += item.RecommendMonsterIds + ",";
		dumpStr += item.AbilityIconIds + ",";
		dumpStr += item.MovieUrl + ",";
		dumpStr += item.WikiUrl + ",";
		dumpStr += item.LowLevel + ",";
		dumpStr += item.HighLevel + "\n";
		}
		// Ends the dump with a blank line, so an empty table yields just one newline.
		dumpStr += "\n";
		Debug.Log (dumpStr);
		return dumpStr;

	}


	// CSV内 world_advice_result_m のデータクラス定義
	[Serializable]
	[CpLuaClass( "WorldAdviceResultData" )]
	public class WorldAdviceResultData
	{
		/// <summary>
		/// Unset columns start as 0 or the empty string; the properties below only read these
		/// public fields.
		/// </summary>
		public int       world_advice_result_id_ = new int();
		public int       type_ = new int();
		public String    title_ = string.Empty;
		public String    sub_title_ = string.Empty;
		public String    description_ = string.Empty;
		public String    button_text_ = string.Empty;
		public String    recommend_monster_ids_ = string.Empty;
		public String    ability_icon_ids_ = string.Empty;
		public String    movie_url_ = string.Empty;
		public String    wiki_url_ = string.Empty;
		public int       low_level_ = new int();
		public int       high_level_ = new int();
		//IDの取得
		public int WorldAdviceResultId
		{
			get {
				return world_advice_result_id_;
			}
		}
		//世界観タイプ
		public int Type
		{
			get {
				return type_;
			}
		}
		//タイトル
		public String Title
		{
			get {
				return title_;
			}
		}
		//サブタイトル
		public String SubTitle
		{
			get {
				return sub_title_;
			}
		}
		//文章
		public String Description
		{
			get {
				return description_;
			}
		}
		//ボタン文章
		public String ButtonText
		{
			get {
				return button_text_;
			}
		}
		//解説したいモンスター（モンスターマスタ）
		public String RecommendMonsterIds
		{
			get {
				return recommend_monster_ids_;
			}
		}
		//解説したいアビリティ（アイコン）
		public String AbilityIconIds
		{
			get {
				return ability_icon_ids_;
			}
		}
		//動画URL
		public String MovieUrl
		{
			get {
				return movie_url_;
			}
		}
		//wiki
		public String WikiUrl
		{
			get {
				return wiki_url_;
			}
		}
		//低レベル
		public int LowLevel
		{
			get {
				return low_level_;
			}
		}
		//高レベル
		public int HighLevel
		{
			get {
				return high_level_;
			}
		}
	}
}
