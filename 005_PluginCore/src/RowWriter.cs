/*
 * Builds text one tab-separated line at a time. Each Append call adds a value and a tab to the
 * current line. CommitLine or InsertLine moves that line into the stored list, and ToText joins
 * all stored lines. Numbers are written as bit patterns under a table format string. Lists are
 * written as a count followed by their items. Stash and Restore set aside one partial line so that
 * another line can be built in between.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class RowWriter
{
    private readonly StringBuilder line = new StringBuilder();
    private string stash = string.Empty;
    private readonly List<string> lines = new List<string>();

    public RowWriter()
    {
    }

    public RowWriter Append4(string value)
    {
        line.Append(value).Append('\t');
        return this;
    }

    public RowWriter Append7(float value)
    {
        // Reinterprets the float's bytes as an int, so the exact bit pattern is written instead of
        // a rounded decimal.
        int bits = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        Append4(bits.ToString(StringTable.cxg(-417474154)));
        return this;
    }

    public RowWriter Append8(double value)
    {
        // Narrowed to float, so a double keeps only single precision when it is written.
        Append7((float)value);
        return this;
    }

    public RowWriter Append6(int value)
    {
        int bits = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        Append4(bits.ToString(StringTable.cxg(-417474154)));
        return this;
    }

    public RowWriter Append3(uint value)
    {
        uint bits = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
        Append4(bits.ToString(StringTable.cxg(-417474154)));
        return this;
    }

    public RowWriter Append2(ushort value)
    {
        ushort bits = BitConverter.ToUInt16(BitConverter.GetBytes(value), 0);
        Append4(bits.ToString(StringTable.cxg(-417474071)));
        return this;
    }

    public RowWriter Append10(bool value)
    {
        Append4(value ? StringTable.cxg(-417505372) : StringTable.cxg(-417528113));
        return this;
    }

    public RowWriter Append5(Double2 point)
    {
        Append8(point.X);
        Append8(point.Y);
        return this;
    }

    public RowWriter Append11(AffineMatrix matrix)
    {
        Append8(matrix.GetM11());
        Append8(matrix.GetM12());
        Append8(matrix.GetM21());
        Append8(matrix.GetM22());
        Append8(matrix.GetDx());
        Append8(matrix.GetDy());
        return this;
    }

    public RowWriter Append9(byte[] data)
    {
        Append4(Convert.ToBase64String(data));
        return this;
    }

    /// <summary>
    /// Writes the count first so a reader knows how many items follow. Nested lists recurse:
    /// [[1,2],[3]] writes 2, 2, 1, 2, 1, 3.
    /// </summary>
    private RowWriter AppendAll<T>(List<T> items, Func<T, RowWriter> appendItem)
    {
        Append6(items.Count);
        foreach (T item in items)
        {
            appendItem(item);
        }
        return this;
    }

    public RowWriter Append12(List<Double2> items)
    {
        return AppendAll<Double2>(items, Append5);
    }

    public RowWriter Append12(List<string> items)
    {
        return AppendAll<string>(items, Append4);
    }

    public RowWriter Append12(List<uint> items)
    {
        return AppendAll<uint>(items, Append3);
    }

    public RowWriter Append12(List<ushort> items)
    {
        return AppendAll<ushort>(items, Append2);
    }

    public RowWriter Append12(List<int> items)
    {
        return AppendAll<int>(items, Append6);
    }

    private RowWriter AppendPairs<T, U>(Dictionary<T, U> items, Func<T, RowWriter> appendKey, Func<U, RowWriter> appendValue)
    {
        // The count is the number of entries times two, which is how many keys and values follow.
        // Three entries write 6, then key and value alternately.
        Append6(items.Count * 2);
        foreach (KeyValuePair<T, U> item in items)
        {
            appendKey(item.Key);
            appendValue(item.Value);
        }
        return this;
    }

    public RowWriter Append13(Dictionary<string, string> items)
    {
        return AppendPairs<string, string>(items, Append4, Append4);
    }

    public RowWriter Append12(List<List<int>> items)
    {
        return AppendAll<List<int>>(items, Append12);
    }

    public RowWriter Append12(List<List<Double2>> items)
    {
        return AppendAll<List<Double2>>(items, Append12);
    }

    public RowWriter Append12(List<List<List<Double2>>> items)
    {
        return AppendAll<List<List<Double2>>>(items, Append12);
    }

    public RowWriter CommitLine()
    {
        // TrimEnd drops the tab left by the last Append, along with any trailing whitespace in the
        // last value.
        lines.Add(line.ToString().TrimEnd());
        line.Clear();
        return this;
    }

    public RowWriter InsertLine(int index)
    {
        // Unlike CommitLine, this does not trim the text, so the trailing tab stays; index must
        // lie between 0 and the stored line count.
        lines.Insert(index, line.ToString());
        line.Clear();
        return this;
    }

    public string ToText()
    {
        StringBuilder text = new StringBuilder();
        foreach (string entry in lines)
        {
            text.AppendLine(entry);
        }
        return text.ToString();
    }

    public RowWriter Stash()
    {
        // Only one stash is kept; a second Stash overwrites the first.
        stash = line.ToString();
        line.Clear();
        return this;
    }

    public RowWriter Restore()
    {
        // Discards whatever was built since Stash, then empties the stash so that a second Restore
        // gives an empty line.
        line.Clear();
        line.Append(stash);
        stash = string.Empty;
        return this;
    }

    public RowWriter Reset()
    {
        // Clears only the line in progress; lines already stored are kept.
        line.Clear();
        return this;
    }
}
