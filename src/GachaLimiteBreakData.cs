/*
 * Holds one gacha outcome for a mission reward: a base owned monster, the obtained master ID and
 * asset category, souls gained, a feint flag and any assets granted by soul overflow. Each
 * property simply reads or writes its backing field.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaLimiteBreakData : IMissionRewardMonster
{
	public GachaLimiteBreakData()
	{
		this.hit_monster_id = 0;
	}

    /// <summary>
    /// ベースのモンスターデータ
    /// </summary>
	public userMonsterData BaseMonster
	{
		get { return this.base_monster; }
		set { this.base_monster = value; }
	}

	/// <summary>
	/// 得られたキャラクターのマスターID
	/// </summary>
	public int HitMonsterId
	{
		get { return this.hit_monster_id; }
		set { this.hit_monster_id = value; }
	}

	public AssetData.CATEGORY AssetCategory { get; set; }
	
	/// <summary>
	/// 得られたキャラクターのソウル
	/// </summary>
	public int HitSouls
	{
		get { return this.hit_souls; }
		set { this.hit_souls = value; }
	}

	/// <summary>
	/// 判定ならtrue
	/// </summary>
	public bool Feint
	{
		get { return feint; }
		set { feint = value; }
	}

	/// <summary>
	/// ソウルオーバーで得られるアセット
	/// </summary>
	public List<AssetData> SoulOverItems { get; set; }



	private userMonsterData base_monster;
	private int hit_monster_id;
	private int hit_souls;
	private bool feint;

}
