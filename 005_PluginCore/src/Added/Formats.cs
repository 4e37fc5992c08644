using System;
using System.IO;

/// <summary>
/// Shared format helpers (002's callers use its number formats); this piece gives the temporary
/// report path that ExternalToolRunner.RunAndParse hands to the converter tool.
/// </summary>
internal static partial class Formats
{
    /// <summary>A new, unused path in the user's temp folder with the given extension.</summary>
    public static string GetTempFilePath(string extension)
    {
        return Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), extension);
    }
}
