/*
 * Derives artifact effect values, formatted effect descriptions and experience progress from
 * artifact master data held by ArtifactManager. Each id-based overload looks up the master cache
 * and delegates to its cache-based twin, so a missing artifact flows through as null and yields 0
 * or an empty string.
 */
using System.Diagnostics;
using UnityEngine;

public class CalcArtifact
{
	/// <summary>
	/// Linearly interpolates from EffectValueMin at level 1 to EffectValueMax at MaxLevel,
	/// truncating toward zero. Example: min 10, max 50, MaxLevel 5, level 3 gives 10 +
	/// (int)(2*40/4) = 30.
	/// </summary>
	public static int LevelEffectValue(ArtifactMasterCache master, int level)
	{
		if (master == null)
		{
			return 0;
		}
		if (level <= 1)
		{
			return master.EffectValueMin;
		}
		if (level >= master.MaxLevel)
		{
			return master.EffectValueMax;
		}
		int num = master.EffectValueMax - master.EffectValueMin;
		// If the maximum is not above the minimum, every in-between level returns the minimum.
		if (num <= 0)
		{
			return master.EffectValueMin;
		}
		int num2 = level - 1;
		if (num2 < 0)
		{
			num2 = 0;
		}
		int num3 = master.MaxLevel - 1;
		if (num3 < 1)
		{
			num3 = 1;
		}
		return master.EffectValueMin + (int)((float)(num2 * num) / (float)num3);
	}

	public static int LevelEffectValue(int artifactId, int level)
	{
		ArtifactMasterCache artifactMaster = Singleton<ArtifactManager>.Instance.GetArtifactMaster(artifactId);
		return CalcArtifact.LevelEffectValue(artifactMaster, level);
	}

	/// <summary>
	/// Fills master.Description with {0} effect value, {1} level, {2} value/100 rounded plus 1, {3}
	/// value/100 rounded. For value 25 that is 25, level, 1.25 and 0.25; then UIUtil.ReplaceLine
	/// post-processes the text.
	/// </summary>
	public static string LevelEffectValueDescription(ArtifactMasterCache master, int level)
	{
		if (master == null)
		{
			return string.Empty;
		}
		int num = CalcArtifact.LevelEffectValue(master, level);
		int arg = level;
		double num2 = UIUtil.Round((float)((double)num * 0.01), 2) + 1.0;
		double arg2 = UIUtil.Round((float)((double)num * 0.01), 2);
		string result = string.Format(master.Description, new object[]
		{
			num,
			arg,
			num2,
			arg2
		});
		result = UIUtil.ReplaceLine(result);
		return result;
	}

	public static string LevelEffectValueDescription(int artifactId, int level)
	{
		ArtifactMasterCache artifactMaster = Singleton<ArtifactManager>.Instance.GetArtifactMaster(artifactId);
		return CalcArtifact.LevelEffectValueDescription(artifactMaster, level);
	}

	/// <summary>
	/// Identical argument set to LevelEffectValueDescription, applied to SimpleDescription instead,
	/// so both strings accept the same placeholders.
	/// </summary>
	public static string LevelEffectValueSimpleDescription(ArtifactMasterCache master, int level)
	{
		if (master == null)
		{
			return string.Empty;
		}
		int num = CalcArtifact.LevelEffectValue(master, level);
		int arg = level;
		double num2 = UIUtil.Round((float)((double)num * 0.01), 2) + 1.0;
		double arg2 = UIUtil.Round((float)((double)num * 0.01), 2);
		string result = string.Format(master.SimpleDescription, new object[]
		{
			num,
			arg,
			num2,
			arg2
		});
		result = UIUtil.ReplaceLine(result);
		return result;
	}

	public static string LevelEffectValueSimpleDescription(int artifactId, int level)
	{
		ArtifactMasterCache artifactMaster = Singleton<ArtifactManager>.Instance.GetArtifactMaster(artifactId);
		return CalcArtifact.LevelEffectValueSimpleDescription(artifactMaster, level);
	}

	/// <summary>
	/// Returns percent progress toward the next level, truncated to one decimal. Example: current
	/// level TotalExp 100, next 300, Exp 150 gives (50*1000)/200 = 250, so 25.0.
	/// </summary>
	public static float GetExpProgressToNextLevel(UserArtifactData uad)
	{
		if (uad == null)
		{
			return 0f;
		}
		// At or beyond MaxLevel the bar is reported as full without consulting experience tables.
		if (uad.Master.MaxLevel <= uad.Level)
		{
			return 100f;
		}
		ArtifactExperienceMasterCache artifactExperienceMasterCache;
		ArtifactExperienceMasterCache artifactExperienceMasterCache2;
		Singleton<ArtifactManager>.Instance.GetArtifactExpMasterAndNext(uad.Master.ExpType, uad.Level, out artifactExperienceMasterCache, out artifactExperienceMasterCache2);
		if (artifactExperienceMasterCache == null || artifactExperienceMasterCache2 == null)
		{
			return 0f;
		}
		int num = uad.Exp;
		// Experience below the current level's total is treated as a table mismatch: an error is
		// logged and 0 is returned.
		if (num < artifactExperienceMasterCache.TotalExp)
		{
			UnityEngine.Debug.LogError("Must be Old Exp Master AfId=" + uad.ArtifactId);
			return 0f;
		}
		double num2 = (double)((num - artifactExperienceMasterCache.TotalExp) * 1000) / (double)(artifactExperienceMasterCache2.TotalExp - artifactExperienceMasterCache.TotalExp);
		return (float)((int)num2) / 10f;
	}

	/// <summary>
	/// Conditional attribute: calls to this method are dropped at compile time unless
	/// DEBUG_CALC_ARTIFACT is defined.
	/// </summary>
	[Conditional("DEBUG_CALC_ARTIFACT")]
	private static void _DebugLog(object message)
	{
		global::Debug.Log("<color=lightblue>[CalcArtifact]" + message + "</color>");
	}
}
