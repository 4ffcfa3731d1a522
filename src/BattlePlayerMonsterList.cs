/*
 * Holds one player monster's battle data as plain get/set properties that start at 0 or null.
 * Callers fill the properties; FixData then copies element, tribe, gender and rarity fields from
 * master data looked up by MonsterId. MonsterId therefore has to be set before FixData is called.
 * Each property setter stores its value with no checks.
 */
using System;

public class BattlePlayerMonsterList
{
	private int ownerUserId;

	private int userMonsterId;

	private int monsterId;

	private int skinId;

	private int soul;

	private int level;

	private int brother;

	private int beginner;

	private int hp;

	private int attack;

	/// <summary>
	/// Null until a caller assigns an array. The property hands back the same array reference, so
	/// changes to its elements are visible through every holder.
	/// </summary>
	private int[] ability_skill_id;

	private int arousal_skill_id;

	private int arousal_skill_lot;

	private int parameter_up;

	private BattleWeaponData weaponData;

	private int attribute;

	private int subAttribute;

	private int tribe;

	private int gender;

	private int rarity;

	/// <summary>
	/// Resets every field to 0 or null; ownerUserId and soul are not listed and keep their default
	/// 0.
	/// </summary>
	public BattlePlayerMonsterList()
	{
		this.userMonsterId = 0;
		this.monsterId = 0;
		this.skinId = 0;
		this.level = 0;
		this.brother = 0;
		this.beginner = 0;
		this.hp = 0;
		this.attack = 0;
		this.ability_skill_id = null;
		this.arousal_skill_id = 0;
		this.arousal_skill_lot = 0;
		this.parameter_up = 0;
		this.weaponData = null;
		this.attribute = 0;
		this.subAttribute = 0;
		this.tribe = 0;
		this.gender = 0;
		this.rarity = 0;
	}

	public int OwnerUserId
	{
		get
		{
			return this.ownerUserId;
		}
		set
		{
			this.ownerUserId = value;
		}
	}

	public int UserMonsterId
	{
		get
		{
			return this.userMonsterId;
		}
		set
		{
			this.userMonsterId = value;
		}
	}

	public int MonsterId
	{
		get
		{
			return this.monsterId;
		}
		set
		{
			this.monsterId = value;
		}
	}

	public int SkinId
	{
		get
		{
			return this.skinId;
		}
		set
		{
			this.skinId = value;
		}
	}

	public int Soul
	{
		get
		{
			return this.soul;
		}
		set
		{
			this.soul = value;
		}
	}

	public int Level
	{
		get
		{
			return this.level;
		}
		set
		{
			this.level = value;
		}
	}

	public int Brother
	{
		get
		{
			return this.brother;
		}
		set
		{
			this.brother = value;
		}
	}

	public int Beginner
	{
		get
		{
			return this.beginner;
		}
		set
		{
			this.beginner = value;
		}
	}

	public int Hp
	{
		get
		{
			return this.hp;
		}
		set
		{
			this.hp = value;
		}
	}

	public int Attack
	{
		get
		{
			return this.attack;
		}
		set
		{
			this.attack = value;
		}
	}

	public int[] AbilitySkillId
	{
		get
		{
			return this.ability_skill_id;
		}
		set
		{
			this.ability_skill_id = value;
		}
	}

	/// <summary>
	/// Auto-property with no backing field in the constructor, so it stays null until set.
	/// </summary>
	public int[] BattleSkillIdList { get; set; }

	public int ArousalSkillId
	{
		get
		{
			return this.arousal_skill_id;
		}
		set
		{
			this.arousal_skill_id = value;
		}
	}

	public int ArousalSkillLot
	{
		get
		{
			return this.arousal_skill_lot;
		}
		set
		{
			this.arousal_skill_lot = value;
		}
	}

	public int ParameterUp
	{
		get
		{
			return this.parameter_up;
		}
		set
		{
			this.parameter_up = value;
		}
	}

	public BattleWeaponData WeaponData
	{
		get
		{
			return this.weaponData;
		}
		set
		{
			this.weaponData = value;
		}
	}

	public int Attribute
	{
		get
		{
			return this.attribute;
		}
		set
		{
			this.attribute = value;
		}
	}

	public int SubAttribute
	{
		get
		{
			return this.subAttribute;
		}
		set
		{
			this.subAttribute = value;
		}
	}

	public int Tribe
	{
		get
		{
			return this.tribe;
		}
		set
		{
			this.tribe = value;
		}
	}

	public int Gender
	{
		get
		{
			return this.gender;
		}
		set
		{
			this.gender = value;
		}
	}

	public int Rarity
	{
		get
		{
			return this.rarity;
		}
		set
		{
			this.rarity = value;
		}
	}

	/// <summary>
	/// Overwrites Attribute, SubAttribute, Tribe, Gender and Rarity with the master data for the
	/// current monsterId.
	/// </summary>
	public void FixData()
	{
		masterDataManager instance = masterDataManager.Instance;
		monsterMasterData monsterMasterData = instance.getMonsterMasterData(this.monsterId);
		// When no master entry exists for the id, the five fields keep whatever values they
		// already had, which is 0 on a fresh instance.
		if (monsterMasterData != null)
		{
			this.attribute = monsterMasterData.Attribute;
			this.subAttribute = monsterMasterData.AttributeSub;
			this.tribe = monsterMasterData.Tribe;
			this.gender = monsterMasterData.Gender;
			this.rarity = monsterMasterData.Rare;
		}
	}

	public void DumpLog()
	{
	}
}
