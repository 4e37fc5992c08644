using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

internal sealed class NumberPadding
{
    private static Regex NumberFinder = new Regex("\\d+", RegexOptions.Compiled);

    public static string PadNumericRuns(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }
        StringBuilder stringBuilder = null;
        int startIndex = 0;
        // The first character sets the run type, so the loop starts at index 1 and closes a run
        // whenever digit-ness changes.
        bool inNumber = char.IsNumber(value[0]);
        for (int i = 1; i != value.Length; i++)
        {
            bool isNumber = char.IsNumber(value[i]);
            if (inNumber != isNumber)
            {
                AppendPart(ref stringBuilder, value, startIndex, i - 1, inNumber);
                startIndex = i;
                inNumber = isNumber;
            }
        }
        // Text with no digits never creates a builder and comes back as the same instance.
        if (stringBuilder == null && !inNumber)
        {
            return value;
        }
        AppendPart(ref stringBuilder, value, startIndex, value.Length - 1, inNumber);
        return stringBuilder.ToString();
    }

    private static void AppendPart(ref StringBuilder result, string value, int startIndex, int endIndex, bool isNumber)
    {
        if (result == null)
        {
            result = new StringBuilder(value.Length + 10);
        }
        int length = endIndex - startIndex + 1;
        // Digit runs shorter than ten are left-padded with zeros to ten characters, e.g. "a7"
        // becomes "a0000000007"; longer runs are copied unchanged.
        if (isNumber && length < 10)
        {
            result.Append(new string('0', 10 - length));
        }
        result.Append(value.Substring(startIndex, length));
    }

    public static string CompactNumbers(string value)
    {
        if (value == null)
        {
            return null;
        }
        NumberSpanSet numberParseResult = ParseNumbers(value);
        if (numberParseResult == null)
        {
            return value;
        }
        return FixNumbers(value, numberParseResult);
    }

    private static NumberSpanSet ParseNumbers(string value)
    {
        NumberSpanSet numberParseResult = null;
        int digitCount = 0;
        NumberSpan numberDescriptor = null;
        for (int i = 0; i != value.Length; i++)
        {
            char c = value[i];
            if (char.IsNumber(c))
            {
                if (numberParseResult == null)
                {
                    numberParseResult = new NumberSpanSet();
                    numberParseResult.Spans = new System.Collections.Generic.List<NumberSpan>();
                    numberParseResult.ExtraWidth = 0;
                }
                if (numberDescriptor == null)
                {
                    numberDescriptor = new NumberSpan();
                    numberDescriptor.Start = i;
                    numberParseResult.Spans.Add(numberDescriptor);
                }
                // char.IsNumber also accepts non-ASCII digits, for which subtracting 48 does not
                // give the digit value.
                int digit = c - 48;
                // Value is an int with no overflow check, so long digit runs wrap around.
                numberDescriptor.Value = numberDescriptor.Value * 10 + digit;
                digitCount++;
            }
            else if (numberDescriptor != null)
            {
                numberDescriptor.End = i - 1;
                numberDescriptor = null;
                // ExtraWidth only sizes the builder; runs longer than eight digits make it
                // smaller, and a negative total would throw in FixNumbers.
                numberParseResult.ExtraWidth += 8 - digitCount;
                digitCount = 0;
            }
        }
        if (numberDescriptor != null)
        {
            numberDescriptor.End = value.Length - 1;
            numberParseResult.ExtraWidth += 8 - digitCount;
        }
        return numberParseResult;
    }

    private static string FixNumbers(string value, NumberSpanSet parseResult)
    {
        StringBuilder stringBuilder = new StringBuilder(value.Length + parseResult.ExtraWidth);
        System.Collections.Generic.List<NumberSpan>.Enumerator enumerator = parseResult.Spans.GetEnumerator();
        // ParseNumbers returns a set only when it holds at least one span, so the first MoveNext
        // always finds one.
        enumerator.MoveNext();
        NumberSpan current = enumerator.Current;
        for (int i = 0; i < value.Length; i++)
        {
            if (current != null && current.Start == i)
            {
                // Each run becomes at least eight digits, e.g. "x12y" gives "x00000012y"; leading
                // zeros in the input are dropped.
                stringBuilder.Append(current.Value.ToString("00000000", CultureInfo.InvariantCulture));
                // Jumping to End skips the original digits; the loop's increment then moves past
                // the run.
                i = current.End;
                if (enumerator.MoveNext())
                {
                    current = enumerator.Current;
                    continue;
                }
                current = null;
            }
            else
            {
                stringBuilder.Append(value[i]);
            }
        }
        return stringBuilder.ToString();
    }

    public static string NormalizeNumbers(string text)
    {
        if (text == null)
        {
            return null;
        }
        StringBuilder stringBuilder = new StringBuilder();
        // Only the digit runs are kept and all other text is discarded, so "a5b10" gives
        // "0000000500000010".
        string[] runs = (from Match match in NumberFinder.Matches(text)
                          select match.Value).ToArray();
        foreach (string run in runs)
        {
            if (int.TryParse(run, out int number))
            {
                stringBuilder.Append(number.ToString("00000000"));
            }
            else
            {
                // Runs too large for int are appended unpadded.
                stringBuilder.Append(run);
            }
        }
        return stringBuilder.ToString();
    }

    public static int CombineHashes(int[] hashCodes)
    {
        // A single hash is returned unchanged; any other count, including zero, is folded starting
        // from 17.
        if (1 == hashCodes.Length)
        {
            return hashCodes[0];
        }

        int hash = 17;
        foreach (int hashCode in hashCodes)
        {
            // Unchecked by default, so overflow wraps instead of throwing.
            hash = hash * 23 + hashCode;
        }
        return hash;
    }

    private sealed class NumberSpanSet
    {
        public System.Collections.Generic.List<NumberSpan> Spans;
        public int ExtraWidth;
    }

    private sealed class NumberSpan
    {
        public int Start;
        public int End;
        public int Value;
    }
}
