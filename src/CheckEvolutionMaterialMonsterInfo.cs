/*
 * Gathers display data for one material monster: name, count, rarity, and where it drops. The drop
 * location is described by daily dungeon type, attribute, stage, dungeon, difficulty, and whether
 * that dungeon opens. Each property reads and writes its field directly.
 */
using UnityEngine;

public class CheckEvolutionMaterialMonsterInfo
{
		// ----------------------------------------------
		//
		// コンストラクタ
		//
		// ----------------------------------------------
		#region コンストラクタ
		public CheckEvolutionMaterialMonsterInfo ()
		{
			// Strings start empty, numbers start at 0, and IsDungeonEnable starts false, so a new
			// object reads as an unnamed monster in a dungeon that is not open.
			monster_name = string.Empty;
			monster_num = 0;
			rarity = 0;
			daily_dungeon_type = 0;
			tribe_type = 0;
			stage_name = string.Empty;
			dungeon_name = string.Empty;
			difficulty = string.Empty;
			tribe = string.Empty;
			is_dungeon_enable = false;
		}
		#endregion

		// ----------------------------------------------
		//
		// プロパティ
		//
		// ----------------------------------------------
		#region プロパティ

		public string MonsterName { get { return monster_name; } set { monster_name = value; } }
		public int MonsterNum { get { return monster_num; } set { monster_num = value; } }
		public int Rarity { get { return rarity; } set { rarity = value; } }
		public int DailyDungeonType { get { return daily_dungeon_type; } set { daily_dungeon_type = value; } }
		public int TribeType { get { return tribe_type; } set { tribe_type = value; } }
		public string StageName { get { return stage_name; } set { stage_name = value; } }
		public string DungeonName { get { return dungeon_name; } set { dungeon_name = value; } }
		public string Difficulty { get { return difficulty; } set { difficulty = value; } }
		public string Tribe { get { return tribe; } set { tribe = value; } }
		public bool IsDungeonEnable { get { return is_dungeon_enable; } set { is_dungeon_enable = value; } }
		
		/// <summary>
		/// Only the fields from rarity onward have their own notes. Difficulty and tribe hold the
		/// final text picked for the dungeon, while tribe_type holds the attribute as a number.
		/// </summary>
		private string	monster_name;
		private int		monster_num;
		private int		rarity;					// レアリティ
		private int		daily_dungeon_type;		// ドロップを落とすデイリーダンジョンの種類
		private int		tribe_type;				// 属性
		private string	stage_name;				// ステージ名
		private string	dungeon_name;			// ダンジョン名	 			
		private string	difficulty;				// 最終的な抽出ダンジョン難易度
		private string	tribe;					// 最終的な抽出ダンジョン属性
		private bool	is_dungeon_enable;		// ダンジョンが開くかどうか

		#endregion

		// ----------------------------------------------
		//
		// public メソッド
		//
		// ----------------------------------------------
		#region public メソッド

		/// <summary>
		/// デバックログ出力
		/// </summary>
		public void DumpLog() {
		}

		#endregion
}
