/*
 * Turns server and device times into display strings and date parts. Every reader of a string goes
 * through Parse, which tries UNIX seconds first and then date text. Each public method picks its
 * own fallback when Parse gives null.
 */
using System;
using System.Globalization;

/// <summary>
/// 日時を表示用の文字列にする、文字列の日時を読むなどの計算。
/// 文字列の日時は "yyyy/MM/dd HH:mm:ss" (GetTimeString の形) か UNIX 秒のどちらでも読める。
/// </summary>
public class CalcTimeString
{
	private const string TIME_FORMAT = "yyyy/MM/dd HH:mm:ss";

	/// <summary>UNIX 秒または日時の文字列を端末の時刻で読む。読めなければ null。</summary>
	private static DateTime? Parse(string time)
	{
		if (string.IsNullOrEmpty(time))
		{
			return null;
		}
		string trimmed = time.Trim();
		double unixTime;
		// The number test comes first, so a string made only of digits is always read as UNIX
		// seconds.
		if (double.TryParse(trimmed, NumberStyles.Float, CultureInfo.InvariantCulture, out unixTime))
		{
			return UIUtil.ConvertUnixTimeToLocalDateTime(unixTime);
		}
		DateTime result;
		// The exact format is tried before a general invariant-culture parse; text parsed either
		// way is taken as device time without conversion.
		if (DateTime.TryParseExact(trimmed, TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)
			|| DateTime.TryParse(trimmed, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
		{
			return result;
		}
		return null;
	}

	/// <summary>現在の日時 (端末の時刻) を "yyyy/MM/dd HH:mm:ss" で</summary>
	public static string GetTimeString()
	{
		return UIUtil.LocalNowDateTime.ToString(TIME_FORMAT, CultureInfo.InvariantCulture);
	}

	/// <summary>サーバの日時 (UNIX 秒の文字列など) を端末の時刻の "yyyy/MM/dd HH:mm" にする。読めなければそのまま。</summary>
	public static string GetLocalTime(string time)
	{
		DateTime? date = Parse(time);
		if (date == null)
		{
			// Unreadable text comes back unchanged and null becomes empty, so the caller always
			// gets a string.
			return time ?? string.Empty;
		}
		return date.Value.ToString("yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture);
	}

	public static int GetYear(string time)
	{
		DateTime? date = Parse(time);
		// Unreadable input gives 0, which no real year, month or day takes.
		return date == null ? 0 : date.Value.Year;
	}

	public static int GetMonth(string time)
	{
		DateTime? date = Parse(time);
		return date == null ? 0 : date.Value.Month;
	}

	public static int GetDay(string time)
	{
		DateTime? date = Parse(time);
		return date == null ? 0 : date.Value.Day;
	}

	/// <summary>今が time より前か。time が読めなければ false。</summary>
	public static bool IsBefore(string time)
	{
		DateTime? date = Parse(time);
		return date != null && UIUtil.LocalNowDateTime < date.Value;
	}

	/// <summary>イベント終了日時 (UNIX 秒) を "M/d HH:mm" にする</summary>
	public static string GetTimeStringForEventEnd(int closeTime)
	{
		// Month and day have no leading zero; hour and minute do.
		return UIUtil.ConvertUnixTimeToLocalDateTime(closeTime).ToString("M/d HH:mm", CultureInfo.InvariantCulture);
	}

	/// <summary>残り秒数を "HH:MM:SS" にする</summary>
	public static string GetTimeStringFromSecond(int sec)
	{
		return UIUtil.ConvertRemainingSecToStringDigital(sec);
	}
}
