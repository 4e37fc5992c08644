/*
 * Static utilities that make a shallow reflective field copy, read a file length that falls back
 * to zero, and find or remove the first match of one fixed pattern.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

[ComVisible(false)]
public static class ReflectionHelpers
{
	/// <summary>
	/// Creates an instance through a possibly non-public parameterless constructor, then copies
	/// every instance field that reflection returns for T, so referenced objects end up shared. Any
	/// failure is logged and yields default(T).
	/// </summary>
	public static T CopyFields<T>(T source)
	{
		try
		{
			Type type = typeof(T);
			T val = (T)Activator.CreateInstance(type, nonPublic: true);
			FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			for (int i = 0; i < fields.Length; i++)
			{
				FieldInfo fieldInfo = fields[i];
				fieldInfo.SetValue(val, fieldInfo.GetValue(source));
			}
			return val;
		}
		catch (Exception ex)
		{
			AppLogger.GetInstance().Log(string.Format(StringTable.cxg(-417576259), source, ex.Message), ex, true, true);
			return default(T);
		}
	}

	/// <summary>
	/// Any exception, such as a missing file, gives 0, the same as an empty file.
	/// </summary>
	public static long GetFileSize(string path)
	{
		long result = default(long);
		try
		{
			FileInfo fileInfo = new FileInfo(path);
			long length = fileInfo.Length;
			result = length;
		}
		catch
		{
			long num = 0L;
			result = num;
		}
		return result;
	}

	public static bool TryMatchFirst(string input, ref string? value)
	{
		global::System.Text.RegularExpressions.Match match = global::System.Text.RegularExpressions.Regex.Match(input, StringTable.cxg(-417576216));
		if (match.Success)
		{
			value = match.Value;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Uses the same pattern as TryMatchFirst and removes only the first match; value is left
	/// untouched when nothing matches.
	/// </summary>
	public static string RemoveFirstMatch(string input, ref string? value)
	{
		global::System.Text.RegularExpressions.Match match = global::System.Text.RegularExpressions.Regex.Match(input, StringTable.cxg(-417576216));
		if (match.Success)
		{
			value = match.Value;
			return input.Remove(match.Index, match.Length);
		}
		return input;
	}
}
