using System;
using System.Globalization;
using System.IO;

/// <summary>
/// The culture settings that numbers in files and messages are written and read with, and the
/// temporary file names that external tools write to.
/// </summary>
internal static class NumberFormats
{
    public static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
    public static readonly CultureInfo Provider = CultureInfo.InvariantCulture;
    public static readonly CultureInfo INV = CultureInfo.InvariantCulture;
    public static readonly CultureInfo InvariantCulture = CultureInfo.InvariantCulture;
    public static readonly CultureInfo EnUsCulture = CultureInfo.GetCultureInfo("en-US");

    /// <summary>
    /// A new, not yet existing file name in the temporary folder, ending in the given extension.
    /// </summary>
    public static string CreateTempFilePath(string extension)
    {
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
    }
}
