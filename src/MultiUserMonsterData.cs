using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A party monster as received in multiplayer data.
/// </summary>
public struct MultiUserMonsterData
{
	public int userMonsterId;			// ユーザーのモンスターID	
	public int userId;					// UserID
	public int monsterId;				// モンスターID
	public int skinId;					// スキンID
	public int level;					// レベル
	public int levelLimitPlus;			// 限界突破数
	public int ex;						// 経験値
	public int levelEx;
	public int nextLevelEx;				// 次のレベルに必要な取得EX
	public int hp;						// HP
	public int attack;					// 攻撃力
	public int actionSkillId;			// スキルID
	public int abilityUnlockFlg1;
	public bool ExAbilityUnlock;			// 得意武器アンロック
	public int souls;					// ソウルの数
	/// <summary>
	/// Kept exactly as the server sends it, so its bits stay as they arrive.
	/// </summary>
	public int statusFlgs;				// ステータスフラグサーバーから来ているのでそのまま保存します
	public string secretAbilityPercent;	// 隠れアビリティ発動確率記号
	public System.Collections.Generic.Dictionary <string, AssetBundleVersionInfo> assetData;			// モンスター用のアセットパスバージョンデータ
	/// <summary>
	/// Is a struct, so it is never null; an absent brother shows as default field values.
	/// </summary>
	public MultiBrotherMonster BrotherMonterData;
	public BattleWeaponData weaponData;

}
/// <summary>
/// ブラザーデータ
/// ブラザーがいなければnullが入っている
/// </summary>
public struct MultiBrotherMonster
{
	public int UpGradeMonsterID;	// 育成したモンスタ−ID
	public int UpGradeAttack;		// 攻撃力
	public int UpGradeHP;		// HP
	public int UpGradeLv;		// LV
	public System.Collections.Generic.Dictionary <string, AssetBundleVersionInfo> assetData;			// モンスター用のアセットパスバージョンデータ
}

public interface MonsterAuraEffectUser {
	void SetupMonsterAura ();
}
