/*
 * Provides string helpers: finding characters from a fixed set of control characters, taking the
 * text after the last dot, and removing or replacing a file extension through System.IO.Path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

[ComVisible(false)]
public static class TextUtilities
{
	private static HashSet<char> controlCharacters = new HashSet<char>
	{
		'\0',
		'\u0001',
		'\u0002',
		'\u0005',
		'\a',
		'\b',
		'\t',
		'\n',
		'\v',
		'\f',
		'\r',
		'\u0013',
		'\u001a',
		'\u001b',
		'\u001f'
	};

	/// <summary>
	/// Returns the first character whose upper-case form is in the set and reports that character
	/// unchanged through found. A null text throws when Length is read.
	/// </summary>
	public static bool FindControlCharacter(string text, out char? found)
	{
		for (int index = 0; index < text.Length; index++)
		{
			char current = text[index];
			if (controlCharacters.Contains(char.ToUpper(current)))
			{
				found = new char?(current);
				return true;
			}
		}
		found = default(char?);
		return false;
	}

	public static bool ContainsControlCharacter(string text)
	{
		char? found;
		return FindControlCharacter(text, out found);
	}

	public static string GetLastSegment(string text)
	{
		if (text != null && text.Length > 0)
		{
			// For "a.b.c" this returns "c"; text without a dot comes back whole.
			string[] parts = text.Split(new char[]
			{
				'.'
			});
			if (parts.Length != 0)
			{
				return parts[parts.Length - 1];
			}
		}
		return string.Empty;
	}

	public static string StripExtension(string fileName)
	{
		string result = fileName;
		if (Path.HasExtension(fileName))
		{
			// If a space follows the last dot, as in "Report. final", the name is returned
			// unchanged.
			int dotIndex = fileName.LastIndexOf('.');
			if (!(fileName.Length <= dotIndex ? false : fileName[dotIndex + 1] == ' '))
			{
				result = Path.GetFileNameWithoutExtension(fileName);
			}
		}
		return result;
	}

	public static string ReplaceExtension(string fileName, string extension)
	{
		return Path.ChangeExtension(fileName, extension);
	}
}
