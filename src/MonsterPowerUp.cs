/*
 * Records which power-ups a monster category allows: its top evolution step, and whether level,
 * souls, ability unlock and extra-ability unlock can rise. CreateDict builds one entry per JSON
 * key through the public constructor. GetSeasonalPowerUp builds a fixed seasonal entry from the
 * step limit in MonsterManager's seasonal table, or returns null when the category is absent.
 */
using System;
using System.Collections.Generic;

public class MonsterPowerUp
{
	public int MonsterCategoryId
	{
		get;
		private set;
	}

	public int MaxEvolutionStep
	{
		get;
		private set;
	}

	public bool IsLevelUp
	{
		get;
		private set;
	}

	public bool IsSoulUp
	{
		get;
		private set;
	}

	public bool IsUnlock
	{
		get;
		private set;
	}

	public bool IsExUnlock
	{
		get;
		private set;
	}

	public bool IsSeasonal
	{
		get;
		private set;
	}

	public static MonsterPowerUp GetSeasonalPowerUp(int monsterCategoryId)
	{
		if (!Singleton<MonsterManager>.Instance.SeasonalDicByCategory.ContainsKey(monsterCategoryId))
		{
			return null;
		}
		return new MonsterPowerUp
		{
			MaxEvolutionStep = Singleton<MonsterManager>.Instance.SeasonalDicByCategory[monsterCategoryId].MaxEvolutionStep,
			IsLevelUp = true,
			IsSoulUp = true,
			IsUnlock = true,
			IsExUnlock = false,
			IsSeasonal = true
		};
	}

	public static Dictionary<int, MonsterPowerUp> CreateDict(JSONObject json)
	{
		Dictionary<int, MonsterPowerUp> dictionary = new Dictionary<int, MonsterPowerUp>();
		if (json != null && !json.IsEmpty)
		{
			foreach (string current in json.keys)
			{
				int num;
				// A key that doesn't parse gives category 0, and keys that parse to the same
				// number overwrite each other.
				int.TryParse(current, out num);
				MonsterPowerUp monsterPowerUp = new MonsterPowerUp(num, json[current]);
				dictionary[monsterPowerUp.MonsterCategoryId] = monsterPowerUp;
			}
		}
		return dictionary;
	}

	public MonsterPowerUp(int monsterCategoryId, JSONObject json)
	{
		if (json == null)
		{
			return;
		}
		this.MonsterCategoryId = monsterCategoryId;
		// Fewer than five items set only the category. Items 0 to 4 give the step limit, then the
		// level, soul, unlock and extra-unlock flags, each true above 0.
		if (json.list.Count < 5)
		{
			return;
		}
		this.MaxEvolutionStep = json[0].GetInt(1);
		this.IsLevelUp = (json[1].GetInt(0) > 0);
		this.IsSoulUp = (json[2].GetInt(0) > 0);
		this.IsUnlock = (json[3].GetInt(0) > 0);
		this.IsExUnlock = (json[4].GetInt(0) > 0);
	}

	private MonsterPowerUp()
	{
	}
}
