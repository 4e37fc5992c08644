/*
 * Builds tab-separated text line by line: each Append call writes one field plus a tab into a
 * pending buffer, composite values expand into several fields, and lists and dictionaries get a
 * count prefix. FinishLine or InsertLine moves the buffer into the line list, and ToText joins
 * only those stored lines, so anything still pending is left out. Stash and Restore hold one saved
 * buffer aside while another line is built.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class TsvWriter
{
	private readonly StringBuilder buffer;
	private string stash;
	private readonly List<string> lines;
	public TsvWriter()
	{
		this.buffer = new StringBuilder();
		this.stash = string.Empty;
		this.lines = new List<string>();
	}

	public TsvWriter Append4(string value)
	{
		this.buffer.Append(value).Append('\t');
		return this;
	}

	/// <summary>
	/// Writes the float's raw 32-bit pattern reinterpreted as an int, formatted with a decoded
	/// format string, rather than its decimal value.
	/// </summary>
	public TsvWriter Append6(float value)
	{
		int num = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
		string text = num.ToString(StringResolver.Decode(344100392));
		this.Append4(text);
		return this;
	}

	/// <summary>
	/// Narrows to float first, so only single-precision bits reach the output.
	/// </summary>
	public TsvWriter Append8(double value)
	{
		this.Append6((float)value);
		return this;
	}

	public TsvWriter Append5(int value)
	{
		int num = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
		string text = num.ToString(StringResolver.Decode(344100392));
		this.Append4(text);
		return this;
	}

	public TsvWriter Append3(uint value)
	{
		uint num = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
		string text = num.ToString(StringResolver.Decode(344100392));
		this.Append4(text);
		return this;
	}

	public TsvWriter Append2(ushort value)
	{
		ushort num = BitConverter.ToUInt16(BitConverter.GetBytes(value), 0);
		string text = num.ToString(StringResolver.Decode(344100439));
		this.Append4(text);
		return this;
	}

	public TsvWriter Append10(bool value)
	{
		string text = value ? StringResolver.Decode(344066074) : StringResolver.Decode(344084849);
		this.Append4(text);
		return this;
	}

	public TsvWriter Append7(Double2 point)
	{
		this.Append8(point.X);
		this.Append8(point.Y);
		return this;
	}

	public TsvWriter Append11(AffineTransform transform)
	{
		this.Append8(transform.GetM11());
		this.Append8(transform.GetM12());
		this.Append8(transform.GetM21());
		this.Append8(transform.GetM22());
		this.Append8(transform.GetOffsetX());
		this.Append8(transform.GetOffsetY());
		return this;
	}

	public TsvWriter Append9(byte[] value)
	{
		string text = Convert.ToBase64String(value);
		this.Append4(text);
		return this;
	}

	/// <summary>
	/// The item count goes out as an int field before the items, so a reader knows how many follow.
	/// Nested lists write a count at each level: [[1, 2], [3]] yields outer count 2, inner count 2,
	/// two items, inner count 1, one item, which is six fields.
	/// </summary>
	private TsvWriter AppendList<T>(List<T> items, Func<T, TsvWriter> appendItem)
	{
		this.Append5(items.Count);
		foreach (T item in items)
		{
			appendItem(item);
		}
		return this;
	}

	public TsvWriter Append12(List<Double2> items)
	{
		return this.AppendList<Double2>(items, new Func<Double2, TsvWriter>(this.Append7));
	}

	public TsvWriter Append12(List<string> items)
	{
		return this.AppendList<string>(items, new Func<string, TsvWriter>(this.Append4));
	}

	public TsvWriter Append12(List<uint> items)
	{
		return this.AppendList<uint>(items, new Func<uint, TsvWriter>(this.Append3));
	}

	public TsvWriter Append12(List<ushort> items)
	{
		return this.AppendList<ushort>(items, new Func<ushort, TsvWriter>(this.Append2));
	}

	public TsvWriter Append12(List<int> items)
	{
		return this.AppendList<int>(items, new Func<int, TsvWriter>(this.Append5));
	}

	private TsvWriter AppendDictionary<TKey, TValue>(Dictionary<TKey, TValue> items, Func<TKey, TsvWriter> appendKey, Func<TValue, TsvWriter> appendValue)
	{
		// The prefix is twice the entry count, matching one key field plus one value field per
		// entry in the string overload; three entries write 6.
		this.Append5(items.Count * 2);
		foreach (KeyValuePair<TKey, TValue> pair in items)
		{
			appendKey(pair.Key);
			appendValue(pair.Value);
		}
		return this;
	}

	public TsvWriter Append13(Dictionary<string, string> items)
	{
		return this.AppendDictionary<string, string>(items, new Func<string, TsvWriter>(this.Append4), new Func<string, TsvWriter>(this.Append4));
	}

	public TsvWriter Append12(List<List<int>> items)
	{
		return this.AppendList<List<int>>(items, new Func<List<int>, TsvWriter>(this.Append12));
	}

	public TsvWriter Append12(List<List<Double2>> items)
	{
		return this.AppendList<List<Double2>>(items, new Func<List<Double2>, TsvWriter>(this.Append12));
	}

	public TsvWriter Append12(List<List<List<Double2>>> items)
	{
		return this.AppendList<List<List<Double2>>>(items, new Func<List<List<Double2>>, TsvWriter>(this.Append12));
	}

	public TsvWriter FinishLine()
	{
		// TrimEnd with an empty character array trims trailing whitespace, which drops the tab
		// left by the last field.
		this.lines.Add(this.buffer.ToString().TrimEnd(new char[0]));
		this.buffer.Clear();
		return this;
	}

	public TsvWriter InsertLine(int index)
	{
		// Stored untrimmed, unlike FinishLine; List.Insert throws when index is below zero or
		// above the current line count.
		this.lines.Insert(index, this.buffer.ToString());
		this.buffer.Clear();
		return this;
	}

	public string ToText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (string line in this.lines)
		{
			stringBuilder.AppendLine(line);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Holds only one saved buffer: a second Stash overwrites the first.
	/// </summary>
	public TsvWriter Stash()
	{
		this.stash = this.buffer.ToString();
		this.buffer.Clear();
		return this;
	}

	/// <summary>
	/// Anything appended since Stash is discarded; without a prior Stash the buffer ends up empty.
	/// </summary>
	public TsvWriter Restore()
	{
		this.buffer.Clear();
		this.buffer.Append(this.stash);
		this.stash = string.Empty;
		return this;
	}

	public TsvWriter Reset()
	{
		this.buffer.Clear();
		return this;
	}
}
