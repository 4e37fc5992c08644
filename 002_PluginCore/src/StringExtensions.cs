/*
 * String helpers for keys, display text and joining. ToAsciiKey and ToAsciiLookup both delegate to
 * the same numeric-run padding. ToTitleCase capitalizes the first letter after whitespace, and
 * TrimToNull turns blank input into null.
 */
using System.Linq;
using System.Text;

internal static class StringExtensions
{
	public static string ToAsciiKey(this string source)
	{
		return NumberPadding.PadNumericRuns(source);
	}

	public static string ToAsciiLookup(this string source)
	{
		return NumberPadding.PadNumericRuns(source);
	}

	public static string ToTitleCase(this string value)
	{
		if (value == null)
		{
			return null;
		}
		StringBuilder stringBuilder = new StringBuilder();
		bool atWordStart = true;
		foreach (char c in value)
		{
			// A non-letter at a word start leaves the flag set, so "(abc" becomes "(Abc".
			if (atWordStart && char.IsLetter(c))
			{
				stringBuilder.Append(char.ToUpper(c));
				atWordStart = false;
			}
			else
			{
				stringBuilder.Append(c);
			}
			if (char.IsWhiteSpace(c))
			{
				atWordStart = true;
			}
		}
		return stringBuilder.ToString();
	}

	public static string TrimToNull(this string value)
	{
		if (value != null)
		{
			value = value.Trim();
		}
		if (string.IsNullOrEmpty(value))
		{
			return null;
		}
		return value;
	}

	/// <summary>
	/// 组合非null的字符串与分隔符.
	/// </summary>
	public static string JoinNonEmpty(string separator, object[] strings)
	{
		// Items whose ToString is empty are dropped too, so they add no extra separators.
		return string.Join(separator, strings.Where((object o) => o != null && !string.IsNullOrEmpty(o.ToString())));
	}
}
