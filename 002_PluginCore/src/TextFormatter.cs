/// <summary>
/// Builds display strings by joining decoded fragments: FormatNumber wraps a number formatted with
/// a decoded format string, and FormatPair puts text twice before the same formatted value.
/// </summary>
internal static class TextFormatter
	{
		public static string FormatNumber(int value)
		{
			return StringResolver.Decode(344131902) + value.ToString(StringResolver.Decode(344131992)) + StringResolver.Decode(344131975);
		}

		public static string FormatPair(string text, int value)
		{
			string[] parts = new string[6];
			parts[0] = text;
			parts[1] = StringResolver.Decode(344132091);
			parts[2] = text;
			parts[3] = StringResolver.Decode(344131637);
			parts[4] = value.ToString(StringResolver.Decode(344131992));
			parts[5] = StringResolver.Decode(344131617);
			return string.Concat(parts);
		}
	}
