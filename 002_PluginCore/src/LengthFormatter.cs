/*
 * Static helpers that turn lengths, distances and areas into display text, either metric or in
 * feet, inches and eighths of an inch. The feet path rounds the magnitude to whole eighths and
 * splits that count into feet, inches and a fraction index. The distance and metric helpers switch
 * from small units to kilometres or miles once a value reaches 5000, and miles always come from
 * KilometresToMiles.
 */
using System;
using System.Globalization;

internal sealed class LengthFormatter
{
    /// <summary>
    /// Indexed by the leftover eighths, 0 to 7, after rounding; entry 0 is empty so whole inches
    /// print no fraction.
    /// </summary>
    private static readonly string[] Fractions = new string[]
    {
        string.Empty,
        StringResolver.Decode(344097237),
        StringResolver.Decode(344097244),
        StringResolver.Decode(344097220),
        StringResolver.Decode(344097267),
        StringResolver.Decode(344097275),
        StringResolver.Decode(344097250),
        StringResolver.Decode(344097258),
        string.Empty
    };
    private static readonly double MetresPerFoot = 0.3048;
    /// <summary>
    /// About 39.37 inches per metre, so the feet helpers take their input as metres.
    /// </summary>
    private static readonly double InchesPerMetre = 12d / MetresPerFoot;

    public static string FormatFeetInches(double value)
    {
        // Rounds the magnitude to whole eighths of an inch, e.g. 1.0 gives 8 × 39.37 = 314.96, so
        // 315 eighths: feet 315 / 96 = 3, inches 39 % 12 = 3, fraction index 3.
        long eighths = (long)Math.Round(8d * InchesPerMetre * Math.Abs(value));
        long feet = eighths / 96L;
        long inches = eighths / 8L % 12L;
        long fraction = eighths % 8L;
        string fractionText = Fractions[fraction];
        string format = StringResolver.Decode(344096785);
        // Any value that is not strictly positive, zero included, gets the second decoded text as
        // its sign.
        string sign = value > 0d ? string.Empty : StringResolver.Decode(344077214);
        return string.Format(format, new object[] { sign, feet, inches, fractionText });
    }

    public static double KilometresToMiles(double value)
    {
        // Divides by kilometres per mile, e.g. 8.04672 gives 5.
        return value / 1.6093440055847168;
    }

    public static string FormatDistance(bool isMetric, double first, double second, string format)
    {
        if (isMetric)
        {
            // Both values always share one unit: if either is under 5000, both print in small
            // units, so 4000 and 12000 print as 4000 and 12000 rather than 4 and 12.
            if (first < 5000d || second < 5000d)
            {
                return Math.Round(first).ToString(format) + StringResolver.Decode(344078229) + Math.Round(second).ToString(format) + StringResolver.Decode(344096779);
            }
            return Math.Round(first / 1000d).ToString(format) + StringResolver.Decode(344078229) + Math.Round(second / 1000d).ToString(format) + StringResolver.Decode(344096818);
        }
        if (first < 5000d || second < 5000d)
        {
            return FormatFeet(first) + StringResolver.Decode(344078229) + FormatFeet(second);
        }
        return Math.Round(KilometresToMiles(first / 1000d)).ToString(format) + StringResolver.Decode(344078229) + Math.Round(KilometresToMiles(second / 1000d)).ToString(format) + StringResolver.Decode(344096824);
    }

    public static string FormatFeet(double value)
    {
        return FormatFeetInches(value);
    }

    public static string FormatArea(double area, CultureInfo culture)
    {
        string format = StringResolver.Decode(344096806);
        // Divides by the square of MetresPerFoot, 0.09290304, and keeps three decimals, e.g. 10
        // gives 107.639.
        double squareFeet = Math.Round(area / (MetresPerFoot * MetresPerFoot), 3);
        return string.Format(format, squareFeet.ToString(culture));
    }

    public static string FormatMetric(bool isMetric, double value, string format, bool small)
    {
        if (isMetric)
        {
            // Small values are scaled by 1000 before rounding, e.g. 0.0127 gives 13.
            if (small)
            {
                return Math.Round(value * 1000d).ToString(StringResolver.Decode(344096848)) + StringResolver.Decode(344096863);
            }
            if (value < 5000d)
            {
                return Math.Round(value).ToString(format) + StringResolver.Decode(344096779);
            }
            return Math.Round(value / 1000d).ToString(format) + StringResolver.Decode(344096818);
        }
        if (value < 5000d)
        {
            return FormatFeetInches(value);
        }
        return Math.Round(KilometresToMiles(value / 1000d)).ToString(format) + StringResolver.Decode(344096824);
    }

    public static string FormatOptional(bool isMetric, double? value)
    {
        if (value.HasValue)
        {
            if (isMetric)
            {
                return value.Value.ToString(StringResolver.Decode(344096837)) + StringResolver.Decode(344096779);
            }
            return FormatFeet(value.Value);
        }
        // A missing value yields empty text in both unit systems.
        return string.Empty;
    }
}
