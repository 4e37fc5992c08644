/*
 * Converts values to and from a storage form. ConvertToStorageType rewrites both the type and the
 * value by reference: nullable numbers become non-nullable types with a sentinel for null, and
 * dates become Unix-epoch milliseconds held as long. ConvertFromStorageType turns the sentinels
 * back into null, mapping 0 for int? and uint? and NaN for float? and double?.
 */
using System;

public class NullableValueConverter : ValueConverterBase {
    public override object ConvertFromStorageType(Type a, object b) {
        // A stored 0 can't be told apart from null, so a real zero also reads back as null.
        if ((typeof(int?)) == a && (object.Equals(b, 0))) return null;
        if ((typeof(uint?)) == a && (object.Equals(b, (uint)0))) return null;

        if (a == typeof(float?)) if ((object.Equals(b, float.NaN)) || (object.Equals(b, double.NaN))) return null;
        if (a == typeof(double?)) if ((object.Equals(b, float.NaN)) || (object.Equals(b, double.NaN))) return null;

        return b;
    }

    public override void ConvertToStorageType(ref Type a, ref object b) {
        if (a == typeof(string)) {
            b = (b == null ? string.Empty : b);
        } else if (a == typeof(int?)) {
            a = typeof(int);
            b = (b == null ? ResourceDecoder.GetString(1125795015) : b);
        } else if (a == typeof(float?) || a == typeof(double?)) {
            a = typeof(double);
            // NaN marks null here, and ConvertFromStorageType maps it back to null for float? and
            // double?.
            b = (b == null ? double.NaN : Convert.ToDouble(b));
        } else if (a == typeof(float)) {
            a = typeof(double);

            if (b != null)
                b = (double)(float)b;
        }
        else if (a == typeof(DateTime?) || a == typeof(DateTime)) {
            a = typeof(long);

            if (b == null)
            {
                b = 0L;
            }
            else
            {
                var dt = a == typeof(DateTime?) ? ((DateTime?)b).Value : (DateTime)b;
                if (dt.Kind == DateTimeKind.Local) dt = dt.ToUniversalTime();
                // Example: 1970-01-02T00:00Z is one day past the epoch and is stored as 86400000.
                var ts = dt.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
                b = (long)ts.TotalMilliseconds;
            }
        }
        else if (a == typeof(DateTimeOffset?) || a == typeof(DateTimeOffset)) {
            a = typeof(long);

            if (b == null)
            {
                b = 0L;
            }
            else
            {
                var dt = a == typeof(DateTimeOffset?) ? ((DateTimeOffset?)b).Value : (DateTimeOffset)b;
                var ts = dt.Subtract(new DateTimeOffset(1970,1,1,0,0,0,TimeSpan.FromHours(0)));
                b = (long)ts.TotalMilliseconds;
            }
        }
    }
}
