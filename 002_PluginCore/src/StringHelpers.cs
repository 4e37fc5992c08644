/*
 * Small static string utilities: choosing or joining two strings by a numeric mode, appending a
 * regex-cleaned suffix, and taking a file name without its extension.
 */
using System.IO;
using System.Text.RegularExpressions;

#nullable disable
internal sealed class StringHelpers
{
    /// <summary>
    /// A null second string always returns first. Modes 2 and 3 join both strings around the same
    /// decoded separator in opposite orders, and unknown modes fall back to first.
    /// </summary>
    public static string ChooseString(string first, string second, int mode)
    {
        if (null == second)
        {
            return first;
        }

        switch (mode)
        {
            case 0:
                return first;
            case 1:
                return second;
            case 2:
                return second + StringResolver.Decode(344077228) + first;
            case 3:
                return first + StringResolver.Decode(344077228) + second;
            default:
                return first;
        }
    }

    /// <summary>
    /// The assignments change only the local parameter. A blank second string appends a fixed
    /// decoded suffix instead of the cleaned text.
    /// </summary>
    public static string JoinCleaned(string first, string second)
    {
        if (!string.IsNullOrWhiteSpace(second))
        {
            string pattern = StringResolver.Decode(344074674);
            string text = Regex.Replace(second, pattern, string.Empty).Trim();
            return first += StringResolver.Decode(344075404) + text;
        }

        return first += StringResolver.Decode(344074685);
    }

    public static string GetFileStem(string filepath)
    {
        return Path.GetFileNameWithoutExtension(filepath);
    }
}
