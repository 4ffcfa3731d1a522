/*
 * Gathers checks and totals for starting a dungeon run. ERROR lists error kinds, grouped by tens:
 * shortages, invalid choices, limits and cost overruns, then generic codes in the 90s. The static
 * methods walk the floors of a DungeonStartData and its monsters' drops. They add up the run's
 * experience and game money, or flatten every drop into one array. None of these methods change
 * the start data they read.
 */
using UnityEngine;

public class CheckData {

	/// <summary>
	/// エラーの種類（UI発生分）
	/// </summary>
	public enum ERROR { 
		/// <summary>エラーなし</summary>
		NONE = 0,
		/// <summary>スタミナ不足</summary>
		NO_STAMINA = 1,
		/// <summary>ゲームマネー不足</summary>
		NO_GAME_MONEY = 2,
		/// <summary>スターピース不足</summary>
		NO_STAR_PIECE = 3,
		/// <summary>フレンドポイント不足</summary>
		NO_FRIEND_POINT = 4,
		/// <summary>モンスター不足</summary>
		NO_MONSTER = 5,
		/// <summary>ロック中モンスター</summary>
		LOCKED_MONSTER = 6,

		/// <summary>フレンド指定が不正</summary>
		INVALID_FRIEND = 10,
		/// <summary>モンスター指定が不正</summary>
		INVALID_MONSTER = 11,
		/// <summary>ガチャ指定が不正</summary>
		INVALID_GACHA = 12,
		/// <summary>パーティー指定が不正</summary>
		INVALID_PARTY = 13,
        /// <summary>ダンジョン指定が不正</summary>
		INVALID_DUNGEON = 14,

		/// <summary>フレンド数が最大数を超える</summary>
		LIMIT_FRIEND = 20,
		/// <summary>モンスター数が最大数を超える</summary>
		LIMIT_MONSTER = 21,
		/// <summary>モンスター数が上限に達している</summary>
		MAX_MONSTER_MAX = 22,
		/// <summary>スタミナが最大回復量を超える</summary>
		MAX_STAMINA = 23,
		/// <summary>RankBPが最大量を超える</summary>
		MAX_BP = 24,

		/// <summary>パーティーのコストを超える</summary>
		PARTY_COST_OVER = 30,
		/// <summary>後光合成のパーティーコスト超過エラー</summary>
		PARTY_COST_OVER_BY_EVOLUTION = 31,
		/// <summary>フュージョンのパーティーコスト超過エラー</summary>
		PARTY_COST_OVER_BY_FUSION = 32,

		/// <summary>データの論理エラー</summary>
		DATA_LOGICAL = 97,
		/// <summary>パラメータの不正</summary>
		INVALID_PARAM = 98,
		/// <summary>それ以外のエラー</summary>
		OTHER = 99
	}

	/// <summary>
	/// Three distinct integer result codes, 0 to 2, for an evolution check; callers compare
	/// returned values against these constants.
	/// </summary>
	public const int CHECK_EVOLUTION_NO_EVOLUTION = 0;
	public const int CHECK_EVOLUTION_NO_MATERIAL = 1;
	public const int CHECK_EVOLUTION_OK = 2;
	private enum EVOLUTION_TYPE {
		NORMAL = 0,
		SKILL = 1
		}

	/// <summary>
	/// クエストスタートに必要なEXPを算出
	/// </summary>
	/// <param name="startData"></param>
	public static int GetExpForDungeonStart(DungeonStartData startData) {

		// Adds up each floor's Exp; no floors gives 0. For example, floors with Exp 120, 80 and 0
		// return 200.
		int exp = 0;

		for ( int floorIndex = 0; floorIndex < startData.Floors.Length; floorIndex++ ) {
			exp += startData.Floors[floorIndex].Exp;
		}

		return exp;
	}

	/// <summary>
	/// クエストスタートに必要なGOLDを算出
	/// </summary>
	/// <param name="startData"></param>
	public static int GetGoldForDungeonStart(DungeonStartData startData) {

		// Only drops in the GAME_MONEY category count toward the total, and each adds its
		// AssetNum. For example, a floor with one monster dropping 50 money and one item, and
		// another floor with a monster dropping 30 money, gives 80.
		int gold = 0;

		for ( int floorIndex = 0; floorIndex < startData.Floors.Length; floorIndex++ ) {
			DungeonFloorMonster[] monsters = startData.Floors[floorIndex].Monsters;
			for ( int monsterIndex = 0; monsterIndex < monsters.Length; monsterIndex++ ) {
				AssetData[] assets = monsters[monsterIndex].Drops;
				for ( int assetsIndex = 0; assetsIndex < assets.Length; assetsIndex++ ) {
					if ( assets[assetsIndex].AssetCategoryId == AssetData.CATEGORY.GAME_MONEY ) {
						gold += assets[assetsIndex].AssetNum;
					}
				}
			}
		}

		return gold;
	}

	/// <summary>
	/// クエストスタートで手にいれるアイテムリストを算出
	/// </summary>
	/// <param name="startData"></param>
	public static AssetData[] GetAssetsForDungeonStart(DungeonStartData startData) {

		// The first pass only counts drops, so the result array can be sized exactly before it is
		// filled.
		int num = 0;

		for ( int floorIndex = 0; floorIndex < startData.Floors.Length; floorIndex++ ) {
			DungeonFloorMonster[] monsters = startData.Floors[floorIndex].Monsters;
			for ( int monsterIndex = 0; monsterIndex < monsters.Length; monsterIndex++ ) {
				num += monsters[monsterIndex].Drops.Length;
			}
		}

		int count = 0;
		// For example, monsters with 2, 0 and 1 drops give an array of length 3, filled in floor,
		// monster and drop order.
		AssetData[] assets = new AssetData[num];
		for ( int floorIndex = 0; floorIndex < startData.Floors.Length; floorIndex++ ) {
			DungeonFloorMonster[] monsters = startData.Floors[floorIndex].Monsters;
			for ( int monsterIndex = 0; monsterIndex < monsters.Length; monsterIndex++ ) {
				for ( int dropsIndex = 0; dropsIndex < monsters[monsterIndex].Drops.Length; dropsIndex++ ) {
					// Builds a new AssetData from each drop's category, value and count instead of
					// placing the drop object itself in the result array.
					assets[count++] = new AssetData( monsters[monsterIndex].Drops[dropsIndex].AssetCategoryId,
													 monsters[monsterIndex].Drops[dropsIndex].AssetValue,
													 monsters[monsterIndex].Drops[dropsIndex].AssetNum );
				}
			}
		}
		return assets;
	}


}
