/*
 * Converts names to a lower-initial form, with the display, URL, storage and export formats all
 * sharing one rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.RPC;

internal sealed class NameFormatter
{
	public string FormatForDisplay(string a)
	{
		return LowerFirstLetter(a);
	}

	public string FormatForUrl(string a)
	{
		return LowerFirstLetter(a);
	}

	public string FormatForStorage(string a)
	{
		return LowerFirstLetter(a);
	}

	public string FormatForExport(string a)
	{
		return LowerFirstLetter(a);
	}

	public static string LowerFirstLetter(string s)
	{
		if (string.IsNullOrEmpty(s))
		{
			return s;
		}
		// Only the first character is lowered, and only when a second one exists and is not
		// uppercase: "Name" becomes "name", while "URL" and "A" come back unchanged.
		if (s.Length > 1 && !char.IsUpper(s, 1))
		{
			return s.Substring(0, 1).ToLower() + s.Substring(1);
		}
		return s;
	}
}
