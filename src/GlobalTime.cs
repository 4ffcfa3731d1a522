using System;

/// <summary>
/// 日本標準時をとったりするやつ
/// </summary>
public class GlobalTime
{

    /// <summary>
    /// stringからDateTimeに変える
    /// </summary>
    public static DateTime ConvertStringToDateTime(string timeString)
    {
        DateTime retVal;

        try
        {
            // Parses with the current culture, so the accepted formats depend on the device
            // locale. Other exceptions pass through unwrapped.
            retVal = Convert.ToDateTime(timeString);
        }
        catch (FormatException e)
        {
            throw new FormatException("Converting string to date time failed:: " + e.Message);
        }

        return retVal;
    }

    public static DateTime ConvertDateTime(DateTime dateTime, TimeZoneInfo sourceTimeZone, TimeZoneInfo destinationTimeZone)
    {
        return TimeZoneInfo.ConvertTime(dateTime, sourceTimeZone, destinationTimeZone);
    }

    /// <summary>
    /// Convert Japan standard date time to local date time
    /// </summary>
    ///<param name="timeString">Date time string. For example: 2016-04-03T00:00:00Z</param>
    public static DateTime ConvertJstToLocal(string timeString)
    {
        try
        {
            // Looked up by its tz-database id, so this depends on the platform's time zone data.
            TimeZoneInfo jstZone = TimeZoneInfo.FindSystemTimeZoneById("Asia/Tokyo");
            TimeZoneInfo localZone = TimeZoneInfo.Local;

            // The parsed Kind depends on the string. A trailing Z makes it a UTC instant that is
            // converted to local time; only a value without a zone is treated as Japan time.
            DateTime dateTime = ConvertStringToDateTime(timeString);
            if (dateTime.Kind != DateTimeKind.Unspecified)
            {
                return TimeZoneInfo.ConvertTime(dateTime, localZone);
            }
            return ConvertDateTime(dateTime, jstZone, localZone);
        }
        catch (FormatException e)
        {
            throw new FormatException("Converting string to date time failed:: " + e.Message);
        }
        catch (ArgumentException e)
        {
            // Lets zone-lookup and conversion errors reach the caller as argument errors.
            throw e;
        }
        
    }

    public static DateTime GetLocalDateFromUnixTimestamp(double unixTime)
    {
        // The epoch has Unspecified kind, which ToLocalTime treats as UTC. For example, 86400
        // gives 1970-01-02 00:00 UTC shown in device time. Fractional seconds are kept.
        DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        dt = dt.AddSeconds(unixTime).ToLocalTime();
        return dt;
    }
}
