using System;
using System.Collections.Generic;
using System.Globalization;

internal static class DateExtensions {
	public static long ToUnixSeconds(this DateTimeOffset value) {
		// 62135596800 is the number of seconds from 0001-01-01 (tick zero) to 1970-01-01 UTC;
		// integer division truncates sub-second ticks, so pre-1970 values round toward zero rather
		// than down.
		return value.UtcDateTime.Ticks / 10000000 - 62135596800L;
	}
	public static int GetIso8601WeekOfYear(this DateTime date) {
		DayOfWeek dayOfWeek = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(date);
		// Monday to Wednesday are moved forward to Thursday or later in the same ISO week, so the
		// FirstFourDayWeek rule returns the ISO number; without this, e.g. Monday 31 Dec 2007
		// would report week 53 instead of week 1.
		if (dayOfWeek >= DayOfWeek.Monday && dayOfWeek <= DayOfWeek.Wednesday) {
			date = date.AddDays(3.0);
		}
		return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
	}
	public static DateTime AddWeeksSameDay(this DateTime date, int weeks) {
		int step = ((weeks > 0) ? 1 : (-1));
		DateTime result = date;
		int currentWeek = date.GetIso8601WeekOfYear();
		int counted = 0;
		// Steps one day at a time and counts a week only when the ISO week number changes. With
		// weeks == 0 the loop is skipped; the sign is taken as -1 for zero, but it is unused then.
		while (counted != weeks) {
			result = result.AddDays(step);
			int week = result.GetIso8601WeekOfYear();
			if (week != currentWeek) {
				currentWeek = week;
				counted += step;
			}
		}
		// Walks on toward the original weekday, stopping before the step that would leave the
		// reached ISO week, so the result stays in the target week even if that weekday cannot be
		// reached within it.
		while (result.DayOfWeek != date.DayOfWeek) {
			DateTime next = result.AddDays(step);
			if (next.GetIso8601WeekOfYear() != currentWeek) {
				break;
			}
			result = next;
		}
		return result;
	}
	public static DateTime GetPreviousDayOfWeek(this DateTime date, DayOfWeek dayOfWeek) {
		DateTime result;
		// Returns the date itself when it already falls on dayOfWeek; otherwise goes back at most
		// six days.
		for (result = date; result.DayOfWeek != dayOfWeek; result = result.AddDays(-1.0)) {
		}
		return result;
	}
}
