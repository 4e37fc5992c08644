/*
 * Formats lengths, distances and areas as text in metric or imperial style. Short imperial lengths
 * go through FormatFeetInches, which counts eighths of an inch; long distances are rounded to
 * thousands, and imperial ones are then scaled by the kilometer-to-mile ratio. 5000 is the
 * cut-over between the short and long forms.
 */
using System;
using System.Globalization;

internal sealed class UnitFormatter
{
    /// <summary>
    /// Indexed by the eighths remainder, 0 to 7; entry 0 is empty, so whole inches get no fraction.
    /// </summary>
    private static readonly string[] Fractions =
    {
        string.Empty,
        ResourceStrings.hws(446009089),
        ResourceStrings.hws(446009096),
        ResourceStrings.hws(446009104),
        ResourceStrings.hws(446009127),
        ResourceStrings.hws(446009135),
        ResourceStrings.hws(446009142),
        ResourceStrings.hws(446009150),
        string.Empty
    };

    private static readonly double MetersPerFoot = 0.3048;

    private static readonly double InchesPerMeter = 12d / MetersPerFoot;

    public static string FormatFeetInches(double decimalFeet)
    {
        // The value times 8 times 12/0.3048 is rounded to whole eighths. With 1.0 this is 314.96,
        // so 315, which gives feet 315/96 = 3, inches 39 % 12 = 3 and eighths 315 % 8 = 3.
        var totalEighths = (long)Math.Round(8.0 * InchesPerMeter * Math.Abs(decimalFeet));
        var feet = totalEighths / 96L;
        var inches = totalEighths / 8L % 12L;
        var eighths = totalEighths % 8L;
        // Only values above zero get an empty sign prefix; zero and negative values get the other
        // resource string, while the digits come from the absolute value.
        return string.Format(ResourceStrings.hws(446009029), decimalFeet > 0.0 ? string.Empty : ResourceStrings.hws(445988170),
                                    feet, inches, Fractions[eighths]);
    }

    public static double KilometersToMiles(double kilometers)
    {
        return kilometers / 1.6093440055847168;
    }

    public static string FormatDistancePair(bool metricUnits,
                                    double width,
                                    double height,
                                    string format)
    {
        if (metricUnits)
        {
            // If either side is under 5000, both are shown as whole numbers, so 4000 by 12000
            // gives two unscaled numbers rather than thousands.
            if (width < 5000.0
             || height < 5000.0)
            {
                var rounded = Math.Round(width);
                var widthRounded = rounded.ToString(format);
                rounded = Math.Round(height);
                return widthRounded + ResourceStrings.hws(445987137) + rounded.ToString(format) + ResourceStrings.hws(446009055);
            }

            var thousands = Math.Round(width / 1000.0);
            var widthThousands = thousands.ToString(format) + ResourceStrings.hws(445987137);
            thousands = Math.Round(height / 1000.0);

            return widthThousands + thousands.ToString(format) + ResourceStrings.hws(446009062);
        }

        if (width < 5000.0
         || height < 5000.0)
        {
            var widthText = FormatLength(width);
            var heightText = FormatLength(height);
            return widthText + ResourceStrings.hws(445987137) + heightText;
        }

        // Imperial large values are divided by 1000 as in the metric branch, then go through the
        // kilometer-to-mile ratio.
        var miles = Math.Round(KilometersToMiles(width / 1000.0));
        var widthMiles = miles.ToString(format) + ResourceStrings.hws(445987137);
        miles = Math.Round(KilometersToMiles(height / 1000.0));

        return widthMiles + miles.ToString(format) + ResourceStrings.hws(446009068);
    }

    public static string FormatLength(double decimalFeet)
    {
        return FormatFeetInches(decimalFeet);
    }

    public static string FormatArea(double squareFeet,
                                    CultureInfo info)
    {
        // Divides by 0.3048 squared, 0.09290304, and keeps three decimals: 1 gives 10.764.
        var squareMeters = Math.Round(squareFeet / (MetersPerFoot * MetersPerFoot), 3);

        return string.Format(ResourceStrings.hws(446009074), squareMeters.ToString(info));
    }

    public static string FormatDistance(bool metricUnits,
                                    double value,
                                    string format,
                                    bool compact)
    {
        if (metricUnits)
        {
            if (compact)
            {
                // The compact form multiplies by 1000 and uses a fixed format string, ignoring the
                // format argument.
                return Math.Round(value * 1000.0).ToString(ResourceStrings.hws(446008964)) + ResourceStrings.hws(446008971);
            }

            if (value < 5000.0)
            {
                return Math.Round(value).ToString(format) + ResourceStrings.hws(446009055);
            }

            return Math.Round(value / 1000.0).ToString(format) + ResourceStrings.hws(446009062);
        }

        // Negative values are also below 5000, so they always take the feet-and-inches path.
        if (value < 5000.0)
        {
            return FormatFeetInches(value);
        }

        return Math.Round(KilometersToMiles(value / 1000.0)).ToString(format) + ResourceStrings.hws(446009068);
    }

    public static string FormatOptionalDistance(bool metricUnits,
                                    double? value)
    {
        if (value.HasValue)
        {
            if (metricUnits)
            {
                // Metric optional values are neither rounded nor scaled; they use a fixed format
                // string plus the unit suffix.
                return value.Value.ToString(ResourceStrings.hws(446008977)) + ResourceStrings.hws(446009055);
            }

            return FormatLength(value.Value);
        }

        return string.Empty;
    }
}
