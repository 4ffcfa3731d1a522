/*
 * Parses one seasonal monster entry from JSON into a category id, a time term, a max evolution
 * step and an effect value, reading missing fields as 0. Terms are interned through a static list,
 * so entries with the same start and end Unix times share one SeasonalTerm value, which the
 * manager uses as a dictionary key. IsValid checks the term against the master data's current
 * time.
 */
using System.Collections.Generic;
using UnityEngine;

public class SeasonalMonsterCategory
{
	public SeasonalMonsterCategory(JSONObject json)
	{
		// A null or empty entry leaves every property at its default, including a term of 0 to 0.
		if (json == null || json.IsEmpty)
			return;

		MonsterCategoryId = json.GetInt("mcId", 0);
		int start = json.GetInt("sUT", 0);
		int end = json.GetInt("eUT", 0);
		Term = SeasonalTerm.GetSeasonalTerm(start, end);
		MaxEvolutionStep = json.GetInt("mEvSt", 0);
		EffectValue = json.GetInt("efVal", 0);
	}

	public int MonsterCategoryId { get; private set; }

	public SeasonalTerm Term { get; private set; }

	public int MaxEvolutionStep { get; private set; }

	public int EffectValue { get; private set; }
}

public struct SeasonalTerm
{
	static List<SeasonalTerm> TermList = new List<SeasonalTerm>();

	SeasonalTerm(int startTime, int endTime)
	{
		StartTime = startTime;
		EndTime = endTime;
	}

	public int StartTime { get; private set; }
	public int EndTime { get; private set; }

	public bool IsValid {
		get
		{
			int now = (int)masterDataManager.Instance.NowTime;
			return StartTime <= now && now <= EndTime;
		}
	}

	public static SeasonalTerm GetSeasonalTerm(int startTime, int endTime)
	{
		// The search is linear, and each distinct start and end pair is added once and never
		// removed.
		foreach (var term in TermList) {
			if(term.StartTime == startTime && term.EndTime == endTime)
				return term;
		}
		var t = new SeasonalTerm(startTime, endTime);
		TermList.Add(t);
		return t;
	}

	public string GetStartTimeString(string format = "MM/dd HH:mm")
	{
		return FormatDate(StartTime, format);
	}

	public string GetEndTimeString(string format = "MM/dd HH:mm")
	{
		return FormatDate(EndTime, format);
	}

	string FormatDate(int unixTime, string format)
	{
		return UIUtil.ConvertUnixTimeToLocalDateTime(unixTime).ToString(format);
	}
}
