/*
 * String helpers for names and identifiers. CombineByMode picks a value or a type, or joins them
 * with ':', according to a numeric mode. AppendSuffix adds '_' and a cleaned type to an
 * identifier, and GetBaseName strips the directory and extension from a path.
 */
using System.IO;
using System.Text.RegularExpressions;

internal sealed class TextHelper
{
    private const int MAT_CATEGORY_NAME = 0;
    private const int MAT_NAME = 1;
    private const int MAT_CATEGORY_NAME_WITH_SEPARATION = 2;
    private const int MAT_NAME_WITH_SEPARATION = 3;

    private const string separationSymbol = ":";
    private const string idSeparationSymbolPrefix = "_";
    private const string idSeparationEmptryType = "_";

    public static string CombineByMode(string value, string type, int mode)
    {
        // A null type returns the value whatever the mode, and unknown modes also fall back to the
        // value. Example: value "Steel", type "Beam", mode 2 gives "Beam:Steel".
        if (type == null)
            return value;
        switch (mode)
        {
            case MAT_CATEGORY_NAME:
                return value;
            case MAT_NAME:
                return type;
            case MAT_CATEGORY_NAME_WITH_SEPARATION:
                return type + separationSymbol + value;
            case MAT_NAME_WITH_SEPARATION:
                return value + separationSymbol + type;
            default:
                break;
        }

        return value;
    }
    public static string AppendSuffix(string value, string type)
    {
        if (!string.IsNullOrWhiteSpace(type))
        {
            string rePattern = @"[\s-\$]+";
            string rePretype = Regex.Replace(type, rePattern, string.Empty).Trim();
            var result = value + idSeparationSymbolPrefix + rePretype;

            return result;
        }
        // An empty or whitespace type still appends '_', so "Wall" becomes "Wall_".
        return value += idSeparationEmptryType;
    }
    public static string GetBaseName(string path)
    {
        return Path.GetFileNameWithoutExtension(path);
    }
}
