/*
 * Calculates user rank, experience and stamina from two master tables that SetUserExperienceMaster
 * and SetUserEnhanceMaster keep in static fields. Before those calls the calculations see empty
 * tables and give 1 or 0. The last group grows the local dummy user with fixed formulas instead.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ユーザーのランク (レベル)・経験値・スタミナなどの計算。
/// 経験値はユーザー経験値マスタ、スタミナ最大値はユーザー強化マスタ (レベルごとの MAX_STAMINA の増分) から求める。
/// </summary>
public class CalcUser
{
	/// <summary>スタミナ 1 の回復にかかる秒数</summary>
	public const int STAMINA_RECOVERY_SEC = 300;

	/// <summary>レベル → そのレベルになるまでの累計経験値</summary>
	private static SortedDictionary<int, int> s_expTable = new SortedDictionary<int, int>();
	private static UserEnhanceMasterData[] s_enhanceMaster = new UserEnhanceMasterData[0];

	public static void SetUserExperienceMaster(UserExperienceMasterData[] masterDatas)
	{
		s_expTable = new SortedDictionary<int, int>();
		if (masterDatas == null)
		{
			return;
		}
		foreach (UserExperienceMasterData data in masterDatas)
		{
			// A later row with the same level overwrites an earlier one.
			s_expTable[data.Level] = data.ExperienceNum;
		}
	}

	public static void SetUserEnhanceMaster(UserEnhanceMasterData[] masterDatas)
	{
		s_enhanceMaster = masterDatas ?? new UserEnhanceMasterData[0];
	}

	private static int MaxLevel
	{
		get
		{
			int max = 1;
			// Scans every key on each call and never returns below 1, even with an empty table.
			foreach (int level in s_expTable.Keys)
			{
				max = Math.Max(max, level);
			}
			return max;
		}
	}

	/// <summary>レベルを 1 から経験値マスタの最大レベルまでに収める (マスタが無ければ下限だけ)</summary>
	public static int LimitLevel(int level)
	{
		if (level < 1)
		{
			return 1;
		}
		if (s_expTable.Count > 0 && level > MaxLevel)
		{
			return MaxLevel;
		}
		return level;
	}

	/// <summary>level になるまでの累計経験値。マスタを超えるレベルは最大レベルの値。</summary>
	public static int CalcExp(int level)
	{
		int result = 0;
		foreach (KeyValuePair<int, int> pair in s_expTable)
		{
			// Levels below the first key give 0. With table {1: 0, 10: 900}, level 15 gives 900.
			if (pair.Key > level)
			{
				break;
			}
			result = pair.Value;
		}
		return result;
	}

	/// <summary>level までに強化マスタで増えるスタミナ最大値の合計</summary>
	public static int CalcStaminaMax(int level)
	{
		int total = 0;
		foreach (UserEnhanceMasterData data in s_enhanceMaster)
		{
			// Every MAX_STAMINA row at or below level is added. The result is only the increase,
			// without any base value.
			if (data.Level <= level && data.AssetCategoryId == (int)AssetData.CATEGORY.MAX_STAMINA)
			{
				total += data.AssetNum;
			}
		}
		return total;
	}

	/// <summary>全回復までの残り秒数から、次の 1 回復までの秒数</summary>
	public static int CalcStaminaRestTime(int recoverySec)
	{
		if (recoverySec <= 0)
		{
			return 0;
		}
		int rest = recoverySec % STAMINA_RECOVERY_SEC;
		// 650 s left gives 650 % 300 = 50; exactly 600 gives 0, which becomes a full 300 s until
		// the next point.
		return rest == 0 ? STAMINA_RECOVERY_SEC : rest;
	}

	/// <summary>全回復までの残り秒数から、減っているスタミナの量 (回復途中の 1 を含む)</summary>
	public static int CalcLostStamina(int recoverySec)
	{
		if (recoverySec <= 0)
		{
			return 0;
		}
		// Rounds up: 650 s gives (650 + 299) / 300 = 3, and 600 s gives 2.
		return (recoverySec + STAMINA_RECOVERY_SEC - 1) / STAMINA_RECOVERY_SEC;
	}

	/// <summary>"0000 0003" のような表示用ユーザーコードを数値にする。数字でなければ 0。</summary>
	public static long ConvUserCodeStringToLong(string userCode)
	{
		if (string.IsNullOrEmpty(userCode))
		{
			return 0;
		}
		long result;
		// Spaces and hyphens are removed before parsing, so "0000 0003" becomes 3. Text that is
		// not a number, or overflows long, gives 0.
		return long.TryParse(userCode.Replace(" ", string.Empty).Replace("-", string.Empty), out result) ? result : 0;
	}

	// ここから下はサーバを使わないローカルのダミーユーザー (LocalUserData) の成長

	public static int CalcStaminaMaxDummy(int level)
	{
		return 20 + level;
	}

	public static int CalcBpMax(int level)
	{
		// Integer division, so level 40 gives 3 + 2 = 5.
		return 3 + level / 20;
	}

	public static int CalcDuelPointMax(int level)
	{
		return 5 + level / 10;
	}

	public static int CalcCostMax(int level)
	{
		return 20 + level * 2;
	}

	public static int CalcFriendMax(int level)
	{
		return 20 + level / 2;
	}

	public static int CalcMonsterMax(int level, int additional)
	{
		return 100 + level + additional;
	}
}
