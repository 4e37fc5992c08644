using System;
using System.Globalization;
using System.IO;

/// <summary>
/// The culture-independent formats that the geometry types and readers write and parse numbers
/// with, so a file written under one locale reads back under another; and the temporary file
/// names that ProcessRunner hands to its engine.
/// </summary>
internal static class NumberFormats
{
	public static readonly NumberFormatInfo Invariant = NumberFormatInfo.InvariantInfo;

	public static readonly NumberFormatInfo INV = NumberFormatInfo.InvariantInfo;

	public static readonly NumberFormatInfo Provider = NumberFormatInfo.InvariantInfo;

	public static readonly NumberFormatInfo enj = NumberFormatInfo.InvariantInfo;

	public static readonly CultureInfo EnUsCulture = CultureInfo.GetCultureInfo("en-US");

	/// <summary>
	/// A new, unused file name in the temporary folder, ending in the given extension.
	/// </summary>
	public static string CreateTempFilePath(string extension)
	{
		return Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), extension);
	}
}
