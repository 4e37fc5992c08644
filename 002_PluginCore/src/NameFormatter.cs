/// <summary>
/// Converts names to camel case; every instance method forwards to the static ToCamelCase.
/// </summary>
internal sealed class NameFormatter
{
	public string CamelCaseName(string a)
	{
		return ToCamelCase(a);
	}

	public string CamelCaseKey(string a)
	{
		return ToCamelCase(a);
	}

	public string CamelCaseLabel(string a)
	{
		return ToCamelCase(a);
	}

	public string CamelCaseTitle(string a)
	{
		return ToCamelCase(a);
	}

	/// <summary>
	/// Lowercases only the first character when the second is not uppercase: "Name" becomes "name",
	/// while "ID" and "A" stay unchanged.
	/// </summary>
	public static string ToCamelCase(string a)
	{
		if (string.IsNullOrEmpty(a))
		{
			return a;
		}
		if (a.Length > 1 && !char.IsUpper(a, 1))
		{
			return a.Substring(0, 1).ToLower() + a.Substring(1);
		}
		return a;
	}
}
