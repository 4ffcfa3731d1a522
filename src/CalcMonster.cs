/*
 * Computes monster experience, level, HP and attack from master data. SetMonsterExperienceMaster
 * fills the static experience tables that CalcExp and CalcLevel read, so it must run first; until
 * then they give 0 and level 1. HP and attack come from the monster master looked up by id, and
 * the soul overloads add the bonus returned by masterDataManager.
 */
using System.Collections.Generic;

/// <summary>
/// モンスターのレベル・経験値・HP・攻撃力の計算。
/// HP と攻撃力はレベル 1 の値 (Hp, Attack) から最大レベルの値 (HpMax, AttackMax) まで直線で伸び、
/// ソウルを渡すとソウルによる上昇分 (masterDataManager.getRiseHp / getRiseAttack) を足す。
/// 経験値はモンスター経験値マスタの、モンスターの経験値テーブル (ExpTableID) の値。
/// </summary>
public class CalcMonster
{
	/// <summary>経験値テーブル ID → (レベル → そのレベルになるまでの累計経験値)</summary>
	private static Dictionary<int, SortedDictionary<int, int>> s_expTables = new Dictionary<int, SortedDictionary<int, int>>();

	public static void SetMonsterExperienceMaster(MonsterExperienceMasterData[] masterDatas)
	{
		// A new dictionary replaces the old one, so each call discards earlier tables; a duplicate
		// type and level row keeps the last value.
		s_expTables = new Dictionary<int, SortedDictionary<int, int>>();
		if (masterDatas == null)
		{
			return;
		}
		foreach (MonsterExperienceMasterData data in masterDatas)
		{
			SortedDictionary<int, int> table;
			if (!s_expTables.TryGetValue(data.ExperienceType, out table))
			{
				table = new SortedDictionary<int, int>();
				s_expTables.Add(data.ExperienceType, table);
			}
			table[data.Level] = data.ExperienceNum;
		}
	}

	private static monsterMasterData GetMaster(int monsterId)
	{
		return masterDataManager.Instance.getMonsterMasterData(monsterId);
	}

	/// <summary>level になるまでの累計経験値。表に無いレベルは表の最後の値。</summary>
	public static int CalcExp(monsterMasterData master, int level)
	{
		if (master == null)
		{
			return 0;
		}
		SortedDictionary<int, int> table;
		if (!s_expTables.TryGetValue(master.ExpTableID, out table) || table.Count == 0)
		{
			return 0;
		}
		int exp;
		if (table.TryGetValue(level, out exp))
		{
			return exp;
		}
		// For a level missing from the table, the value of the nearest lower level is used. With
		// table {1: 0, 5: 400}, level 7 gives 400 and level 0 gives 0.
		int result = 0;
		foreach (KeyValuePair<int, int> pair in table)
		{
			if (pair.Key > level)
			{
				break;
			}
			result = pair.Value;
		}
		return result;
	}

	public static int CalcExp(int monsterId, int level)
	{
		return CalcExp(GetMaster(monsterId), level);
	}

	/// <summary>累計経験値 exp で届くレベル (最大レベルまで)</summary>
	public static int CalcLevel(monsterMasterData master, int exp)
	{
		if (master == null)
		{
			return 1;
		}
		int level = 1;
		// Climbs while the next level's total fits in exp and is higher than the current one; the
		// second test stops at the table end, where CalcExp repeats the last value. With table {1:
		// 0, 2: 100, 3: 300} and max 10, exp 150 gives 2 and exp 1000 gives 3.
		while (level < master.MaxLevel && CalcExp(master, level + 1) <= exp && CalcExp(master, level + 1) > CalcExp(master, level))
		{
			level++;
		}
		return level;
	}

	public static int CalcLevel(int monsterId, int exp)
	{
		return CalcLevel(GetMaster(monsterId), exp);
	}

	public static bool IsLevelMax(monsterMasterData master, int level)
	{
		// A missing master counts as max level.
		return master == null || level >= master.MaxLevel;
	}

	public static bool IsLevelMax(int monsterId, int level)
	{
		return IsLevelMax(GetMaster(monsterId), level);
	}

	/// <summary>min (レベル 1) から max (最大レベル) への直線。例: 100→1000、最大 10、レベル 4 は 100 + 900 * 3 / 9 = 400。</summary>
	private static int Grow(int min, int max, int level, int maxLevel)
	{
		if (level <= 1 || maxLevel <= 1)
		{
			return min;
		}
		if (level >= maxLevel)
		{
			return max;
		}
		// The product is taken in long so a wide range times a high level cannot overflow int; the
		// division truncates toward zero.
		return min + (int)((long)(max - min) * (level - 1) / (maxLevel - 1));
	}

	public static int CalcHp(monsterMasterData master, int level)
	{
		return master == null ? 0 : Grow(master.Hp, master.HpMax, level, master.MaxLevel);
	}

	public static int CalcHp(int monsterId, int level)
	{
		return CalcHp(GetMaster(monsterId), level);
	}

	public static int CalcHp(int monsterId, int level, int souls)
	{
		// The soul bonus is added as returned, on top of the level value.
		return CalcHp(monsterId, level) + masterDataManager.Instance.getRiseHp(souls, monsterId);
	}

	public static int CalcAttack(monsterMasterData master, int level)
	{
		return master == null ? 0 : Grow(master.Attack, master.AttackMax, level, master.MaxLevel);
	}

	public static int CalcAttack(int monsterId, int level)
	{
		return CalcAttack(GetMaster(monsterId), level);
	}

	public static int CalcAttack(int monsterId, int level, int souls)
	{
		return CalcAttack(monsterId, level) + masterDataManager.Instance.getRiseAttack(souls, monsterId);
	}
}
