/*
 * Holds eight float bonus rates for power-up, evolution, fusion and world-dungeon rewards behind
 * plain get/set properties. Nothing here validates or combines them, so any float, negative or
 * above 1, is stored and returned as given.
 */
using UnityEngine;

public class  BonusData
{
	/// <summary>
	/// Zeroing each field matches the default a C# float field already has, so a new instance
	/// reports no bonus for every rate until a setter runs.
	/// </summary>
	public BonusData()
	{
		power_up_exp_bonus_rate = 0.0f;
		power_up_price_down_rate = 0.0f;
		power_up_success_bonus_rate = 0.0f;
		evolution_price_down_rate = 0.0f;
		fusion_price_down_rate = 0.0f;
		world_dungeon_egg_drop_bonus_rate = 0.0f;
		world_dungeon_gold_bonus_rate = 0.0f;
		world_dungeon_user_exp_bonus_rate = 0.0f;
	}

	/// <summary>
	/// Each property reads and writes only its own field, so setting one rate never changes
	/// another.
	/// </summary>
	float power_up_exp_bonus_rate ;

	public float PowerUpExpBonusRate
	{
		set	{	power_up_exp_bonus_rate = value;	}
		get	{	return power_up_exp_bonus_rate;			}
	}

	float power_up_price_down_rate;

	public float PowerUpPriceDownRate
	{
		set	{	power_up_price_down_rate = value;	}
		get	{	return power_up_price_down_rate;			}
	}
	
	
	float power_up_success_bonus_rate;

	public float PowerUpSuccessBonusRate
	{
		set	{	power_up_success_bonus_rate = value;	}
		get	{	return power_up_success_bonus_rate;			}
	}
	
	float evolution_price_down_rate;

	public float EvolutionPriceDownRate
	{
		set	{	evolution_price_down_rate = value;	}
		get	{	return evolution_price_down_rate;			}
	}
		
	float fusion_price_down_rate;

	public float FusionPriceDownRate
	{
		set	{	fusion_price_down_rate = value;	}
		get	{	return fusion_price_down_rate;			}
	}

	float world_dungeon_egg_drop_bonus_rate;

	public float WorldDungeonEggDropBonusRate
	{
		set	{	world_dungeon_egg_drop_bonus_rate = value;	}
		get	{	return world_dungeon_egg_drop_bonus_rate;			}
	}
		
	float world_dungeon_gold_bonus_rate;

	public float WorldDungeonGoldBonusRate
	{
		set	{	world_dungeon_gold_bonus_rate = value;	}
		get	{	return world_dungeon_gold_bonus_rate;			}
	}

	float world_dungeon_user_exp_bonus_rate;

	public float WorldDungeonUserExpBonusRate
	{
		set	{	world_dungeon_user_exp_bonus_rate = value;	}
		get	{	return world_dungeon_user_exp_bonus_rate;			}
	}

	public void DumpLog()
	{
	}


}
