/*
 * Builds tab-separated text lines and joins them into one string. Each Write overload appends one
 * or more fields to a pending line, each field followed by a tab. FlushLine trims that trailing
 * tab and appends the line to the list, and JoinLines emits every stored line. Collections are
 * written as a count followed by their elements.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

internal sealed class LineWriter
{
	private readonly StringBuilder lineBuilder = new StringBuilder();

	private string stashedLine = string.Empty;

	private readonly List<string> lines = new List<string>();

	public LineWriter()
	{
	}

	public LineWriter Write(string a)
	{
		lineBuilder.Append(a).Append('\t');
		return this;
	}

	public LineWriter Write(float a)
	{
		// Reinterprets the float's bits as an int rather than converting its value, so 1.0f
		// becomes 1065353216 before formatting.
		int num = BitConverter.ToInt32(BitConverter.GetBytes(a), 0);
		string a2 = num.ToString(Strings.fbt(-144775752));
		Write(a2);
		return this;
	}

	public LineWriter Write(double a)
	{
		// Narrowing to float drops precision before the bits are written.
		return Write((float)a);
	}

	public LineWriter Write(int a)
	{
		int num = BitConverter.ToInt32(BitConverter.GetBytes(a), 0);
		// Uses the same format string as the float overload, while ushort uses a different one.
		string a2 = num.ToString(Strings.fbt(-144775752));
		Write(a2);
		return this;
	}

	public LineWriter Write(uint a)
	{
		uint num = BitConverter.ToUInt32(BitConverter.GetBytes(a), 0);
		string a2 = num.ToString(Strings.fbt(-144775752));
		Write(a2);
		return this;
	}

	public LineWriter Write(ushort a)
	{
		ushort num = BitConverter.ToUInt16(BitConverter.GetBytes(a), 0);
		string a2 = num.ToString(Strings.fbt(-144775773));
		Write(a2);
		return this;
	}

	public LineWriter Write(bool a)
	{
	    Write(a ? Strings.fbt(-144809384) : Strings.fbt(-144819391));
	    return this;
	}

	public LineWriter Write(Contour a)
	{
		Write(a.X);
		Write(a.Y);
		return this;
	}

	public LineWriter Write(Layout a)
	{
	    // The six values are written in this fixed order, which sets their positions on the line.
	    Write(a.ebx());
	    Write(a.ebz());
	    Write((a.ecb()));
	    Write(a.ecd());
	    Write(a.ecf());
	    Write(a.ech());
	    return this;
	}

	public LineWriter Write(byte[] a)
	{
	    Write(Convert.ToBase64String(a));
	    return this;
	}

	private LineWriter WriteList<T>(List<T> a, Func<T, LineWriter> b)
	{
		// The count comes first, so a three-item list writes "3" and then three fields; nested
		// lists give each inner list its own count.
		Write(a.Count);
		foreach (T item in a)
		{
			b(item);
		}
		return this;
	}

	public LineWriter Write(List<Contour> a)
	{
		return WriteList(a, Write);
	}

	public LineWriter Write(List<string> a)
	{
		return WriteList(a, Write);
	}

	public LineWriter Write(List<uint> a)
	{
		return WriteList(a, Write);
	}

	public LineWriter Write(List<ushort> a)
	{
		return WriteList(a, Write);
	}

	public LineWriter Write(List<int> a)
	{
		return WriteList(a, Write);
	}

	private LineWriter WriteDictionary<T, U>(Dictionary<T, U> a, Func<T, LineWriter> b, Func<U, LineWriter> c)
	{
	    // Writes the number of fields that follow, so a dictionary with 2 entries writes 4.
	    Write(a.Count * 2);
	    foreach (KeyValuePair<T, U> keyValuePair in a)
	    {
	        b(keyValuePair.Key);
	        c(keyValuePair.Value);
	    }
	    return this;
	}

	public LineWriter Write(Dictionary<string, string> a)
	{
		return WriteDictionary(a, Write, Write);
	}

	public LineWriter Write(List<List<int>> a)
	{
		return WriteList(a, Write);
	}

	public LineWriter Write(List<List<Contour>> a)
	{
		return WriteList(a, Write);
	}

	public LineWriter Write(List<List<List<Contour>>> a)
	{
		return WriteList(a, Write);
	}

	public LineWriter FlushLine()
	{
	    // TrimEnd removes the last field's tab, along with any trailing whitespace in that field.
	    lines.Add(lineBuilder.ToString().TrimEnd());
	    lineBuilder.Clear();
	    return this;
	}

	public LineWriter InsertLine(int a)
	{
	    // Unlike FlushLine, this keeps the trailing tab; the index must be between 0 and the line
	    // count, or List.Insert throws.
	    lines.Insert(a, lineBuilder.ToString());
	    lineBuilder.Clear();
	    return this;
	}

	public string JoinLines()
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (string text in lines)
		{
			stringBuilder.AppendLine(text);
		}
		return stringBuilder.ToString();
	}

	public LineWriter Stash()
	{
	    // There is only one slot, so a second Stash before Restore overwrites the first.
	    stashedLine = lineBuilder.ToString();
        lineBuilder.Clear();
	    return this;
	}

	public LineWriter Restore()
	{
	    // Any text written since Stash is discarded.
	    lineBuilder.Clear();
	    lineBuilder.Append(stashedLine);
        stashedLine = string.Empty;
	    return this;
	}

	public LineWriter Reset()
	{
		lineBuilder.Clear();
		return this;
	}
}
