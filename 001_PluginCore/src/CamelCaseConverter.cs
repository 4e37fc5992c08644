using System;

/// <summary>
/// Class CamelCaseConverter.
/// </summary>
internal sealed class CamelCaseConverter
{
    /// <summary>
    /// Returns a string with the first character of the given string in lower case
    /// but only if the second character is not in upper case.
    /// </summary>
    /// <param name="str">The string.</param>
    /// <returns>System.String.</returns>
    public string ToCamelCaseOne(string str)
    {
        // All four instance methods delegate to the static ToCamelCase and behave the same.
        return ToCamelCase(str);
    }

    /// <summary>
    /// Firsts the character of string to lower alt.
    /// </summary>
    /// <param name="str">The string.</param>
    /// <returns>System.String.</returns>
    public string ToCamelCaseTwo(string str)
    {
        return ToCamelCase(str);
    }

    /// <summary>
    /// Firsts the character of string to lower.
    /// </summary>
    /// <param name="str">The string.</param>
    /// <returns>System.String.</returns>
    public string ToCamelCaseThree(string str)
    {
        return ToCamelCase(str);
    }

    /// <summary>
    /// Firsts the character of string to lower.
    /// </summary>
    /// <param name="str">The string.</param>
    /// <returns>System.String.</returns>
    public string ToCamelCaseFour(string str)
    {
        return ToCamelCase(str);
    }

    /// <summary>
    /// Returns a string with the first character of the given string in lower case
    /// but only if the string has a second character that is not in upper case.
    /// </summary>
    /// <param name="str">The string.</param>
    /// <returns>System.String.</returns>
    public static string ToCamelCase(string str)
    {
        // Null and empty strings are returned unchanged.
        if (string.IsNullOrEmpty(str)) { return str; }
        // A one-character string stays as it is, and so does one whose second character is upper
        // case: "URL" stays "URL", "Name" becomes "name".
        if (str.Length > 1 && !char.IsUpper(str, 1))
        {
            return str.Substring(0, 1).ToLower() + str.Substring(1);
        }
        return str;
    }
}
