/*
 * Shared championship UI helpers: loading the logo widget, building sprite names from attribute
 * and round values, and working out month-based periods. Each period ends on a month's last Sunday
 * at 23:59:59 and the next begins the following Monday. GetStartDate and GetEndDate both build on
 * GetLastDate.
 */
using UnityEngine;

public static class ChampionshipUtil
{
	/// <summary>
	/// A null parent returns null without loading anything; otherwise the call goes to the
	/// Transform overload.
	/// </summary>
	public static UIBase LoadLogo(GameObject parent, System.Collections.Generic.Dictionary<string, object> _param = null)
	{
		if (parent == null)
		{
			return null;
		}

		return LoadLogo(parent.transform, _param);
	}

	public static UIBase LoadLogo(Transform parent, System.Collections.Generic.Dictionary<string, object> _param = null)
	{
		if (parent == null)
		{
			return null;
		}

		return UIManager.LoadCommonWidget("UIPrefabs/WidgetChampionshipLogo", _param, parent, true);
	}

	public static string GetAttributeSpriteName(int _attr)
	{
		if (_attr > 0)
		{
			// D3 pads to at least three digits: 7 gives "PVP_Top_Attribute_007", while 1234 keeps
			// all four digits.
			return "PVP_Top_Attribute_" + _attr.ToString("D3");
		}
		else
		{
			// Zero and negative attributes fall back to the 001 sprite.
			return "PVP_Top_Attribute_001";
		}
	}


	/// <summary>
	/// Builds the name from level, round and outcome. For example, ROOKIE with a round value of 2
	/// and a victory gives "PVP_Top_Banner_Rookie_Large_002_02"; other level types leave out the
	/// level part.
	/// </summary>
	public static string GetTopBannerName(PvPInfomation.RoundType _roundType ,PvPInfomation.LeagueLevelType _LevelType, bool _victory)
    {
		string name;
		name = "PVP_Top_Banner";
		// レーティング種別毎	Rookie_Large_102_01.png

		switch (_LevelType)
		{
			case PvPInfomation.LeagueLevelType.ROOKIE:
				name += "_Rookie";
				break;
			case PvPInfomation.LeagueLevelType.VETERAN:
				name += "_Veteran";
				break;
			default:
				break;
		}

		name += "_Large_";
		name += ((int)_roundType).ToString("D3");

		if (_victory)
		{
			name += "_02";
		}
		else
		{
			name += "_01";
		}
	
		return name;
	}
	
	public static Color ChampionshipRewardBGColor()
	{
		return Util.convertColor(160, 160, 160, 255);
	}

	/// <summary>
	/// Returns the last date in _input's month that falls on _date, at midnight because the time of
	/// day is dropped. For example, in a 30-day month whose 30th is a Tuesday, Sunday resolves to
	/// the 28th.
	/// </summary>
	public static System.DateTime GetLastDate(System.DateTime _input, System.DayOfWeek _date)
	{
		System.DateTime targetDate = new System.DateTime(_input.Year, _input.Month, 1);

		// 指定の日付に足して翌月の初めの日にし、前の日にスライドして該当の月になった初めの日付を取得。
		targetDate = targetDate.AddMonths(1);

		// Starting from the first of next month, one step back reaches the last day of the input
		// month.
		while (targetDate.Month != _input.Month)
		{
			targetDate = targetDate.AddDays(-1);
		}

		// DayOfWeekを見て該当する曜日まで戻ってくる。	
		while (targetDate.DayOfWeek != _date)
		{
			targetDate = targetDate.AddDays(-1);
		}

		// XX日の午前0時0分
		return targetDate;
	}

	/// <summary>
	/// With _month 0, before this month's last Sunday ends the start is the Monday after the
	/// previous month's last Sunday; after that moment it is the Monday after this month's last
	/// Sunday. _month shifts the result by whole months.
	/// </summary>
	public static System.DateTime GetStartDate(System.DateTime _nowDate, int _month)
	{
		// Pins the current month's last Sunday at 23:59:59 to decide whether now still falls
		// inside the period ending then.
		System.DateTime lastSunday = GetLastDate(_nowDate, System.DayOfWeek.Sunday);

		lastSunday = lastSunday.AddHours(23).AddMinutes(59).AddSeconds(59);

		// 今月の月曜未明を過ぎていればもう始まっているとする
		if (lastSunday > _nowDate)
		{
			// 今月を足して先々月の月末
			System.DateTime beforeLastMonday = GetLastDate(_nowDate.AddMonths(_month - 1), System.DayOfWeek.Sunday);
			// 次の日の午前0時0分が開始時間
			beforeLastMonday = beforeLastMonday.AddDays(1);
			return beforeLastMonday;
		}

		// XX日の午前0時0分
		return GetLastDate(_nowDate.AddMonths(_month), System.DayOfWeek.Sunday).AddDays(1);
	}

	/// <summary>
	/// Mirrors GetStartDate: with _month 0, the end is this month's last Sunday at 23:59:59 if that
	/// is still ahead, otherwise next month's last Sunday at the same time.
	/// </summary>
	public static System.DateTime GetEndDate(System.DateTime _nowDate, int _month)
	{
		System.DateTime lastSunday = GetLastDate(_nowDate, System.DayOfWeek.Sunday);

		lastSunday = lastSunday.AddHours(23).AddMinutes(59).AddSeconds(59);

		// 今月の月曜未明を過ぎていればもう始まっているとする
		if (lastSunday > _nowDate)
		{
			return GetLastDate(_nowDate.AddMonths(_month), System.DayOfWeek.Sunday).AddHours(23).AddMinutes(59).AddSeconds(59);
		}

		return GetLastDate(_nowDate.AddMonths(_month + 1), System.DayOfWeek.Sunday).AddHours(23).AddMinutes(59).AddSeconds(59);
	}
}
