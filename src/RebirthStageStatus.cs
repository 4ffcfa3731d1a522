using System.Collections.Generic;

/// <summary>
/// The rebirth stage bonuses: one step per soul count reached, how many souls were reached, and
/// the bonus once every step is reached.
/// </summary>
public class RebirthStageStatus
{
	/// <summary>
	/// The bonus of one step: the souls it needs, the attack and damage bonus, and the core life
	/// it takes off.
	/// </summary>
	public class BonusValues
	{
		public int SoulNum { get; private set; }
		public int AtkBonus { get; private set; }
		public int DamageBonus { get; private set; }
		public int coreBonus { get; private set; }

		public BonusValues(JSONObject json)
		{
			SoulNum = json.GetInt("soulNum", 0);
			AtkBonus = json.GetInt("atkBonus", 0);
			DamageBonus = json.GetInt("damageBonus", 0);
			coreBonus = json.GetInt("coreBonus", 0);
		}
	}

	public List<BonusValues> BonusList { get; private set; }
	public BonusValues MaxValues { get; private set; }
	public int AchieveSoulNum { get; private set; }
	public bool AllAchieveFlg { get; private set; }

	public RebirthStageStatus(JSONObject json)
	{
		BonusList = new List<BonusValues>();
		AchieveSoulNum = json.GetInt("achieveSoulNum", 0);
		AllAchieveFlg = json.GetInt("allAchieveFlg", 0) != 0;
		JSONObject list = json.GetJSONObject("bonusList");
		if (list != null && list.IsArray)
		{
			foreach (JSONObject bonus in list.list)
			{
				BonusList.Add(new BonusValues(bonus));
			}
		}
		JSONObject max = json.GetJSONObject("maxBonus");
		if (max != null && !max.IsNull)
		{
			MaxValues = new BonusValues(max);
		}
	}
}
