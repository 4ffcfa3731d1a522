/*
 * Holds a monster's master id, per-user id, level, limit-break level and soul count for sorting.
 * HP and attack are computed from the id and level. Attribute, rarity, base rarity, tribe and soul
 * ability group are looked up in master data on every read. Copy transfers only the five stored
 * fields.
 */
using UnityEngine;

/// <summary>
/// モンスターソート用のモンスター情報を保持するクラス
/// ショップ等でモンスターソートを行うモンスター情報を保持する為に用意。
/// </summary>
public class MonsterBaseForSort {

	/// 共通情報
	protected int monster_id;		//< MonsterMasterのミュニークID
	protected int user_monster_id;	//モンスター獲得時にユニークに付与されたID
	protected int level;			//レベル
	protected int levelLimitPlus;	//限界突破Lv
	protected int souls;			//魂の数

	/// <summary>
	/// Every stored field starts at 0.
	/// </summary>
	public MonsterBaseForSort (){
		monster_id			= 0;
		user_monster_id		= 0;
		level				= 0;
		levelLimitPlus		= 0;
		souls				= 0;
	}

	// Getter/Setter
	public int MonsterId 		{get{ return monster_id; }		set{ monster_id = value; }}
	public int UserMonsterId 	{get{ return user_monster_id; }	set{ user_monster_id = value; }}
	public int Level 			{get{ return level; }			set{ level = value; }}
	public int LevelLimitPlus 	{get{ return levelLimitPlus; }	set{ levelLimitPlus = value; }}
	public int Souls 			{get{ return souls; }			set{ souls = value; }}
	/// <summary>
	/// HP and attack are recalculated on every access rather than cached, so they follow any change
	/// to MonsterId or Level.
	/// </summary>
	public int Hp 				{get{ return CalcMonster.CalcHp( monster_id, level ); }}					//HP
	public int Attack			{get{ return CalcMonster.CalcAttack( monster_id, level ); }}				//攻撃力

	public int Attribute {
		get{
			int ret = 0;
			// Each read repeats the master-data lookup; an id with no master data returns 0 here
			// and in the four getters below.
			monsterMasterData m = masterDataManager.Instance.getMonsterMasterData(monster_id);
			if(m != null){
				ret =  m.Attribute;
			}
			return ret;
		}
	}	//属性(monsterMasterDataから持ってくる)

	public int Rarity {
		get{
			int ret = 0;
			monsterMasterData m = masterDataManager.Instance.getMonsterMasterData(monster_id);
			if(m != null){
				ret =  m.Rare;
			}
			return ret;
		}
	}		//レアリティ(monsterMasterDataから持ってくる)

	public int BaseRarity {
		get{
			int ret = 0;
			monsterMasterData m = masterDataManager.Instance.getMonsterMasterData(monster_id);
			if(m != null){
				ret =  m.BaseRare;
			}
			return ret;
		}
	}		//魂ガチャ限界になった際のレアリティ(monsterMasterDataから持ってくる)

	public int Tribe {
		get{
			int ret = 0;
			monsterMasterData m = masterDataManager.Instance.getMonsterMasterData(monster_id);
			if(m != null){
				ret =  m.Tribe;
			}
			return ret;
		}
	}

	public int SoulAbilityGroupId {
		get{
			int ret = 0;
			monsterMasterData m = masterDataManager.Instance.getMonsterMasterData(monster_id);
			if(m != null){
				ret =  m.SoulAbilityGroupId;
			}
			return ret;
		}
	}

	/// <summary>
	/// The source must not be null. The derived values need no copying because they are recomputed
	/// from the copied id and level.
	/// </summary>
	public void Copy(MonsterBaseForSort data){
		monster_id 		= data.MonsterId;
		user_monster_id	= data.UserMonsterId;
		level 			= data.Level;
		levelLimitPlus	= data.LevelLimitPlus;
		souls 			= data.Souls;
	}

	//--------------------------------------
	//! デバッグ用のログ出力
	//--------------------------------------
	public void DumpLog()
	{
	}

}
