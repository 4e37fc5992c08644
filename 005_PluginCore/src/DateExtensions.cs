/*
 * Date helpers for Unix time and ISO week numbering.
 */
using System;
using System.Globalization;

internal static class DateExtensions
{
	public static long ToUnixSeconds(this DateTimeOffset source)
	{
		// Ticks over 10^7 give seconds since the .NET zero time; 62135596800 is the seconds from
		// there to the Unix epoch.
		return source.UtcDateTime.Ticks / 10000000L - 62135596800L;
	}

	public static int GetIsoWeekOfYear(this DateTime source)
	{
		DayOfWeek dayOfWeek = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(source);
		// Moving Monday to Wednesday forward three days makes FirstFourDayWeek match ISO weeks at
		// year boundaries.
		if (dayOfWeek >= DayOfWeek.Monday && dayOfWeek <= DayOfWeek.Wednesday)
		{
			source = source.AddDays(3.0);
		}
		return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(source, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
	}

	public static DateTime AddIsoWeeks(this DateTime datetime, int weeks)
	{
		int num = (weeks > 0) ? 1 : -1;
		DateTime dateTime = datetime;
		int num2 = datetime.GetIsoWeekOfYear();
		int num3 = 0;
		// Steps one day at a time, counting changes of ISO week; weeks 0 returns the input
		// unchanged.
		while (num3 != weeks)
		{
			dateTime = dateTime.AddDays((double)num);
			int num4 = dateTime.GetIsoWeekOfYear();
			if (num4 != num2)
			{
				num2 = num4;
				num3 += num;
			}
		}
		// Then heads for the original weekday, stopping at the reached week's edge.
		while (dateTime.DayOfWeek != datetime.DayOfWeek)
		{
			DateTime dateTime2 = dateTime.AddDays((double)num);
			if (dateTime2.GetIsoWeekOfYear() != num2)
			{
				break;
			}
			dateTime = dateTime2;
		}
		return dateTime;
	}

	public static DateTime ToPreviousDayOfWeek(this DateTime date, DayOfWeek day)
	{
		DateTime result;
		for (result = date; result.DayOfWeek != day; result = result.AddDays(-1.0))
		{
		}
		return result;
	}
}
