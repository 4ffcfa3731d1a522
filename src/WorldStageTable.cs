/*
 * Holds the world stage master rows, the widest table here, in a Unity asset. Each WorldStageData
 * row carries a stage's identity, its area value, difficulty, boss, floor counts, reward ranges,
 * encounter rates, music, background and open-time settings as public fields read through get-only
 * properties. Rows are appended by AddData, returned in insertion order by GetAllData, and written
 * by Dump as one comma-separated line per row. Nothing in the class validates rows or cross-checks
 * values between columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;

public class WorldStageTable : ScriptableObject
{
    /// <summary>
    /// Shared by GetAllData, AddData and Dump; only AddData replaces it, and only with a copy one
    /// element longer.
    /// </summary>
    [SerializeField]
    protected WorldStageData[] data_list = new WorldStageData[0];

	//マスタCSVのファイル名取得
	public virtual string GetMasterTableName() { return "world_stage_m.csv"; }

	/// <summary>
	/// Lookups by WorldStageId must scan this array, since the table keeps no index by ID.
	/// </summary>
	public WorldStageData[] GetAllData { get { return data_list; } }

	//データの追加
	public void AddData(WorldStageData item)
	{
		Array.Resize(ref data_list, data_list.Length + 1);
		// A second row with an existing WorldStageId is added as a separate row; no step removes
		// or replaces the earlier one.
		data_list[data_list.Length - 1] = item;
	}

	/** デバッグログにCSV内容の一覧を出力する */
	public string Dump(WorldStageTable table) {
		// Because Dump takes its table as an argument, calling it on one instance can log another
		// instance's rows.
		IEnumerable<WorldStageData> src = table.GetAllData.Select (x => x);

		string dumpStr = string.Empty;
		foreach (WorldStageData item in src) {
		// Columns follow the property order; 53 values per row are joined by 52 commas.
		dumpStr += item.WorldStageId + ",";
		dumpStr += item.WorldAreaId + ",";
		dumpStr += item.Name + ",";
		dumpStr += item.Description + ",";
		dumpStr += item.Rare + ",";
		dumpStr += item.PrerequisiteStageIds + ",";
		dumpStr += item.Difficulty + ",";
		dumpStr += item.DifficultyLevel + ",";
		dumpStr += item.Type + ",";
		dumpStr += item.MultiplayType + ",";
		dumpStr += item.ViewStageIds + ",";
		dumpStr += item.Attribute + ",";
		dumpStr += item.BossMonsterId + ",";
		dumpStr += item.BossAttribute + ",";
		// BossMessage and the other text columns are written unquoted, as stored.
		dumpStr += item.BossMessage + ",";
		dumpStr += item.SubBossMonsterIds + ",";
		dumpStr += item.Continuous + ",";
		dumpStr += item.PrizeGroupId + ",";
		dumpStr += item.FloorNum + ",";
		dumpStr += item.MinFloorNum + ",";
		dumpStr += item.MaxFloorNum + ",";
		dumpStr += item.WeatherTypeStage + ",";
		dumpStr += item.WeatherTypeBoss + ",";
		dumpStr += item.DropPuzzleType + ",";
		dumpStr += item.PuzzleBoardForm + ",";
		dumpStr += item.NeedStamina + ",";
		dumpStr += item.MinOrb + ",";
		dumpStr += item.MaxOrb + ",";
		dumpStr += item.MinUserExp + ",";
		dumpStr += item.MaxUserExp + ",";
		dumpStr += item.MinMonsterExp + ",";
		dumpStr += item.MaxMonsterExp + ",";
		dumpStr += item.MaterialId + ",";
		dumpStr += item.GetMaterialLot + ",";
		dumpStr += item.ClearTurnBorder + ",";
		dumpStr += item.PlayableUserLevel + ",";
		dumpStr += item.RefundStaminaFlg + ",";
		dumpStr += item.EncountRate1 + ",";
		dumpStr += item.EncountRate2 + ",";
		dumpStr += item.EncountRate3 + ",";
		dumpStr += item.EncountRate4 + ",";
		dumpStr += item.Bgm + ",";
		dumpStr += item.BgmIntroFlg + ",";
		dumpStr += item.BossBgm + ",";
		dumpStr += item.BossBgmIntroFlg + ",";
		dumpStr += item.Background + ",";
		dumpStr += item.BackgroundTexture + ",";
		dumpStr += item.WorldStageGroupId + ",";
		dumpStr += item.WorldSeriesId + ",";
		dumpStr += item.SpecialFlg + ",";
		dumpStr += item.CanForceOpenTime + ",";
		dumpStr += item.CanForceOpenFlg + ",";
		// RankingStatus is the last column and ends the row with a newline.
		dumpStr += item.RankingStatus + "\n";
		}
		dumpStr += "\n";
		// One Debug.Log call carries the whole table, so the console shows it as a single entry.
		Debug.Log (dumpStr);
		return dumpStr;

	}


	// CSV内 world_stage_m のデータクラス定義
	[Serializable]
	[CpLuaClass( "WorldStageData" )]
	public class WorldStageData
	{
		/// <summary>
		/// All int columns are declared first and all string columns after, so field order differs
		/// from the property and dump order.
		/// </summary>
		public int       world_stage_id_ = new int();
		public int       world_area_id_ = new int();
		public int       rare_ = new int();
		/// <summary>
		/// Held as a single int; nothing here splits it into several stage IDs or resolves it.
		/// </summary>
		public int       prerequisite_stage_ids_ = new int();
		public int       difficulty_ = new int();
		public int       difficulty_level_ = new int();
		public int       type_ = new int();
		public int       multiplay_type_ = new int();
		public int       view_stage_ids_ = new int();
		public int       attribute_ = new int();
		public int       boss_monster_id_ = new int();
		public int       boss_attribute_ = new int();
		public int       continuous_ = new int();
		public int       prize_group_id_ = new int();
		public int       floor_num_ = new int();
		/// <summary>
		/// Nothing checks that MinFloorNum is at most MaxFloorNum, nor that FloorNum lies between
		/// them; the same holds for the orb and experience pairs.
		/// </summary>
		public int       min_floor_num_ = new int();
		public int       max_floor_num_ = new int();
		public int       weather_type_stage_ = new int();
		public int       weather_type_boss_ = new int();
		public int       drop_puzzle_type_ = new int();
		public int       need_stamina_ = new int();
		public int       min_orb_ = new int();
		public int       max_orb_ = new int();
		public int       min_user_exp_ = new int();
		public int       max_user_exp_ = new int();
		public int       min_monster_exp_ = new int();
		public int       max_monster_exp_ = new int();
		public int       material_id_ = new int();
		public int       get_material_lot_ = new int();
		public int       clear_turn_border_ = new int();
		public int       playable_user_level_ = new int();
		public int       refund_stamina_flg_ = new int();
		/// <summary>
		/// The four encounter rates are separate fields; nothing here requires them to sum to any
		/// total.
		/// </summary>
		public int       encount_rate1_ = new int();
		public int       encount_rate2_ = new int();
		public int       encount_rate3_ = new int();
		public int       encount_rate4_ = new int();
		public int       bgm_ = new int();
		public int       bgm_intro_flg_ = new int();
		public int       boss_bgm_ = new int();
		public int       boss_bgm_intro_flg_ = new int();
		public int       background_texture_ = new int();
		public int       world_stage_group_id_ = new int();
		public int       world_series_id_ = new int();
		public int       special_flg_ = new int();
		public int       can_force_open_flg_ = new int();
		public int       ranking_status_ = new int();
		/// <summary>
		/// Text columns start as the empty string, so a missing name or message reads as empty
		/// rather than null.
		/// </summary>
		public String    name_ = string.Empty;
		public String    description_ = string.Empty;
		public String    boss_message_ = string.Empty;
		/// <summary>
		/// Sub-boss monster IDs are kept as one string, unlike BossMonsterId which is an int;
		/// nothing in this class parses it.
		/// </summary>
		public String    sub_boss_monster_ids_ = string.Empty;
		public String    puzzle_board_form_ = string.Empty;
		public String    background_ = string.Empty;
		public String    can_force_open_time_ = string.Empty;
		//ワールドID
		public int WorldStageId
		{
			get {
				return world_stage_id_;
			}
		}
		//エリアID
		public int WorldAreaId
		{
			get {
				return world_area_id_;
			}
		}
		//ステージの名前
		public String Name
		{
			get {
				return name_;
			}
		}
		//ステージ説明
		public String Description
		{
			get {
				return description_;
			}
		}
		//ステージレアリティ
		public int Rare
		{
			get {
				return rare_;
			}
		}
		//先に開放するステージ
		public int PrerequisiteStageIds
		{
			get {
				return prerequisite_stage_ids_;
			}
		}
		//難易度
		public int Difficulty
		{
			get {
				return difficulty_;
			}
		}
		//難易度レベル
		public int DifficultyLevel
		{
			get {
				return difficulty_level_;
			}
		}
		//ステージ種類
		public int Type
		{
			get {
				return type_;
			}
		}
		//マルチプレイタイプ
		public int MultiplayType
		{
			get {
				return multiplay_type_;
			}
		}
		//ステージ表示
		public int ViewStageIds
		{
			get {
				return view_stage_ids_;
			}
		}
		//ステージ属性
		public int Attribute
		{
			get {
				return attribute_;
			}
		}
		//Bossモンスター
		public int BossMonsterId
		{
			get {
				return boss_monster_id_;
			}
		}
		//Boss属性
		public int BossAttribute
		{
			get {
				return boss_attribute_;
			}
		}
		//ボスのつぶやき
		public String BossMessage
		{
			get {
				return boss_message_;
			}
		}
		//サブボス
		public String SubBossMonsterIds
		{
			get {
				return sub_boss_monster_ids_;
			}
		}
		//連続チャレンジ可能
		public int Continuous
		{
			get {
				return continuous_;
			}
		}
		//報酬グループID
		public int PrizeGroupId
		{
			get {
				return prize_group_id_;
			}
		}
		//クリア階層数
		public int FloorNum
		{
			get {
				return floor_num_;
			}
		}
		//最低クリア階層数
		public int MinFloorNum
		{
			get {
				return min_floor_num_;
			}
		}
		//最大クリア階層数
		public int MaxFloorNum
		{
			get {
				return max_floor_num_;
			}
		}
		//ステージ天候
		public int WeatherTypeStage
		{
			get {
				return weather_type_stage_;
			}
		}
		//ボス天候
		public int WeatherTypeBoss
		{
			get {
				return weather_type_boss_;
			}
		}
		//ドロップパズルタイプ
		public int DropPuzzleType
		{
			get {
				return drop_puzzle_type_;
			}
		}
		//パズル盤面の形
		public String PuzzleBoardForm
		{
			get {
				return puzzle_board_form_;
			}
		}
		//挑むのに必要な召喚石
		public int NeedStamina
		{
			get {
				return need_stamina_;
			}
		}
		//最低取得ジュエル
		public int MinOrb
		{
			get {
				return min_orb_;
			}
		}
		//最大取得ジュエル
		public int MaxOrb
		{
			get {
				return max_orb_;
			}
		}
		//最低取得ユーザー経験値
		public int MinUserExp
		{
			get {
				return min_user_exp_;
			}
		}
		//最大取得ユーザー経験値
		public int MaxUserExp
		{
			get {
				return max_user_exp_;
			}
		}
		//最低取得モンスター経験値
		public int MinMonsterExp
		{
			get {
				return min_monster_exp_;
			}
		}
		//最大取得モンスター経験値
		public int MaxMonsterExp
		{
			get {
				return max_monster_exp_;
			}
		}
		//取得素材
		public int MaterialId
		{
			get {
				return material_id_;
			}
		}
		//取得素材確率
		public int GetMaterialLot
		{
			get {
				// A probability held as an int; its scale is not defined in this class.
				return get_material_lot_;
			}
		}
		//必要ターン数
		public int ClearTurnBorder
		{
			get {
				return clear_turn_border_;
			}
		}
		//プレイ可能なユーザーレベル
		public int PlayableUserLevel
		{
			get {
				return playable_user_level_;
			}
		}
		//スタミナ返却（クリアした時にスタミナを返してくれるチーム専用クエスト用フラグ）
		public int RefundStaminaFlg
		{
			get {
				return refund_stamina_flg_;
			}
		}
		//出現率
		public int EncountRate1
		{
			get {
				return encount_rate1_;
			}
		}
		/// <summary>
		/// Second encounter rate, read from its own field like EncountRate1.
		/// </summary>
		public int EncountRate2
		{
			get {
				return encount_rate2_;
			}
		}
		/// <summary>
		/// Third encounter rate; a row that never set it reads 0.
		/// </summary>
		public int EncountRate3
		{
			get {
				return encount_rate3_;
			}
		}
		/// <summary>
		/// Fourth and last encounter rate; there is no fifth field.
		/// </summary>
		public int EncountRate4
		{
			get {
				return encount_rate4_;
			}
		}
		//ステージBGM
		public int Bgm
		{
			get {
				return bgm_;
			}
		}
		//ステージBGMの再生開始位置
		public int BgmIntroFlg
		{
			get {
				return bgm_intro_flg_;
			}
		}
		//Boss BGM
		public int BossBgm
		{
			get {
				return boss_bgm_;
			}
		}
		//Boss BGMの再生開始位置
		public int BossBgmIntroFlg
		{
			get {
				return boss_bgm_intro_flg_;
			}
		}
		//ステージ背景画像
		public String Background
		{
			// Text name of the background, kept apart from the int BackgroundTexture below; both
			// are dumped, this one first.
			get {
				return background_;
			}
		}
		//ステージ背景画像
		public int BackgroundTexture
		{
			get {
				return background_texture_;
			}
		}
		//WorldStageGroupのID
		public int WorldStageGroupId
		{
			// The group and series values are plain ints; this table does not join them to other
			// tables.
			get {
				return world_stage_group_id_;
			}
		}
		//WorldSeriesのID
		public int WorldSeriesId
		{
			get {
				return world_series_id_;
			}
		}
		//特殊演出を付けるかを決めるフラグ
		public int SpecialFlg
		{
			get {
				return special_flg_;
			}
		}
		//短縮挑戦可能開始時間
		public String CanForceOpenTime
		{
			// Kept as raw text; this class does not parse it as a time or compare it with the
			// clock.
			get {
				return can_force_open_time_;
			}
		}
		//短縮挑戦のオープン有無フラグ
		public int CanForceOpenFlg
		{
			// A flag stored as int; any nonzero value is kept as is, since nothing maps it to a
			// bool.
			get {
				return can_force_open_flg_;
			}
		}
		//ランキングステータス
		public int RankingStatus
		{
			get {
				return ranking_status_;
			}
		}
	}
}
