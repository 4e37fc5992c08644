/*
 * Maps values between object types and stored primitives. PrepareValue turns nulls, floats and
 * dates into sentinels, doubles and epoch milliseconds before they are written. ConvertValue turns
 * the sentinels 0 and NaN back into null on reading.
 */
using System;

public class NullableValueConverter : XmlObjectMapper
{
	private const string MissingIntegerText = "MISSING_INTEGER";

	public override object ConvertValue(Type type, object value)
	{
		// Equals matches only a boxed int 0, and a genuine zero is read back as null.
		if (type == typeof(int?) && Equals(value, 0))
			return null;
		if (type == typeof(uint?) && Equals(value, 0u))
			return null;
		if (type == typeof(float?) || type == typeof(double?))
		{
			// Double.Equals treats NaN as equal to NaN, so a stored NaN becomes null.
			if (Equals(value, float.NaN) || Equals(value, double.NaN))
				return null;
		}
		return value;
	}

	public override void PrepareValue(ref Type type, ref object value)
	{
		if (type == typeof(string))
		{
			value = value ?? string.Empty;
			return;
		}
		if (type == typeof(int?))
		{
			type = typeof(int);
			// A null nullable int is written as 0, which ConvertValue reads back as null.
			value = value ?? 0;
			return;
		}
		if (type == typeof(float?) || type == typeof(double?))
		{
			type = typeof(double);
			// A null float or double is stored as NaN, which ConvertValue reads back as null.
			value = value == null ? double.NaN : Convert.ToDouble(value);
			return;
		}
		if (type == typeof(float))
		{
			type = typeof(double);
			if (value != null)
				value = (double)(float)value;
			return;
		}
		if (type == typeof(DateTime?) || type == typeof(DateTime))
		{
			type = typeof(long);
			if (value == null)
			{
				value = 0L;
				return;
			}
			var date = (DateTime?)value;
			// Local times are converted to UTC, while Unspecified times are taken as UTC
			// unchanged.
			if (date.Value.Kind == DateTimeKind.Local)
				date = date.Value.ToUniversalTime();
			// This gives milliseconds since the Unix epoch, so 1970-01-01 00:00:01 UTC becomes
			// 1000.
			value = date.HasValue
				? (long)date.Value.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds
				: 0L;
			return;
		}
		if (type == typeof(DateTimeOffset?) || type == typeof(DateTimeOffset))
		{
			type = typeof(long);
			if (value == null)
			{
				value = 0L;
				return;
			}
			var offset = (DateTimeOffset?)value;
			// DateTimeOffset subtraction compares instants, so the value's own offset is taken
			// into account.
			value = offset.HasValue
				? (long)offset.Value.Subtract(new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.FromHours(0d))).TotalMilliseconds
				: 0L;
		}
	}
}
