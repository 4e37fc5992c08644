using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal sealed class RowWriter
{
    private readonly StringBuilder _chunk = new StringBuilder();
    private string _chunkCache = string.Empty;
    private readonly List<string> _chunks = new List<string>();

    // Interface

    public RowWriter Write(string data)
    {
        // Every field ends with a tab; EndRow removes the last one.
        _chunk.Append(data).Append('\t');
        return this;
    }

    public RowWriter Write(float data)
    {
        // Writes the float's raw bits as hex, e.g. 1.0f gives "3F800000"; leading zeros are
        // dropped, so 0.0f gives "0".
        var serialized = System.BitConverter.ToInt32(System.BitConverter.GetBytes(data), 0).ToString("X");
        Write(serialized);
        return this;
    }

    public RowWriter Write(double data)
    {
        // Narrowed to float, so precision beyond single is lost.
        return Write((float) data);
    }

    public RowWriter Write(int data)
    {
        // Negative values print as two's complement, e.g. -1 gives "FFFFFFFF".
        var serialized = System.BitConverter.ToInt32(System.BitConverter.GetBytes(data), 0).ToString("X");
        Write(serialized);
        return this;
    }

    public RowWriter Write(uint data)
    {
        var serialized = System.BitConverter.ToUInt32(System.BitConverter.GetBytes(data), 0).ToString("X");
        Write(serialized);
        return this;
    }

    public RowWriter Write(ushort data)
    {
        var serialized = System.BitConverter.ToUInt16(System.BitConverter.GetBytes(data), 0).ToString("X");
        Write(serialized);
        return this;
    }

    public RowWriter Write(bool data)
    {
        var value = data ? "+" : "-";
        Write(value);
        return this;
    }

    public RowWriter Write(BuildOptions data)
    {
        Write(data.X);
        Write(data.Y);
        return this;
    }

    public RowWriter Write(Geometry data)
    {
        Write(data.btc());
        Write(data.bte());
        Write(data.btg());
        Write(data.bti());
        Write(data.btk());
        Write(data.btm());
        return this;
    }

    public RowWriter Write(byte[] data)
    {
        var serialized = System.Convert.ToBase64String(data);
        Write(serialized);
        return this;
    }

    private RowWriter Write<T>(List<T> data, System.Func<T, RowWriter> serialize)
    {
        // Count comes first, e.g. [1, 2] gives "2", "1", "2"; nested lists repeat this per inner
        // list.
        Write(data.Count);
        foreach (var item in data) serialize(item);
        return this;
    }

    public RowWriter Write(List<BuildOptions> data)
    {
        return Write(data, Write);
    }

    public RowWriter Write(List<string> data)
    {
        return Write(data, Write);
    }

    public RowWriter Write(List<uint> data)
    {
        return Write(data, Write);
    }

    public RowWriter Write(List<ushort> data)
    {
        return Write(data, Write);
    }

    public RowWriter Write(List<int> data)
    {
        return Write(data, Write);
    }

    private RowWriter Write<T, U>(Dictionary<T, U> data, System.Func<T, RowWriter> serializeT, System.Func<U, RowWriter> serializeU)
    {
        // The prefix counts fields, not entries, e.g. 3 pairs write "6".
        Write(data.Count * 2);
        foreach (var kvpair in data)
        {
            serializeT(kvpair.Key);
            serializeU(kvpair.Value);
        }
        return this;
    }

    public RowWriter Write(Dictionary<string, string> data)
    {
        return Write(data, Write, Write);
    }

    public RowWriter Write(List<List<int>> data)
    {
        return Write(data, Write);
    }

    public RowWriter Write(List<List<BuildOptions>> data)
    {
        return Write(data, Write);
    }

    public RowWriter Write(List<List<List<BuildOptions>>> data)
    {
        return Write(data, Write);
    }

    public RowWriter EndRow()
    {
        // TrimEnd removes all trailing whitespace, so trailing empty fields or spaces in the last
        // field are lost too.
        _chunks.Add(_chunk.ToString().TrimEnd());
        _chunk.Clear();
        return this;
    }

    public RowWriter InsertRow(int index)
    {
        // Unlike EndRow the row is not trimmed and keeps its trailing tab; index must lie within 0
        // to the row count.
        _chunks.Insert(index, _chunk.ToString());
        _chunk.Clear();
        return this;
    }

    public string BuildText()
    {
        var ret = new StringBuilder();
        foreach (var chunk in _chunks) {
            ret.AppendLine(chunk);
        }
        return ret.ToString();
    }

    public RowWriter Stash()
    {
        // Only one row can be stashed; a second Stash overwrites the first.
        _chunkCache = _chunk.ToString();
        _chunk.Clear();
        return this;
    }

    public RowWriter Restore()
    {
        _chunk.Clear();
        _chunk.Append(_chunkCache);
        _chunkCache = string.Empty;
        return this;
    }

    public RowWriter Reset()
    {
        // Drops only the row being built, not finished rows or the stash.
        _chunk.Clear();
        return this;
    }
}
